/// <summary>
/// Listener of the events of a match: level, waves, creeps, towers, bonuses and tutorials.
/// </summary>
public interface ILevelCollector
{
	/// <summary>
	/// Only this call passes the level; onLevelEnd and the others have no level argument, so a
	/// listener that needs the level keeps it from here.
	/// </summary>
	void onLevelBegin(CLevel level);
	void onLevelEnd();
	void onLevelScale(int scale);
	void onLevelRefresh();
	void onLevelWin();
	void onLevelLose();
	void onLevelWaitWin();
	void onLevelWaitLose();
	void onLevelPauseOn();
	void onLevelPauseOff();
	void onLevelPausePanelOn();
	void onLevelPausePanelOff();
	void onWaveShift(float timeLeft);
	void onWaveBegin(CWaveData wave);
	void onLifeLose();
	void onLifeLoseAll();
	/// <summary>
	/// Gets both the creep and a shell, so a listener can tell which shell was involved in the
	/// kill.
	/// </summary>
	void onCreepKill(CCreep creep, CShell shell);
	void onCreepWin(CCreep creep);
	void onFirstCreepRestart(CCreep creep);
	void onFirstCreepAttack(CCreep creep);
	void onTowerBuy(CTower tower);
	void onTowerUpgrade(CTower tower);
	void onTowerSell(CTower tower);
	void onBonusUse(CBonus bonus);
	void onTutorialStart(CTutorial tutorial);
	void onTutorialRealStart(CTutorial tutorial);
	/// <summary>
	/// Carries a success flag, so one call reports both outcomes.
	/// </summary>
	void onTutorialComplete(CTutorial tutorial, bool success);
}
