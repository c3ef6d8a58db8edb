using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// A sprite that lives in a level: it has an id, a data record from DB and directional animation
/// sets that rotateAnim picks from by angle (0 = away from the viewer, 90 = right, 180 = toward the
/// viewer, 270 = left).
/// </summary>
public class CParty : CSprite, IParty
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private enum E_ANIM_SET
	{
		ONE,
		ONE_MIRROR,
		FB,
		FBFB,
		FBRL,
		URD,
	}

	private class CAnimSet
	{
		public E_ANIM_SET kind;
		public int[] anims;

		public CAnimSet(E_ANIM_SET _kind, int[] _anims)
		{
			kind = _kind;
			anims = _anims;
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private CLevel level;
	private string dataName;
	private CData data;
	private int id;
	private bool activated;
	private List<CAnimSet> animSets;
	private float animAngle;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public CParty(CLevel _level, string _dataName) :
		base(DB.getData<CPartyData>(_dataName).spriteName, DB.getData<CPartyData>(_dataName).texName)
	{
		level = _level;
		dataName = _dataName;
		data = DB.getData(_dataName);
		id = level.generateId();
		animSets = new List<CAnimSet>();
	}

	public CParty(CLevel _level, string spriteName, string texName) : base(spriteName, texName)
	{
		level = _level;
		dataName = string.Empty;
		id = level.generateId();
		animSets = new List<CAnimSet>();
	}

	public T getData<T>() where T : CData
	{
		return (T)data;
	}

	public CLevel getLevel()
	{
		return level;
	}

	public string getDataName()
	{
		return dataName;
	}

	public int getId()
	{
		return id;
	}

	public virtual E_PARTY getType()
	{
		return E_PARTY.EFFECT;
	}

	public virtual void activate()
	{
		if (!activated)
		{
			activated = true;
			level.add(this);
		}
		else
		{
			error("Already activated");
		}
	}

	public bool isActivated()
	{
		return activated;
	}

	public virtual bool isPausable()
	{
		return true;
	}

	public virtual void pauseOn()
	{
	}

	public virtual void pauseOff()
	{
	}

	public virtual void onGui()
	{
	}

	/// <summary>
	/// The id is kept so that ids saved by other parties resolve after loading; the position is
	/// stored in 960-design units.
	/// </summary>
	public virtual void saveToStream(BinaryWriter bin, bool editorSave)
	{
		bin.Write(id);
		Utils.writeVector3(bin, getPosite() / DB.getKoef());
	}

	public virtual void loadFromStream(BinaryReader bin, int version)
	{
		id = bin.ReadInt32();
		setPosite(Utils.readVector3(bin) * DB.getKoef());
	}

	public virtual void postLoad()
	{
	}

	public float getAnimAngle()
	{
		return animAngle;
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Used by an upgrade, whose new tower takes over the old one's id.
	/// </summary>
	protected void setId(int _id)
	{
		id = _id;
	}

	protected int addAnimOne(int anim)
	{
		return addAnimSet(E_ANIM_SET.ONE, anim);
	}

	/// <summary>
	/// One animation, mirrored when facing left.
	/// </summary>
	protected int addAnimOneMirror(int anim)
	{
		return addAnimSet(E_ANIM_SET.ONE_MIRROR, anim);
	}

	/// <summary>
	/// Front for 90-270 degrees, back otherwise; mirrored when facing left.
	/// </summary>
	protected int addAnimFB(int front, int back)
	{
		return addAnimSet(E_ANIM_SET.FB, front, back);
	}

	/// <summary>
	/// One animation a quarter: 0-90 front, 90-180 back, 180-270 front2, 270-360 back2.
	/// </summary>
	protected int addAnimFBFB(int front, int front2, int back, int back2)
	{
		return addAnimSet(E_ANIM_SET.FBFB, front, back, front2, back2);
	}

	/// <summary>
	/// Four directions of 90 degrees each, centred on back (0), right (90), front (180) and left (270).
	/// </summary>
	protected int addAnimFBRL(int front, int back, int right, int left)
	{
		return addAnimSet(E_ANIM_SET.FBRL, back, right, front, left);
	}

	/// <summary>
	/// Eight directions of 45 degrees; the left half mirrors the right one.
	/// </summary>
	protected int addAnimURD(int up, int rightUp, int right, int rightDown, int down)
	{
		return addAnimSet(E_ANIM_SET.URD, up, rightUp, right, rightDown, down);
	}

	protected void rotateAnim(int index)
	{
		rotateAnim(index, animAngle);
	}

	/// <summary>
	/// Switches to the animation of the set for the angle; the animation is restarted only when it
	/// changes.
	/// </summary>
	protected void rotateAnim(int index, float angleDeg)
	{
		animAngle = angleDeg % 360f;
		if (animAngle < 0f)
			animAngle += 360f;

		CAnimSet set = animSets[index];
		int anim;
		bool mirror = false;

		if (set.kind == E_ANIM_SET.ONE)
		{
			anim = set.anims[0];
		}
		else if (set.kind == E_ANIM_SET.ONE_MIRROR)
		{
			anim = set.anims[0];
			mirror = animAngle >= 180f;
		}
		else if (set.kind == E_ANIM_SET.FB)
		{
			anim = animAngle >= 90f && animAngle < 270f ? set.anims[0] : set.anims[1];
			mirror = animAngle >= 180f;
		}
		else if (set.kind == E_ANIM_SET.FBFB)
		{
			anim = set.anims[(int)(animAngle / 90f) % 4];
		}
		else if (set.kind == E_ANIM_SET.FBRL)
		{
			anim = set.anims[(int)((animAngle + 45f) / 90f) % 4];
		}
		else
		{
			int sector = (int)((animAngle + 22.5f) / 45f) % 8;
			if (sector <= 4)
			{
				anim = set.anims[sector];
			}
			else
			{
				anim = set.anims[8 - sector];
				mirror = true;
			}
		}

		setTransform(mirror ? E_TRANSFORM.MIRROR : E_TRANSFORM.NONE);
		if (getCurAnim() != anim)
			setAnim(anim);
	}

	protected void saveAnimate(BinaryWriter bin, bool editorSave)
	{
		bin.Write(getCurAnim());
		bin.Write(getCurAnimFrame());
		bin.Write(isAnimPlaying());
		bin.Write(isAnimLooped());
		bin.Write(getAnimSpeed());
		bin.Write((int)getTransform());
		bin.Write(animAngle);
	}

	protected void loadAnimate(BinaryReader bin, int version)
	{
		int anim = bin.ReadInt32();
		int frame = bin.ReadInt32();
		bool playing = bin.ReadBoolean();
		bool looped = bin.ReadBoolean();
		setAnimSpeed(bin.ReadSingle());
		setTransform((E_TRANSFORM)bin.ReadInt32());
		animAngle = bin.ReadSingle();

		// A sprite showing a single frame has no current animation.
		if (anim >= 0)
		{
			setAnim(anim);
			setAnimFrame(frame);
			if (playing)
				playAnim(looped);
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	private int addAnimSet(E_ANIM_SET kind, params int[] anims)
	{
		animSets.Add(new CAnimSet(kind, anims));
		return animSets.Count - 1;
	}
}
