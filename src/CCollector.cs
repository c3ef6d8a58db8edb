/*
 * Fans game and level events out to any number of listeners. reg files a listener into one list
 * per interface it implements, and every event method builds a lambda that toGames or toLevels
 * applies to each listener in the matching list. The class implements both interfaces itself, so
 * callers raise an event on it as they would on a single listener. One enabled flag covers both
 * lists: while it is off, events are dropped, not queued for later.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Event hub: forwards every game and level event to each registered listener while enabled.
/// </summary>
public class CCollector : IGameCollector, ILevelCollector
{
	/// <summary>
	/// Listeners are called in the order they were registered, since Add appends and the dispatch
	/// copy keeps that order.
	/// </summary>
	private List<IGameCollector> games = new List<IGameCollector>();
	private List<ILevelCollector> levels = new List<ILevelCollector>();
	/// <summary>
	/// Starts on, so events flow as soon as listeners are registered.
	/// </summary>
	private bool enabled = true;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Takes any listener and files it by the interfaces it implements; a second reg is ignored.
	/// </summary>
	public void reg(object receiver)
	{
		// An object implementing both interfaces lands in both lists and gets both kinds of
		// events. The Contains checks keep a repeated reg from making it receive each event twice.
		if (receiver is IGameCollector && !games.Contains((IGameCollector)receiver))
			games.Add((IGameCollector)receiver);

		if (receiver is ILevelCollector && !levels.Contains((ILevelCollector)receiver))
			levels.Add((ILevelCollector)receiver);
	}

	/// <summary>
	/// Removing a listener that was never registered leaves the lists as they are, since
	/// List.Remove does nothing for an absent item.
	/// </summary>
	public void unreg(object receiver)
	{
		if (receiver is IGameCollector)
			games.Remove((IGameCollector)receiver);

		if (receiver is ILevelCollector)
			levels.Remove((ILevelCollector)receiver);
	}

	public void enable()
	{
		enabled = true;
	}

	public void disable()
	{
		enabled = false;
	}

	// A copy is walked, so a listener may reg or unreg while an event is dispatched.
	private void toGames(Action<IGameCollector> ev)
	{
		// With the array copy, a listener added during an event first hears the next one. A
		// listener removed during an event still receives the current one if it comes later in the
		// copy.
		if (enabled)
			foreach (IGameCollector c in games.ToArray())
				ev(c);
	}

	/// <summary>
	/// Level events reach only the level list, so a listener that is only an IGameCollector never
	/// sees them.
	/// </summary>
	private void toLevels(Action<ILevelCollector> ev)
	{
		if (enabled)
			foreach (ILevelCollector c in levels.ToArray())
				ev(c);
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// IGameCollector

	public void onAppBackground() { toGames(c => c.onAppBackground()); }
	public void onAppForeground() { toGames(c => c.onAppForeground()); }
	public void onUnlockBuy() { toGames(c => c.onUnlockBuy()); }
	public void onUnlockCancel() { toGames(c => c.onUnlockCancel()); }
	public void onUnlockSuccess() { toGames(c => c.onUnlockSuccess()); }
	public void onMainMenu() { toGames(c => c.onMainMenu()); }
	public void onLoadingStart() { toGames(c => c.onLoadingStart()); }
	public void onComicsStart() { toGames(c => c.onComicsStart()); }
	public void onBannerShow() { toGames(c => c.onBannerShow()); }
	public void onBannerClick() { toGames(c => c.onBannerClick()); }
	/// <summary>
	/// The arguments are captured by the lambda and passed unchanged, so every listener sees the
	/// same values.
	/// </summary>
	public void onPurseItem(string dataName, E_ITEM_TYPE itemType) { toGames(c => c.onPurseItem(dataName, itemType)); }
	public void onPurseScreenEnter() { toGames(c => c.onPurseScreenEnter()); }
	public void onPurseButtonClick(int index) { toGames(c => c.onPurseButtonClick(index)); }
	public void onPurseSuccess(int index) { toGames(c => c.onPurseSuccess(index)); }
	public void onPurseAutobuy() { toGames(c => c.onPurseAutobuy()); }
	public void onAchievementsClick() { toGames(c => c.onAchievementsClick()); }
	public void onScoresClick() { toGames(c => c.onScoresClick()); }
	public void onResetProgress() { toGames(c => c.onResetProgress()); }
	public void onRatemeSelect(int value) { toGames(c => c.onRatemeSelect(value)); }
	public void onRatemeShow() { toGames(c => c.onRatemeShow()); }
	public void onFacebookLogin(E_RESULT result) { toGames(c => c.onFacebookLogin(result)); }
	public void onFacebookShare(bool byAllStars) { toGames(c => c.onFacebookShare(byAllStars)); }
	public void onShopEnterByMenu() { toGames(c => c.onShopEnterByMenu()); }
	public void onTellFriendsClick() { toGames(c => c.onTellFriendsClick()); }
	public void onTellFriendsSuccess() { toGames(c => c.onTellFriendsSuccess()); }

	////////////////////////////////////////////////////////////////////////////////////////////////////
	// ILevelCollector

	public void onLevelBegin(CLevel level) { toLevels(c => c.onLevelBegin(level)); }
	/// <summary>
	/// Level events follow the same pattern through toLevels, so a disabled collector drops them
	/// too.
	/// </summary>
	public void onLevelEnd() { toLevels(c => c.onLevelEnd()); }
	public void onLevelScale(int scale) { toLevels(c => c.onLevelScale(scale)); }
	public void onLevelRefresh() { toLevels(c => c.onLevelRefresh()); }
	public void onLevelWin() { toLevels(c => c.onLevelWin()); }
	public void onLevelLose() { toLevels(c => c.onLevelLose()); }
	public void onLevelWaitWin() { toLevels(c => c.onLevelWaitWin()); }
	public void onLevelWaitLose() { toLevels(c => c.onLevelWaitLose()); }
	public void onLevelPauseOn() { toLevels(c => c.onLevelPauseOn()); }
	public void onLevelPauseOff() { toLevels(c => c.onLevelPauseOff()); }
	public void onLevelPausePanelOn() { toLevels(c => c.onLevelPausePanelOn()); }
	public void onLevelPausePanelOff() { toLevels(c => c.onLevelPausePanelOff()); }
	public void onWaveShift(float timeLeft) { toLevels(c => c.onWaveShift(timeLeft)); }
	public void onWaveBegin(CWaveData wave) { toLevels(c => c.onWaveBegin(wave)); }
	public void onLifeLose() { toLevels(c => c.onLifeLose()); }
	public void onLifeLoseAll() { toLevels(c => c.onLifeLoseAll()); }

	/// <summary>
	/// A kill with no shell (a kick, a bonus, a cup) reaches the listeners with a null shell.
	/// </summary>
	public void onCreepKill(CCreep creep) { onCreepKill(creep, null); }
	/// <summary>
	/// Both overloads end here, so listeners always receive the two-argument call and must allow
	/// shell to be null.
	/// </summary>
	public void onCreepKill(CCreep creep, CShell shell) { toLevels(c => c.onCreepKill(creep, shell)); }
	public void onCreepWin(CCreep creep) { toLevels(c => c.onCreepWin(creep)); }
	public void onFirstCreepRestart(CCreep creep) { toLevels(c => c.onFirstCreepRestart(creep)); }
	public void onFirstCreepAttack(CCreep creep) { toLevels(c => c.onFirstCreepAttack(creep)); }
	public void onTowerBuy(CTower tower) { toLevels(c => c.onTowerBuy(tower)); }
	public void onTowerUpgrade(CTower tower) { toLevels(c => c.onTowerUpgrade(tower)); }
	public void onTowerSell(CTower tower) { toLevels(c => c.onTowerSell(tower)); }
	public void onBonusUse(CBonus bonus) { toLevels(c => c.onBonusUse(bonus)); }
	public void onTutorialStart(CTutorial tutorial) { toLevels(c => c.onTutorialStart(tutorial)); }
	public void onTutorialRealStart(CTutorial tutorial) { toLevels(c => c.onTutorialRealStart(tutorial)); }
	public void onTutorialComplete(CTutorial tutorial, bool success) { toLevels(c => c.onTutorialComplete(tutorial, success)); }
}
