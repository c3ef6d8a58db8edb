using System;
using System.Collections.Generic;

/// <summary>
/// Bonus modes of a level: how long each used bonus still works and reloads, and the freeze
/// bonus's auto mode.
/// </summary>
public class CModesMgr
{
	private class CMode
	{
		public float workLeft;
		public float reloadLeft;
		public float reloadTime;
	}

	private const float DAMAGE_MULTIPLY = 2f;

	private Dictionary<Type, CMode> modes;
	private bool freezeEnabled;

	public CModesMgr()
	{
		modes = new Dictionary<Type, CMode>();
	}

	public void process()
	{
		foreach (CMode mode in modes.Values)
		{
			mode.workLeft -= Timer.delta;
			mode.reloadLeft -= Timer.delta;
		}
	}

	public void startBonus(Type bonusType, float workTime, float reloadTime)
	{
		CMode mode = new CMode();
		mode.workLeft = workTime;
		mode.reloadLeft = reloadTime;
		mode.reloadTime = reloadTime;
		modes[bonusType] = mode;
	}

	public bool isBonusWorking(Type bonusType)
	{
		CMode mode;
		return modes.TryGetValue(bonusType, out mode) && mode.workLeft > 0;
	}

	/// <summary>
	/// True while the bonus is on cooldown.
	/// </summary>
	public bool isBonusReloaded(Type bonusType)
	{
		CMode mode;
		return modes.TryGetValue(bonusType, out mode) && mode.reloadLeft > 0;
	}

	/// <summary>
	/// Part of the cooldown already passed, 0 to 1.
	/// </summary>
	public float getBonusPercent(Type bonusType)
	{
		CMode mode;
		if (!modes.TryGetValue(bonusType, out mode) || mode.reloadLeft <= 0)
		{
			return 1f;
		}

		return 1f - mode.reloadLeft / mode.reloadTime;
	}

	public bool isDamageEnabled()
	{
		return isBonusWorking(typeof(CDamageBonus));
	}

	public float getDamageMultiply()
	{
		return DAMAGE_MULTIPLY;
	}

	public bool isRichEnabled()
	{
		return isBonusWorking(typeof(CRichBonus));
	}

	/// <summary>
	/// Auto mode of the freeze bonus.
	/// </summary>
	public bool isFreezeEnabled()
	{
		return freezeEnabled;
	}

	public void setFreezeEnabled(bool enabled)
	{
		freezeEnabled = enabled;
	}
}
