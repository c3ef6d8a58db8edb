/*
 * Implements an enemy that walks a hex path toward a cup hex, takes damage, can be slowed, frozen
 * or weakened by a freeze aura, and plays one of several death sequences before releasing itself.
 * An integer state drives both process and draw. restartMove builds a path, and onTarget takes its
 * next hex as a jittered waypoint. process moves toward that waypoint each frame, and detectFinish
 * reacts when the creep reaches a cup hex. attack lowers hp and calls die, which sets DEATH and a
 * death type that later frames animate until release. Freezing needs willFreeze first, which saves
 * the current state; freeze then sets the duration, and process restores the saved state when the
 * freeze ends.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CCreep : CGridParty
{
    /// <summary>
    /// Each hit sets slowTime to SLOW_TIME, and process sets slowKoef = 1 - (1 - SLOW_KOEF) *
    /// slowTime / SLOW_TIME. With half a second left, that gives 1 - 0.1 * 0.5 = 0.95.
    /// </summary>
    private const float SLOW_TIME = 1f;
    private const float SLOW_KOEF = 0.9f;
    /// <summary>
    /// During a KICK death, the rotation grows by KICK_ROTATE per second. The creep also flies
    /// KICK_SPEED hex lengths per second toward kickPosite.
    /// </summary>
    private const float KICK_ROTATE = 720f;
    private const float KICK_SPEED = 8f;
    /// <summary>
    /// A BOSS death starts its animation at BOSS_ANIM_MIN and adds BOSS_ANIM_ACCEL per second.
    /// Reaching BOSS_ANIM_MAX takes (4 - 0.8) / 1.0666667 = 3 seconds, after which the creep
    /// explodes.
    /// </summary>
    private const float BOSS_ANIM_MIN = 0.8f;
    private const float BOSS_ANIM_MAX = 4f;
    private const float BOSS_ANIM_ACCEL = 1.0666667f;

    /// <summary>
    /// Holds an E_STATE value. Every negative value counts as dead in isDied and is skipped by the
    /// state &gt;= 0 checks.
    /// </summary>
    protected int state;
    /// <summary>
    /// Hexes still to visit; onTarget removes the head each time it picks a waypoint.
    /// </summary>
    protected LinkedList<SHex> path;
    /// <summary>
    /// Current waypoint in 2D, offset randomly from the hex centre.
    /// </summary>
    protected Vector2 targetPosite;
    /// <summary>
    /// Animation set that rotateAnim turns toward each waypoint; subclasses may point it at a
    /// different set.
    /// </summary>
    protected int moveAnimIndex;
    /// <summary>
    /// When true, process scales animation speed by the ratio of current movement speed to base
    /// speed.
    /// </summary>
    protected bool accelAnimSupport;

    private enum E_FREEZE_STATE
    {
        STOP,
        FULL,
        BODY,
        MELT
    }

    /// <summary>
    /// The states are int constants, so ordering checks such as state &gt;= 0 and state &gt; 0 work
    /// and the state saves as a plain int.
    /// </summary>
    protected class E_STATE
	{
		public const int DEATH = -1;
		public const int MOVE = 1;
	    public const int POSING = 2;
	    public const int JUMP = 3;
	    public const int FREEZE = 4;
	    public const int BLOCK = 5;
	}

    private float curHp;
    private float slowTime;
    /// <summary>
    /// number is the creep's position in its wave. release closes gaps in it, and number 0 reports
    /// to the collector on each restartMove.
    /// </summary>
    private int wave;
    private int subWave;
    private int number;
    /// <summary>
    /// Seconds left in the FULL or BODY freeze phase.
    /// </summary>
    private float freezTime;
    /// <summary>
    /// Time left before the freeze aura expires and freezeAuraKoef returns to 1.
    /// </summary>
    private float freezeAuraTime;
    private float freezeAuraKoef;
    private float maxHp;
    /// <summary>
    /// State restored when a freeze ends.
    /// </summary>
    private int preFreezeState;
    private E_DEATH deathType;
    private Vector3 kickPosite;
    private E_FREEZE_STATE freezeState;
    private CGuiHP guiHp;
    private CSprite boom;
    private CSprite freezeBody;
    private CSprite freezeSnow;
    private CHearts hearts;
    /// <summary>
    /// Offset from the creep position to its HP bar, set once in the constructor.
    /// </summary>
    private Vector3 deltaGuiHp;
    /// <summary>
    /// Base speed from data. getSpeed may return something else, and process divides by this value
    /// for animation speed.
    /// </summary>
    private float speed;
    private float slowKoef;
    private bool boss;

    public CCreep(CLevel _level, string dataName) : base(_level, dataName)
    {
        // The HP bar is 70% of the creep's width. The offset below centres it horizontally and
        // raises it to the top of the main frame.
        guiHp = new CGuiHP(getSizeX() * 0.7f);
        guiHp.setPercent(1f);
        guiHp.setGraphics(_level.getFrontGraphics());
        deltaGuiHp.x = -guiHp.getCenterX();
        deltaGuiHp.z = getFrameMaxY(getMainFrame());
        deltaGuiHp.y = 0;
        boom = new CSprite(DB.DEATH_BIN, DB.DEATH_PNG);
        boom.setGraphics(getLevel().getFrontGraphics());
        setGraphics(_level.getFrontGraphics());
        maxHp = getData<CCreepData>().hp;
        curHp = maxHp;
        speed = getData<CCreepData>().speed;
        boss = getData<CCreepData>().boss;
        slowKoef = 1f;
        freezeBody = new CSprite(DB.BONUSES_BIN, DB.BONUSES_PNG);
        freezeBody.setGraphics(getLevel().getFrontGraphics());
        freezeBody.setFrame(getData<CCreepData>().freezeFrame);
        freezeSnow = new CSprite(DB.BONUSES_BIN, DB.BONUSES_PNG);
        freezeSnow.setGraphics(getLevel().getFrontGraphics());
        hearts = new CHearts();
        hearts.setGraphics(getLevel().getFrontGraphics());

        repeatPosite();

        state = E_STATE.MOVE;
        moveAnimIndex = addAnimFBRL(getData<CCreepData>().moveAnimFront, getData<CCreepData>().moveAnimBack,
            getData<CCreepData>().moveAnimRight, getData<CCreepData>().moveAnimLeft);

        // Tints only when the data colour is not plain white.
        if (getData<CCreepData>().color != Color.white)
        {
            setColor(getData<CCreepData>().color);
        }

        accelAnimSupport = true;
        freezeAuraKoef = 1f;
    }

    public override void release()
	{
		// Guards against a second release, which would also renumber the wave again.
		if (isReleased() == false)
		{
			base.release();

			guiHp.release();
			boom.release();
			freezeBody.release();
			freezeSnow.release();
			hearts.release();

			// Renumbers the remaining creeps of the same wave. Releasing number 1 of 0, 1, 2 turns
			// the former 2 into 1.
			for (LinkedListNode<IParty> node = getLevel().getPartys(E_PARTY.CREEP).First; node != null; node = node.Next)
			{
				CCreep creep = (CCreep)node.Value;
				if (creep.isReleased() == false)
				{
					if (creep.wave == wave && creep.number > number)
					{
						creep.number--;
					}
				}
			}

			// Marks the creep dead, so isDied returns true after release.
			state = E_STATE.DEATH;
		}
	}

    public int getMainFrame()
    {
        return getData<CCreepData>().mainFrame;
    }

    public void setWave(int _wave, int _subWave, int _number)
	{
		wave = _wave;
		subWave = _subWave;
		number = _number;
	}

    public int getWave()
    {
        return wave;
    }

    public int getSubWave()
    {
        return subWave;
    }

    public void multiplyMaxHp(float koef)
    {
        // Scales both values so the percentage stays the same: 50/100 doubled becomes 100/200,
        // still 50%.
        curHp *= koef;
        maxHp *= koef;
    }

    public void restartMove()
	{
		// Dead creeps are not re-routed.
		if (state >= 0)
		{
			if (onFindPath())
			{
				// Drops the first hex of the new path before onTarget takes the next one, but
				// keeps a one-hex path so onTarget still has a hex to read.
				if (path.Count > 1)
				{
					path.RemoveFirst();
				}

				// Frozen or otherwise busy creeps keep their state and resume along the new path
				// later.
				if (state == E_STATE.MOVE)
				{
					onTarget();
				}
			}
			else
			{
				// With no route, the creep is released instead of being left standing.
				error("Can't find path");
				release();
			}

			// This runs after the path attempt, including after a failed one.
			if (number == 0)
			{
				getLevel().getGame().getCollector().onFirstCreepRestart(this);
			}
		}
	}

    public override void draw()
    {
        if (state >= 0)
        {
            // In any living state except FREEZE, the creep draws its body, HP bar and hearts.
            if (state != E_STATE.FREEZE)
            {
                base.draw();

                guiHp.draw();

                hearts.draw();
            }
            else
            {
                // Once a hit has cracked the ice (BODY) and the snow animation is past its first
                // frame, the ice body sprite replaces the creep sprite.
                if (freezeState == E_FREEZE_STATE.BODY && freezeSnow.getCurAnimFrame() >= 1)
                {
                    freezeBody.draw();
                    guiHp.draw();
                }

                if (freezeState == E_FREEZE_STATE.FULL || freezeState == E_FREEZE_STATE.MELT || freezeSnow.isAnimEnded() == false)
                {
                    // While melting, the creep reappears under the snow from frame 1 on.
                    if (freezeState == E_FREEZE_STATE.MELT && freezeSnow.getCurAnimFrame() >= 1)
                    {
                        base.draw();
                    }

                    freezeSnow.draw();
                }
            }
        }
        else if (state == E_STATE.DEATH)
        {
            // KICK and BOSS deaths animate the creep itself, spinning away or speeding up its
            // animation.
            if (deathType == E_DEATH.KICK || deathType == E_DEATH.BOSS)
            {
                base.draw();
            }
            else if (deathType == E_DEATH.INVISIBLE)
            {
                // An INVISIBLE death draws the body until its own animation ends, on top of the
                // boom effect.
                if (isAnimEnded() == false)
                {
                    base.draw();
                }

                boom.draw();
            }
            else
            {
                boom.draw();
            }
        }
        else
        {
            base.draw();
        }
    }

    public override void process()
    {
        // A frozen creep's base animation does not advance.
        if (state != E_STATE.FREEZE)
        {
            base.process();
        }

        freezeBody.process();
        freezeSnow.process();
        hearts.process();

        // The aura stays active only while freezeAura keeps refreshing its timer.
        if (freezeAuraTime > 0)
        {
            freezeAuraTime -= Timer.delta;

            if (freezeAuraTime <= 0)
            {
                freezeAuraKoef = 1f;
                hearts.stop();
            }
        }

        if (state == E_STATE.MOVE)
        {
            if (slowTime > 0)
            {
                slowTime -= Timer.delta;
                // The value is recomputed only while time remains. After expiry, the next frame
                // resets it to 1.
                if(slowTime > 0)
                    slowKoef = 1f - (1f - SLOW_KOEF) * (slowTime / SLOW_TIME);
            }
            else
            {
                slowKoef = 1f;
            }

            if (accelAnimSupport)
            {
                // For example, base speed 2, aura 0.5 and slow 0.9 give animation speed 2 * 0.5 *
                // 0.9 / 2 = 0.45.
                setAnimSpeed(getSpeed() * freezeAuraKoef * slowKoef / speed);
            }

            // getSpeed is measured in hex lengths per second, reduced by the slow and aura
            // factors.
            float delta = getSpeed() * Timer.delta * getGrid().getHexLength() * slowKoef * freezeAuraKoef;

            // A boss moves only on animation frames 0-2 and 6-8, at double step, and stands still
            // on the other frames, which gives a stepping gait.
            if (isBoss())
            {
                int animFrame = getCurAnimFrame();
                if ((animFrame < 0 || animFrame >= 3) &&
                    (animFrame < 6 || animFrame >= 9))
                {
                    delta = 0;
                }
                else
                {
                    delta *= 2;
                }
            }

            // Snaps to the waypoint when it is within one step. It picks the next waypoint only if
            // detectFinish saw no cup and the creep is still moving.
            if ((getPosite2() - targetPosite).magnitude <= delta)
            {
                setPosite2(targetPosite);

                if (detectFinish() == false)
                {
                    if (state == E_STATE.MOVE)
                    {
                        onTarget();
                    }
                }
            }
            else
            {
                setPosite2(getPosite2() + (targetPosite - getPosite2()).normalized * delta);
            }
        }
        else if (state == E_STATE.DEATH)
        {
            // These deaths end with release once the boom animation finishes.
            if (deathType == E_DEATH.BOOM || deathType == E_DEATH.ELECTRO || deathType == E_DEATH.INVISIBLE)
            {
                boom.process();

                if (boom.isAnimEnded())
                {
                    release();
                }
            }
            else if (deathType == E_DEATH.KICK)
            {
                setRotate2(getRotate2() + KICK_ROTATE * Timer.delta);

                float delta = KICK_SPEED * Timer.delta * getGrid().getHexLength();

                // The creep is released when it reaches kickPosite, one screen width away.
                if ((getPosite() - kickPosite).magnitude <= delta)
                {
                    release();
                }
                else
                {
                    setPosite(getPosite() + (kickPosite - getPosite()).normalized * delta);
                }
            }
            else if (deathType == E_DEATH.BOSS)
            {
                setAnimSpeed(getAnimSpeed() + BOSS_ANIM_ACCEL * Timer.delta);

                if (getAnimSpeed() >= BOSS_ANIM_MAX)
                {
                    // The boss ramp ends in a normal explosion. The kill is reported here, because
                    // attack reports no kill for a boss.
                    die(E_DEATH.BOOM);
                    getLevel().getGame().getCollector().onCreepKill(this);
                }
            }
        }
        else if (state == E_STATE.FREEZE)
        {
            if (freezeState == E_FREEZE_STATE.FULL || freezeState == E_FREEZE_STATE.BODY)
            {
                freezTime -= Timer.delta;

                if (freezTime <= 0)
                {
                    // When a full freeze expires, the snow melts (animation 5). A cracked BODY
                    // freeze returns straight to the saved state.
                    if (freezeState == E_FREEZE_STATE.FULL)
                    {
                        freezeState = E_FREEZE_STATE.MELT;
                        freezeSnow.setAnim(5);
                        freezeSnow.playAnim();
                    }
                    else
                    {
                        state = preFreezeState;
                    }
                }
            }
            else if (freezeState == E_FREEZE_STATE.MELT)
            {
                // After the melt animation, the creep resumes and leaves a melting snowball at its
                // position.
                if(freezeSnow.isAnimEnded())
                {
                    state = preFreezeState;

                    CSnowball snowball = new CSnowball(getLevel(), "snowball");
                    snowball.activate();
                    snowball.setPosite(getPosite());
                    snowball.melt();
                }
                else if (freezeSnow.getCurAnimFrame() >= 4)
                {
                    freezeSnow.setPositeY(getPositeY() + 0.01f);
                }
            }
        }
    }

    public virtual bool attack(float damage, CShell shell)
	{
        // Every hit restarts the one-second slow, even when damage is zero.
        slowTime = SLOW_TIME;

        getLevel().getGame().getCollector().onFirstCreepAttack(this);

        if (getLevel().getModesMgr().isDamageEnabled())
        {
            damage *= getLevel().getModesMgr().getDamageMultiply();
        }

        // Applies ±15% randomness: 10 damage removes between 8.5 and 11.5 hp.
        curHp -= damage * Rand.getFloat(0.85f, 1.15f);

        guiHp.setPercent(getPercentHp());

        onAttack();

        // Hitting a fully frozen creep cracks the ice into the BODY phase.
        if (state == E_STATE.FREEZE && freezeState == E_FREEZE_STATE.FULL)
        {
            freezeState = E_FREEZE_STATE.BODY;
            freezeSnow.playAnim();
        }

        // state > 0 keeps a dead creep from dying twice. The return value is true only for the
        // killing hit.
        if (curHp <= 0 && state > 0)
		{
            if (isBoss())
            {
                // A boss first plays its speeding death animation. process later turns it into a
                // BOOM and reports the kill.
                die(E_DEATH.BOSS);
            }
            else
            {
                die(E_DEATH.BOOM);
                getLevel().getGame().getCollector().onCreepKill(this, shell);
            }

			return true;
		}

		return false;
	}

    public float getPercentHp()
    {
        // Goes negative after overkill.
        return curHp / maxHp;
    }

    public float getHp()
    {
        return curHp;
	}

    public bool isDied()
    {
        return state < 0;
    }

    public override E_PARTY getType()
	{
		return E_PARTY.CREEP;
	}
	
	public override bool isBuildBlock()
	{
		return false;
	}

    public int getGold()
    {
        return getData<CCreepData>().gold;
    }

    public Vector2 getTarget()
    {
        return targetPosite;
    }

    public virtual bool isReshell()
    {
        return false;
    }

    public virtual bool isKick()
	{
		return false;
	}

    public virtual bool isBoss()
    {
        return boss;
    }

    public LinkedList<SHex> getPath()
	{
		return path;
	}
	
	public void freeze(float time)
	{
        // Switches to FULL only if willFreeze already entered FREEZE; otherwise only the time is
        // stored. A second freeze during BODY resets it to FULL.
        if (state == E_STATE.FREEZE)
        {
            freezeState = E_FREEZE_STATE.FULL;
        }

        freezTime = time;
    }

    public void willFreeze()
    {
        // Dead or already frozen creeps are ignored, so preFreezeState is never overwritten with
        // FREEZE.
        if (state >= 0 && state != E_STATE.FREEZE)
        {
            preFreezeState = state;
            state = E_STATE.FREEZE;
            freezeState = E_FREEZE_STATE.STOP;
            freezeSnow.setAnim(6);
            freezeSnow.setPosite2(getPositeX(), getPositeY() - 0.01f);
            freezeBody.setPosite2(getPositeX(), getPositeY() + 0.01f);
        }
    }

    public virtual E_SEARCH getSearch()
    {
        return E_SEARCH.SIMPLE;
    }

	public void freezeAura(float koef)
	{
		// The strongest slow wins: auras of 0.7 and 0.5 leave 0.5. The timer is half a second plus
		// two frames, so a caller refreshing every frame keeps the aura alive.
		freezeAuraKoef = Mathf.Min(koef, freezeAuraKoef);
        freezeAuraTime = 0.5f + Timer.delta * 2f;

        hearts.start();
    }

    public void die(E_DEATH _deathType)
    {
        deathType = _deathType;
        state = E_STATE.DEATH;
        // Clears any animation speed left from the aura, slow or boss ramp.
        setAnimSpeed(1f);

        // Gold and the level kill count apply to ordinary deaths only. A boss gets them later
        // through die(BOOM), and a creep that reached the cup never gets them.
        if (deathType != E_DEATH.INVISIBLE && deathType != E_DEATH.BOSS &&
             deathType != E_DEATH.CUPPED)
        {
            getLevel().onCreepKill();

            CGoldEffect goldEffect = new CGoldEffect(getLevel(), "gold_effect");
            goldEffect.setTarget(this);
            goldEffect.activate();
        }

        if (deathType == E_DEATH.INVISIBLE)
        {
            boom.setPosite(getPositeX(), getPositeY() - 0.01f, getPositeZ());
            boom.setAnim(3);
            boom.playAnim(false);
        }
        else if (deathType == E_DEATH.BOOM)
        {
            boom.setPosite(getPosite());

            if (isBoss())
            {
                boom.setAnim(5);
            }
            else
            {
                boom.setAnim(0);
            }

            boom.playAnim(false);

            string sound1 = getData<CCreepData>().deathSound1;
            string sound2 = getData<CCreepData>().deathSound2;

            // If both sounds are set, one is chosen at random. If only one is set, that one plays.
            // If neither is set, the default enemy death sound plays.
            if (string.IsNullOrEmpty(sound1) == false && string.IsNullOrEmpty(sound2) == false)
            {
                if (Rand.getBool())
                {
                    Fwk.getSndMgr().playSound(sound1);
                }
                else
                {
                    Fwk.getSndMgr().playSound(sound2);
                }
            }
            else if (string.IsNullOrEmpty(sound1) == false && string.IsNullOrEmpty(sound2))
            {
                Fwk.getSndMgr().playSound(sound1);
            }
            else if (string.IsNullOrEmpty(sound1) && string.IsNullOrEmpty(sound2) == false)
            {
                Fwk.getSndMgr().playSound(sound2);
            }
            else 
            {
                Fwk.getSndMgr().playSound(DB.ENEMY_DEAD_SND);
            }
        }
        else if (deathType == E_DEATH.ELECTRO)
        {
            boom.setPosite(getPosite());
            boom.setAnim(1);
            boom.playAnim(false);
            boom.setTransform(getTransform());

            getLevel().getGame().getCollector().onCreepKill(this);
        }
        else if (deathType == E_DEATH.KICK)
        {
            // The kick flies at a random angle within ±30 degrees, one screen width away in the
            // x/z plane.
            float angle = Rand.getFloat(-Mathf.PI / 6f, Mathf.PI / 6f);

            kickPosite.y = getPositeY();
            kickPosite.z = getPositeZ() + Render.getWidth() * Mathf.Cos(angle);
            kickPosite.x = getPositeX() + Render.getWidth() * Mathf.Sin(angle);

            getLevel().getGame().getCollector().onCreepKill(this);
        }
        else if (deathType == E_DEATH.BOSS)
        {
            // The looping boss death animation starts slow; process speeds it up.
            setAnim(getData<CCreepData>().deathBossAnim);
            playAnim(true);
            setAnimSpeed(BOSS_ANIM_MIN);
        }
        else if (deathType == E_DEATH.CUPPED)
        {
            // A creep that reached the cup disappears at once.
            release();
        }
    }

    public override Vector3 getSize()
    {
        // While the creep is in the FULL or BODY freeze phase, its size and bounds follow the snow
        // or ice sprite drawn in its place.
        if (state == E_STATE.FREEZE)
        {
            if (freezeState == E_FREEZE_STATE.FULL)
            {
                return freezeSnow.getSize();
            }
            else if (freezeState == E_FREEZE_STATE.BODY)
            {
                return freezeBody.getSize();
            }
            else
            {
                return base.getSize();
            }
        }
        else
        { 
            return base.getSize();
        }
    }

    public override Vector3 getMin()
    {
        if (state == E_STATE.FREEZE)
        {
            if (freezeState == E_FREEZE_STATE.FULL)
            {
                return freezeSnow.getMin();
            }
            else if (freezeState == E_FREEZE_STATE.BODY)
            {
                return freezeBody.getMin();
            }
            else
            {
                return base.getMin();
            }
        }
        else
        {
            return base.getMin();
        }
    }

    public override void saveToStream(BinaryWriter bin, bool editorSave)
    {
        // The read order in loadFromStream must match this write order.
        base.saveToStream(bin, editorSave);

        bin.Write(state);
        bin.Write(wave);
        bin.Write(number);
        bin.Write(slowTime);
    }

    public override void loadFromStream(BinaryReader bin, int version)
    {
        base.loadFromStream(bin, version);

        state = bin.ReadInt32();
        wave = bin.ReadInt32();
        number = bin.ReadInt32();
        slowTime = bin.ReadSingle();
    }

    protected virtual void onAttack()
	{
	}

    /// <summary>
    /// Builds a fresh path from the current hex to the target cup hex, using this creep's search
    /// mode.
    /// </summary>
    protected virtual bool onFindPath()
    {
        path = new LinkedList<SHex>();
        return getLevel().getGraph().calcPath(getHex(), getLevel().getTargetCupHex(), path, getSearch());
    }

	protected virtual float getSpeed()
	{
		return speed;
	}
	
	protected virtual void onTarget()
	{
		// Adds the auto-freeze tutorial when these conditions hold: three path hexes remain, gold
		// is under 60, the store's current level is 5, a freeze bonus button exists, and both
		// freeze mode and auto-fire are off.
		if (path.Count == 3 && getLevel().getGold() < 60 &&
			getLevel().getGame().getStore().getCurLevel() == 5 &&
			getLevel().getGui().getBonuses().findButton(typeof(CFreezeBonus)) != null &&
            getLevel().getModesMgr().isFreezeEnabled() == false &&
            getLevel().getGame().getTutors().autoFire == false)
		{
			getLevel().addTutorial(typeof(CAutoFreezeTutorial));
		}

		targetPosite = getLevel().getGraph().fromHex(path.First.Value);

		// Moves the waypoint up to a third of a hex length in a random direction, so creeps on the
		// same path spread out.
		float angle = Rand.getFloat(0f, Mathf.PI * 2);
		float offset = Rand.getFloat(-getGrid().getHexLength() / 3f, +getGrid().getHexLength() / 3f);
		
		targetPosite.x += offset * Mathf.Cos(angle);
		targetPosite.y += offset * Mathf.Sin(angle);

		path.RemoveFirst();

		// Keeps the current frame across the turn and replay, so the walk cycle does not restart.
		int animFrame = getCurAnimFrame();

		rotateAnim(moveAnimIndex, Utils.calcAngleDeg(getPosite2(), targetPosite));
		playAnim(true);

		setAnimFrame(animFrame);

		state = E_STATE.MOVE;
	}
	
	protected override void onChangeHex(ref SHex newHex)
	{
		base.onChangeHex(ref newHex);

        // Checks for the cup on every hex change, not only at waypoints.
        detectFinish();
    }

	protected override void onChangePosite(ref Vector3 posite)
	{
		base.onChangePosite(ref posite);

		guiHp.setPosite(posite + deltaGuiHp);
        
        // Hearts sit at 85% of the creep's height.
        hearts.setPosite(posite.x, posite.y, posite.z + getMaxY() * 0.85f);
    }

    private bool detectFinish()
    {
        if (state >= 0)
        {
            if (getHex() == getLevel().getCupHex())
            {
                // A boss reaching the cup costs every life.
                if (isBoss())
                {
                    getLevel().getGame().getCollector().onCreepWin(this);
                    getLevel().loseAllLifes();
                    die(E_DEATH.CUPPED);
                }
                else
                {
                    bool damage = true;

                    // If the cup has low armor, the creep explodes without costing a life. With no
                    // CCup found, a life is lost.
                    for (LinkedListNode<IGridParty> node = getLevel().getGrid().getPartys(getLevel().getTargetCupHex()).First; node != null; node = node.Next)
                    {
                        if (node.Value.GetType() == typeof(CCup))
                        {
                            damage = ((CCup)node.Value).lowArmor() == false;
                            break;
                        }
                    }

                    if (damage)
                    {
                        getLevel().loseLife();
                        die(E_DEATH.CUPPED);
                    }
                    else
                    {
                        die(E_DEATH.BOOM);
                    }

                    getLevel().getGame().getCollector().onCreepWin(this);
                }

                return true;
            }
            else if (getHex() == getLevel().getTargetCupHex())
            {
                for (LinkedListNode<IGridParty> node = getLevel().getGrid().getPartys(getLevel().getTargetCupHex()).First; node != null; node = node.Next)
                {
                    if (node.Value.GetType() == typeof(CFakeCup))
                    {
                        ((CFakeCup)node.Value).dump();
                    }
                }

                return true;
            }
        }

        return false;
    }
}
