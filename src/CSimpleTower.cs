using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Tower that aims at the nearest creep in its radius each reload and throws one shell of its data's
/// class at the attack frame.
/// </summary>
public class CSimpleTower : CStayTower
{
	private enum E_STATE
	{
		NONE,
		ATACK,
		POST_ATACK
	}

	protected int attackAnimIndex;

	private E_STATE state;
	private float reloadTime;
	private float reloadMaxTime;
	private float atackLeftTime;
	private CCreep target;
	private Vector3 targetPosite;

	public CSimpleTower(CLevel _level, string dataName) : base(_level, dataName)
	{
		reloadMaxTime = DB.getData<CShellData>(getData<CSimpleTowerData>().shellData).reloadTime;
		// Random first reload in the last half second of the cycle, as the other towers do.
		reloadTime = Rand.getFloat(Mathf.Max(reloadMaxTime - 0.5f, 0), reloadMaxTime);

		attackAnimIndex = addAnimFB(getData<CSimpleTowerData>().atackAnimFront, getData<CSimpleTowerData>().atackAnimBack);

		state = E_STATE.NONE;
	}

	public override void process()
	{
		base.process();

		if (!isBlocked())
		{
			reloadTime += Timer.delta * getAccelAura();
			if (reloadTime >= reloadMaxTime)
			{
				reloadTime = reloadTime % reloadMaxTime;

				target = (CCreep)getGrid().findTarget(getRadius(), new CFindCreep(getPosite2()));
				if (target != null)
				{
					targetPosite = target.getPosite();

					rotateAnim(attackAnimIndex, Utils.calcAngleDeg(getPosite2(), target.getPosite2()));
					setAnimFrame(0);
					playAnim(false);
					atackLeftTime = getData<CSimpleTowerData>().atackFrame * getAnimTime(getCurAnim());
					// A throw still pending from the last cycle goes now, so none is lost.
					if (state == E_STATE.ATACK)
						makeAtack();
					state = E_STATE.ATACK;
				}
				else
				{
					// With nothing in range, retry within half a second.
					reloadTime = Mathf.Max(reloadMaxTime - 0.5f, 0);
				}
			}

			if (state == E_STATE.ATACK)
			{
				atackLeftTime -= Timer.delta;
				if (atackLeftTime <= 0f)
					makeAtack();
			}
			else if (state == E_STATE.POST_ATACK)
			{
				if (!isAnimPlaying())
				{
					makeStay();
					state = E_STATE.NONE;
				}
			}
		}
	}

	public override void saveToStream(BinaryWriter bin, bool editorSave)
	{
		base.saveToStream(bin, editorSave);
		saveAnimate(bin, editorSave);
		bin.Write(reloadTime);
		bin.Write((int)state);
		bin.Write(atackLeftTime);
		Utils.writeVector3(bin, targetPosite / DB.getKoef());
	}

	public override void loadFromStream(BinaryReader bin, int version)
	{
		base.loadFromStream(bin, version);
		loadAnimate(bin, version);
		reloadTime = bin.ReadSingle();
		state = (E_STATE)bin.ReadInt32();
		atackLeftTime = bin.ReadSingle();
		targetPosite = Utils.readVector3(bin) * DB.getKoef();
	}

	/// <summary>
	/// The frame whose min corner is the launch point: front for 90-270 degrees, back otherwise.
	/// </summary>
	protected virtual int getMakeFrame()
	{
		if (getAnimAngle() >= 90f && getAnimAngle() < 270f)
			return getData<CSimpleTowerData>().positeFrameFront;
		else
			return getData<CSimpleTowerData>().positeFrameBack;
	}

	protected override void onDisable()
	{
		base.onDisable();
		reloadTime = 0f;
		state = E_STATE.NONE;
	}

	/// <summary>
	/// A target that died or left the radius is searched again; with none, the shell flies to the
	/// last aimed point.
	/// </summary>
	private void makeAtack()
	{
		if (target != null && (target.isReleased() || target.isDied() ||
			(target.getPosite2() - getPosite2()).magnitude > getRadius() * getGrid().getHexLength()))
		{
			target = (CCreep)getGrid().findTarget(getRadius(), new CFindCreep(getPosite2()));
			if (target != null)
				targetPosite = target.getPosite();
		}

		Fwk.getSndMgr().playSound(DB.THROW_SND);

		CShell shell = (CShell)Activator.CreateInstance(getData<CSimpleTowerData>().shellType,
			new object[] { getLevel(), getData<CSimpleTowerData>().shellData });

		int frame = getMakeFrame();
		shell.setPosite(getPosite() + new Vector3(getFrameMinX(frame), 0, getFrameMinY(frame)));
		shell.setTower(this);

		if (target != null)
			shell.setTarget(target);
		else
			shell.setTarget(targetPosite);

		shell.activate();
		state = E_STATE.POST_ATACK;
	}
}
