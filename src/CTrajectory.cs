/*
 * Draws the route that a creep wave will take from its start hex to the level's target cup hex,
 * using three arrow sprites that trail along the path. The constructor computes the path with the
 * level graph, using a jump search for CJumpCreep and a simple search otherwise, converts the
 * hexes into points in traj, and picks the arrow color from the creep type. process() runs each
 * frame. In MOVE it advances a head point along traj, shifts the arrows back after every
 * ARROW_DELTA_960 of travel, and once per SCAN_TIME checks whether the wave has ended with no live
 * creeps; it then fades out over HIDE_TIME into HIDED. isPathChanged recomputes the path and
 * compares it with the stored one, and cloneTrajectory builds a new instance from the same start,
 * wave and creep type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CTrajectory : CObject
{
	/// <summary>
	/// The values are sprite frame indices: the value itself is the arrow frame for straight
	/// directions and value + 1 the frame for diagonals, as rotateArrow uses them.
	/// </summary>
	private enum E_COLOR
	{
		GREEN = 13,
		YELLOW = 19,
		RED = 17
	}

	private enum E_STATE
	{
		MOVE,
		HIDE,
		HIDED
	}

	private class CArrow
	{
		public CSprite sprite;

		/// <summary>
		/// The arrow's own base alpha, multiplied by the shared fade alpha while hiding.
		/// </summary>
		public float alpha;
	}

	private const int ARROWS_COUNT = 3;

	/// <summary>
	/// Speed and spacing are both multiplied by DB.getKoef() before use.
	/// </summary>
	private const float ARROW_SPEED_960 = 300f;

	private const float ARROW_DELTA_960 = 30f;

	private const float SCAN_TIME = 1f;

	private const float HIDE_TIME = 0.5f;

	private CTrajectory.CArrow[] arrows;

	private float alpha;

	/// <summary>
	/// Distance the head has travelled since the arrows last shifted; it is reset at each shift and
	/// whenever the head wraps to the start.
	/// </summary>
	private float sumLength;

	private Vector2[] traj;

	/// <summary>
	/// Counts up toward SCAN_TIME in MOVE and down from HIDE_TIME in HIDE; the random start spreads
	/// the scans of different trajectories apart in time.
	/// </summary>
	private float leftTime;

	private CLevel level;

	private SHex startHex;

	/// <summary>
	/// Index of the path point the head last passed; the head always moves toward traj[curIndex +
	/// 1].
	/// </summary>
	private int curIndex;

	private Vector2 headPosite;

	private int wave;

	private int subWave;

	private Type creepType;

	private CTrajectory.E_COLOR color;

	private CTrajectory.E_STATE state;

	private LinkedList<SHex> path;

	public CTrajectory(CLevel _level, SHex _startHex, int _wave, int _subWave, Type _creepType)
	{
		this.level = _level;
		this.startHex = _startHex;
		this.subWave = _subWave;
		this.wave = _wave;
		this.alpha = 1f;
		this.arrows = new CTrajectory.CArrow[ARROWS_COUNT];
		for (int i = 0; i < this.arrows.Length; i++)
		{
			this.arrows[i] = new CTrajectory.CArrow();
			this.arrows[i].sprite = new CSprite(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG);
			this.arrows[i].sprite.setGraphics(level.getPlainGraphics());
			this.arrows[i].sprite.setPositeZ(DB.LAYER_TRAJECTORY);
			// The trailing arrows get alpha 0.7 and 0.4, while the first keeps the sprite's alpha.
			if (i != 0)
			{
				this.arrows[i].sprite.setAlpha(1f - i * 0.3f);
			}
			this.arrows[i].alpha = this.arrows[i].sprite.getAlpha();
		}
		this.leftTime = Rand.getFloat(0f, 1f);
		this.creepType = _creepType;
		E_SEARCH searchType;
		if (this.creepType == typeof(CJumpCreep))
		{
			searchType = E_SEARCH.JUMPS;
			this.color = CTrajectory.E_COLOR.RED;
		}
		else if (this.creepType == typeof(CBlockCreep))
		{
			searchType = E_SEARCH.SIMPLE;
			this.color = CTrajectory.E_COLOR.YELLOW;
		}
		else
		{
			searchType = E_SEARCH.SIMPLE;
			this.color = CTrajectory.E_COLOR.GREEN;
		}
		this.path = new LinkedList<SHex>();
		// The path is written into this.path, and traj then holds one grid position per hex in the
		// same order.
		level.getGraph().calcPath(_startHex, level.getTargetCupHex(), this.path, searchType);
		this.traj = new Vector2[this.path.Count];
		LinkedListNode<SHex> node = this.path.First;
		int index = 0;
		while (node != null)
		{
			this.traj[index] = level.getGrid().fromHex(node.Value);
			node = node.Next;
			index++;
		}
		// With an empty path the arrows and the head are left unplaced.
		if (this.traj.Length > 0)
		{
			for (int j = 0; j < this.arrows.Length; j++)
			{
				this.arrows[j].sprite.setPosite2(this.traj[0]);
				this.rotateArrow(this.arrows[j].sprite);
			}
			this.headPosite = this.traj[0];
		}
		this.curIndex = 0;
		this.sumLength = 0f;
	}

	public bool isPathChanged()
	{
		E_SEARCH searchType;
		if (this.creepType == typeof(CJumpCreep))
		{
			searchType = E_SEARCH.JUMPS;
		}
		else if (this.creepType == typeof(CBlockCreep))
		{
			searchType = E_SEARCH.SIMPLE;
		}
		else
		{
			searchType = E_SEARCH.SIMPLE;
		}
		LinkedList<SHex> newPath = new LinkedList<SHex>();
		level.getGraph().calcPath(this.startHex, this.level.getTargetCupHex(), newPath, searchType);
		// Walks both lists in step; a differing hex, or one list being longer, counts as changed,
		// e.g. an old path A,B,C against a new path A,B gives true.
		LinkedListNode<SHex> newNode = newPath.First;
		LinkedListNode<SHex> oldNode = this.path.First;
		while (newNode != null && oldNode != null)
		{
			if (newNode.Value != oldNode.Value)
			{
				return true;
			}
			newNode = newNode.Next;
			oldNode = oldNode.Next;
		}
		return newNode != null || oldNode != null;
	}

	public override void release()
	{
		base.release();
		for (int i = 0; i < this.arrows.Length; i++)
		{
			this.arrows[i].sprite.release();
		}
	}

	public CTrajectory cloneTrajectory()
	{
		return new CTrajectory(this.level, this.startHex, this.wave, this.subWave, this.creepType);
	}

	public Type getCreepType()
	{
		return this.creepType;
	}

	public void draw()
	{
		for (int i = 0; i < this.arrows.Length; i++)
		{
			this.arrows[i].sprite.draw();
		}
	}

	public void process()
	{
		// Distance moved this frame; e.g. a delta of 0.02 with koef 1 gives 6 units.
		float step = Timer.delta * ARROW_SPEED_960 * DB.getKoef();
		if (this.state == CTrajectory.E_STATE.MOVE)
		{
			if (this.traj.Length > 0)
			{
				// When the next point is closer than one step, the head snaps onto it instead of
				// overshooting, and sumLength gets only the true remaining distance.
				if ((this.headPosite - this.traj[this.curIndex + 1]).magnitude < step)
				{
					this.sumLength += (this.headPosite - this.traj[this.curIndex + 1]).magnitude;
					this.headPosite = this.traj[this.curIndex + 1];
					this.curIndex++;
					// Reaching the last point wraps the head back to traj[0], so the animation
					// loops.
					if (this.curIndex + 1 >= this.traj.Length)
					{
						this.curIndex = 0;
						this.sumLength = 0f;
						this.headPosite = this.traj[0];
					}
					// Only the lead arrow is re-rotated; the others take its frame and transform
					// when the arrows shift.
					this.rotateArrow(this.arrows[0].sprite);
				}
				else
				{
					// The step follows the segment's direction rather than the vector from the
					// head to the target.
					this.headPosite += (this.traj[this.curIndex + 1] - this.traj[this.curIndex]).normalized * step;
					this.sumLength += step;
				}
			}
			if (this.sumLength >= ARROW_DELTA_960 * DB.getKoef())
			{
				this.sumLength = 0f;
				// The shift runs from the tail forward, so each arrow copies its predecessor
				// before that predecessor moves; the lead arrow then jumps to headPosite.
				for (int i = this.arrows.Length - 1; i > 0; i--)
				{
					this.arrows[i].sprite.setPosite2(this.arrows[i - 1].sprite.getPosite2());
					this.arrows[i].sprite.setFrame(this.arrows[i - 1].sprite.getCurFrame());
					if (this.arrows[i].sprite.getTransform() != this.arrows[i - 1].sprite.getTransform())
					{
						this.arrows[i].sprite.setTransform(this.arrows[i - 1].sprite.getTransform());
					}
				}
				this.arrows[0].sprite.setPosite2(this.headPosite);
			}
			this.leftTime += Timer.delta;
			if (this.leftTime >= SCAN_TIME)
			{
				this.leftTime = 0f;
				// The trajectory hides only when the waves manager reports this wave and subwave
				// ended and no live creep of them remains.
				if (this.level.getWavesMgr().isEnded(this.wave, this.subWave))
				{
					bool waveGone = true;
					for (LinkedListNode<IParty> node = this.level.getPartys(E_PARTY.CREEP).First; node != null; node = node.Next)
					{
						if (!((CCreep)node.Value).isDied() && ((CCreep)node.Value).getWave() == this.wave && ((CCreep)node.Value).getSubWave() == this.subWave)
						{
							waveGone = false;
							break;
						}
					}
					if (waveGone)
					{
						this.hide();
					}
				}
			}
		}
		else if (this.state == CTrajectory.E_STATE.HIDE)
		{
			this.leftTime -= Timer.delta;
			if (this.leftTime <= 0f)
			{
				this.state = CTrajectory.E_STATE.HIDED;
				this.alpha = 0f;
			}
			else
			{
				// The fade is linear; e.g. 0.25 s left of HIDE_TIME 0.5 gives alpha 0.5.
				this.alpha = this.leftTime / HIDE_TIME;
			}
			for (int j = 0; j < this.arrows.Length; j++)
			{
				this.arrows[j].sprite.setAlpha(this.arrows[j].alpha * this.alpha);
			}
		}
	}

	public SHex getHex()
	{
		return this.startHex;
	}

	public bool isHided()
	{
		return this.state == CTrajectory.E_STATE.HIDED;
	}

	public bool isMove()
	{
		return this.state == CTrajectory.E_STATE.MOVE;
	}

	public void hide()
	{
		// Calls are ignored unless the trajectory is moving, so repeated calls do not restart the
		// fade.
		if (this.state == CTrajectory.E_STATE.MOVE)
		{
			this.state = CTrajectory.E_STATE.HIDE;
			this.leftTime = HIDE_TIME;
		}
	}

	public void changeWave(int _wave, int _subWave)
	{
		// The wave can be changed only while moving; a fading trajectory keeps its old wave.
		if (this.state == CTrajectory.E_STATE.MOVE)
		{
			this.wave = _wave;
			this.subWave = _subWave;
		}
	}

	private void rotateArrow(CSprite arrow)
	{
		// Sorts the current segment's angle into eight 45-degree sectors; e.g. 90 degrees gives
		// the straight frame with ROT90, and 45 degrees the diagonal frame with no transform.
		// Anything unmatched, including 337.5 to 22.5, takes the last branch.
		float angle = Utils.calcAngleDeg(this.traj[this.curIndex], this.traj[this.curIndex + 1]);
		if (angle >= 22.5f && angle < 67.5f)
		{
			arrow.setFrame((int)(this.color + 1));
			arrow.setTransform(E_TRANSFORM.NONE);
		}
		else if (angle >= 67.5f && angle < 112.5f)
		{
			arrow.setFrame((int)this.color);
			arrow.setTransform(E_TRANSFORM.ROT90);
		}
		else if (angle >= 112.5f && angle < 157.5f)
		{
			arrow.setFrame((int)(this.color + 1));
			arrow.setTransform(E_TRANSFORM.MIRROR_ROT180);
		}
		else if (angle >= 157.5f && angle < 202.5f)
		{
			arrow.setFrame((int)this.color);
			arrow.setTransform(E_TRANSFORM.MIRROR_ROT180);
		}
		else if (angle >= 202.5f && angle < 247.5f)
		{
			arrow.setFrame((int)(this.color + 1));
			arrow.setTransform(E_TRANSFORM.ROT180);
		}
		else if (angle >= 247.5f && angle < 292.5f)
		{
			arrow.setFrame((int)this.color);
			arrow.setTransform(E_TRANSFORM.ROT270);
		}
		else if (angle >= 292.5f && angle < 337.5f)
		{
			arrow.setFrame((int)(this.color + 1));
			arrow.setTransform(E_TRANSFORM.MIRROR);
		}
		else
		{
			arrow.setFrame((int)this.color);
			arrow.setTransform(E_TRANSFORM.NONE);
		}
	}
}
