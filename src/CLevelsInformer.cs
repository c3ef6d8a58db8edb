/// <summary>
/// Decides at each level start whether to show the buy panel. A loss, or any wave beginning while
/// the current wave number is 2 or more, arms a flag; a restart with either flag set queues the
/// panel, and the next onLevelBegin shows it and clears the request. A win cancels a queued panel.
/// With nothing queued, the panel also shows when the current level has no stars and the level
/// before it exists and has fewer than 3 stars. Both trigger flags are reset on each level begin,
/// so they only describe the attempt in progress.
/// </summary>
public class CLevelsInformer : ILevelCollector
{
	private bool needShowPanel = false;
	private CLevel currentLevel;
	private bool refreshAfterLose;
	private bool creepWaveGreater3;

	public CLevelsInformer()
	{
	}

	public void onCreepKill(CCreep creep, CShell shell)
	{
	}

	public void onCreepWin(CCreep creep)
	{
	}

	public void onFirstCreepRestart(CCreep creep)
	{
	}

	public void onFirstCreepAttack(CCreep creep)
	{
	}

	public void onTowerBuy(CTower tower)
	{
	}

	public void onTowerUpgrade(CTower tower)
	{
	}

	public void onTowerSell(CTower tower)
	{
	}

	public void onLevelBegin(CLevel level)
	{
		currentLevel = level;

		refreshAfterLose = false;
		creepWaveGreater3 = false;

		if(needShowPanel)
		{
			needShowPanel = false;
			level.showBuyPanel();
		}
		else
			if(currentLevel.getGame().getStore().getCurLevelData().stars < 1)
		{
			int lvlNum = currentLevel.getGame().getStore().getCurLevel() - 1;

			if(lvlNum >= 0 && currentLevel.getGame().getStore().getLevelData(lvlNum).stars < 3)
			{
				level.showBuyPanel();
			}
		}
	}

	public void onUnlockSuccess()
	{
	}

	public void onUnlockCancel()
	{
	}

	public void onLevelEnd()
	{
	}

	public void onLevelScale(int scale)
	{
	}

	public void onLevelRefresh()
	{
		if(refreshAfterLose || creepWaveGreater3)
		{
			needShowPanel = true;
		}
	}

	public void onLevelWaitWin()
	{
	}

	public void onLevelWin()
	{
		needShowPanel = false;
	}

	public void onLevelWaitLose()
	{
	}

	public void onLevelLose()
	{
		refreshAfterLose = true;
	}

	public void onLevelPauseOn()
	{
	}

	public void onLevelPauseOff()
	{
	}

	public void onLevelPausePanelOn()
	{
	}

	public void onLevelPausePanelOff()
	{
	}

	public void onWaveShift(float timeLeft)
	{
	}

	public void onWaveBegin(CWaveData wave)
	{
		if(!creepWaveGreater3 && currentLevel.getWavesMgr().getCurWave() >= 2)
		{
			creepWaveGreater3 = true;
		}
	}

	public void onLifeLose()
	{
	}

	public void onLifeLoseAll()
	{
	}

	public void onBonusUse(CBonus bonus)
	{
	}

	public void onTutorialStart(CTutorial tutorial)
	{
	}

	public void onTutorialRealStart(CTutorial tutorial)
	{
	}

	public void onTutorialComplete(CTutorial tutorial, bool complete)
	{
	}
}
