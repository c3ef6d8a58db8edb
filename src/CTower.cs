using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// A tower on a hex: it blocks its hex for the creeps while it stands, can be upgraded to the next
/// stage of its data ("x", "x2", "x3") and sold for half of what it cost.
/// </summary>
public class CTower : CGridParty
{
	private int gold;
	private bool victim;
	private float accelAura;
	private Dictionary<CTower, float> auras;

	public CTower(CLevel _level, string dataName) : base(_level, dataName)
	{
		setGraphics(_level.getFrontGraphics());

		gold = getData<CTowerData>().gold;
		accelAura = 1f;
		auras = new Dictionary<CTower, float>();
	}

	public override E_PARTY getType()
	{
		return E_PARTY.TOWER;
	}

	/// <summary>
	/// Blocks the hex, re-paths the creeps and lets the captains around take the tower into their
	/// auras.
	/// </summary>
	public override void activate()
	{
		base.activate();

		getGraph().block(this, true);
		getLevel().restartMoves();

		for (LinkedListNode<IParty> node = getLevel().getPartys(E_PARTY.TOWER).First; node != null; node = node.Next)
		{
			if (node.Value != this && !node.Value.isReleased() && node.Value.GetType() == typeof(CCapitanTower))
				((CCapitanTower)node.Value).updateAura();
		}
	}

	public override void release()
	{
		if (!isReleased())
		{
			base.release();

			// A lifted tower has already freed its hex.
			if (isActivated() && !isBlocked())
			{
				getGraph().unblock(this, true);
				getLevel().restartMoves();
			}
		}
	}

	/// <summary>
	/// What the tower is worth: its price plus the upgrades paid for it.
	/// </summary>
	public int getGold()
	{
		return gold;
	}

	public int getUpgradeGold()
	{
		return DB.getData<CTowerData>(getData<CTowerData>().upgradeName).gold;
	}

	public bool isUpgradable()
	{
		return !string.IsNullOrEmpty(getData<CTowerData>().upgradeName) && !isBlocked();
	}

	/// <summary>
	/// Replaces this tower by its next stage on the same place with the same id; the caller pays
	/// getUpgradeGold. The collector hears of the old stage.
	/// </summary>
	public CTower upgrade()
	{
		getLevel().getGame().getCollector().onTowerUpgrade(this);

		CTower tower = (CTower)Activator.CreateInstance(GetType(), new object[] { getLevel(), getData<CTowerData>().upgradeName });
		tower.setId(getId());
		tower.gold = gold + getUpgradeGold();
		tower.setPosite(getPosite());

		release();
		tower.activate();

		return tower;
	}

	public void sell()
	{
		getLevel().getGame().getCollector().onTowerSell(this);

		CGoldEffect effect = new CGoldEffect(getLevel(), "gold_effect");
		effect.setTarget(this);
		effect.activate();

		release();
	}

	public float getRadius()
	{
		return getData<CTowerData>().radius;
	}

	public void markAsVictim()
	{
		victim = true;
	}

	public void unmarkVictim()
	{
		victim = false;
	}

	public bool isVictim()
	{
		return victim;
	}

	public virtual void block(float blockTime)
	{
	}

	public virtual bool isBlocked()
	{
		return false;
	}

	/// <summary>
	/// Auras do not stack: the strongest one sets the reload speed.
	/// </summary>
	public void addAccelAura(float koef, CTower source)
	{
		auras[source] = koef;
		updateAccelAura();
	}

	public void removeAccelAura(CTower source)
	{
		if (auras.Remove(source))
			updateAccelAura();
	}

	public float getAccelAura()
	{
		return accelAura;
	}

	public virtual float getWeightKoef()
	{
		return 1f;
	}

	public override void saveToStream(BinaryWriter bin, bool editorSave)
	{
		base.saveToStream(bin, editorSave);

		bin.Write(gold);
	}

	public override void loadFromStream(BinaryReader bin, int version)
	{
		base.loadFromStream(bin, version);

		gold = bin.ReadInt32();
	}

	protected CHexes getGraph()
	{
		return getLevel().getGraph();
	}

	protected virtual void onChangeAccelAura(float newAccelAura)
	{
	}

	private void updateAccelAura()
	{
		float koef = 1f;
		bool first = true;
		foreach (float aura in auras.Values)
		{
			if (first || aura > koef)
				koef = aura;
			first = false;
		}

		if (koef != accelAura)
		{
			accelAura = koef;
			onChangeAccelAura(koef);
		}
	}
}
