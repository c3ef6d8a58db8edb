/*
 * Drives a bus sprite in from off-screen toward a target hex, where it brakes, tilts back level,
 * opens its door, waits out the landing time, closes and drives off-screen again. The constructor
 * picks the side, the height and the animation indices, and then reinit works out the
 * constant-speed and braking segments and how long to wait so the bus arrives at the requested
 * time. process advances a one-way state machine by Timer.delta each frame, ending in DONE, which
 * callers poll through isDone. A smoke sprite follows the bus through the change hooks and is
 * processed and drawn only while enableSmoke is set.
 */
using UnityEngine;

public class CBus : CSprite
{
	/// <summary>
	/// Speeds and accelerations are multiplied by DB.getKoef() wherever they are used. Braking at
	/// DOWN_ACCEL_960 from MAX_SPEED_960 reaches zero speed after exactly DOOR_WAIT_TIME (450 - 900
	/// * 0.5 = 0).
	/// </summary>
	const float MAX_SPEED_960 = 450.0f;
	const float DOOR_WAIT_TIME = 0.5f;
	const float DOWN_ACCEL_960 = -900.0f;
	const float UP_ACCEL_960 = 450;
	const float UP_ANGLE = 10;
	const float ROTATE_SPEED = 540.0f;

	// state.
	//
	private enum E_STATE
	{
		WAIT,
		MOVE,
		STOP,
		ANGLE_DOWN,
		OPEN,
		UPLOAD,
		CLOSE_PRE,
		CLOSE,
		CLOSE_WAIT,
		AWAY,
		DONE,
	};

    // data.
    CSprite smoke;

	// runtime data.
	E_STATE state;
	/// <summary>
	/// Animation indices are chosen by the target's row in the constructor.
	/// </summary>
	int animMove, animOpen, animClose;
	bool left;
	/// <summary>
	/// startX first holds the off-screen start, and on leaving MOVE it becomes the X where braking
	/// begins.
	/// </summary>
	float startX, stopTime, stopLength, landingTime;
	float moveTime, moveLength;
	/// <summary>
	/// timeLeft is a countdown in WAIT, CLOSE_PRE and CLOSE_WAIT, and elapsed time in MOVE and
	/// STOP.
	/// </summary>
	float speed, timeLeft;
	int wave, subWave;
	SHex targetHex;
    bool enableSmoke;
    CLevel level;

	// interface.
	//
	public CBus(CLevel _level, SHex _targetHex, float _arrivalTime, float _landingTime) : base(DB.BUS_BIN, DB.BUS_PNG)
	{
        // init smoke.
        targetHex = _targetHex;
        level = _level;

        smoke = new CSprite(DB.BUS_BIN, DB.BUS_PNG);
        smoke.setAnim(4);

		// graphics.
		setGraphics(level.getFrontGraphics());

		// set side.
		left = Rand.getBool();
        left = false;

		// left.
		if(left)
			setPositeX(0 - getMaxX());

		// right.
		else
		{
			setTransform(E_TRANSFORM.MIRROR);
			setPositeX(Render.getWidth() - getMinX());
		}

	    // set position.
		if(level.getGrid().getCountX() > 1 && targetHex.x % 2 != 0)
		{
			// For an odd target column in a grid with more than one column, the bus stops at the
			// height of a neighbouring column: x-1, or x+1 when x is 1 (3 gives 2, 1 gives 2).
			SHex stopHex = targetHex;
			if(stopHex.x > 1)
				stopHex.x--;
			else
				stopHex.x++;

			// A target in the last row of its column moves the stop hex one row further along.
			if(targetHex.y == level.getGrid().getCountY(targetHex.x) - 1)
				stopHex.y++;
			setPositeY(level.getGrid().fromHex(stopHex).y);
		}

		else
			setPositeY(level.getGrid().fromHex(targetHex).y);

		startX = getPositeX();

		// up layer.
		if(targetHex.y != 0)
		{
			// Rows other than 0 sit half a hex off the other way from row 0, and the two cases use
			// different move, open and close animations.
			setPositeY(getPositeY() + level.getGrid().getHexHeight() / 2);
			animMove = 2;
			animOpen = 0;
			animClose = 1;
		}

		// down layer.
		else
		{
			setPositeY(getPositeY() - level.getGrid().getHexHeight() / 2);
			animMove = 3;
			animOpen = 5;
			animClose = 5;
		}

		// remaining settings.
		reinit(_arrivalTime, _landingTime);
	}

	/// <summary>
	/// landingTime is always replaced, but the motion plan is recomputed only while the bus is
	/// still waiting.
	/// </summary>
	public void reinit(float _arrivalTime, float _landingTime)
	{
		// store landing time.
		landingTime = _landingTime;

		// check position.
		if(state == E_STATE.WAIT)
		{
			// compute destination X.
			float dstX;
			// The bus stops 30 scaled units short of the hex centre, on the side it comes from.
			if(left)
				dstX = level.getGrid().fromHex(targetHex).x + 30 * DB.getKoef();
			else
				dstX = level.getGrid().fromHex(targetHex).x - 30 * DB.getKoef();

			// compute stop params.
			stopTime = DOOR_WAIT_TIME;
			// With koef 1 this is 450 * 0.5 - 900 * 0.25 / 2 = 112.5 units of braking.
			stopLength = MAX_SPEED_960 * DB.getKoef() * stopTime + DOWN_ACCEL_960 * DB.getKoef() * stopTime * stopTime / 2;

			// compute move params.
			moveLength = Mathf.Abs(startX - dstX) - stopLength;
			moveTime = moveLength / (MAX_SPEED_960 * DB.getKoef());

			// check time.
			timeLeft = _arrivalTime - moveTime - getAnimTime(0) * getAnimFramesCount(0) - DOOR_WAIT_TIME - stopTime;
			if(timeLeft <= 0)
			{
				error("can't use bus, low time: " + timeLeft);
				state = E_STATE.DONE;
			}
		}
	}

	public float getLandingTime()
	{
		return landingTime;
	}

	/// <summary>
	/// This relies on enum order: every state from WAIT through UPLOAD counts.
	/// </summary>
	public bool isCanReinit()
	{
        return state <= E_STATE.UPLOAD;
	}

	public bool isWait()
	{
		return state == E_STATE.WAIT;
	}

	public float getArriveTime()
	{
		// Undoes the subtraction in reinit, giving the remaining wait plus the fixed travel,
		// animation, door and braking times.
		return timeLeft - (-moveTime - getAnimTime(0) * getAnimFramesCount(0) - DOOR_WAIT_TIME - stopTime);
	}

    public override void release()
    {
        // parent.
        base.release();

        // release smoke.
        smoke.release();
    }

    public override void draw()
    {
        // parent.
        base.draw();

        // smoke.
        if (enableSmoke)
            smoke.draw();
    }

    public override void process()
	{
		// parent.
		base.process();

        // smoke.
        if(enableSmoke)
        {
            // process.
            smoke.process();

            // check on end.
            if (!smoke.isAnimLooped() && smoke.isAnimEnded())
            {
                // A one-shot smoke run turns itself off once its animation ends.
                smoke.stopAnim();
                enableSmoke = false;
            }
        }

		// wait.
		if(state == E_STATE.WAIT)
		{
			// wait.
			timeLeft -= Timer.delta;

			// end of wait.
			if(timeLeft <= 0)
			{
				// enter state.
				state = E_STATE.MOVE;

				// start move anim.
				setAnim(animMove);
				// The move animation loops until braking stops it.
				playAnim(true);

				// reset time.
				timeLeft = 0;
			}
		}

		// move.
		else if(state == E_STATE.MOVE)
		{
			// move.
			timeLeft += Timer.delta;

			// continue move.
			if(timeLeft < moveTime)
			{
				// apply constant speed.
				if(left)
					setPositeX(startX + MAX_SPEED_960 * DB.getKoef() * timeLeft);
				else
					setPositeX(startX - MAX_SPEED_960 * DB.getKoef() * timeLeft);
			}

			// end of move.
			else
			{
				// compute start stop position.
				if(left)
					startX = startX + moveLength;
				else
					startX = startX - moveLength;

				// enter state.
				state = E_STATE.STOP;
				// Snapping to the exact braking start keeps the frame overshoot past moveTime from
				// shifting the stop point.
				setPositeX(startX);

				// reset time.
				timeLeft = 0;
			}
		}

		// stop.
		else if(state == E_STATE.STOP)
		{
			// stop.
			timeLeft += Timer.delta;
			// Position follows constant deceleration. The animation speed falls linearly from 1 to
			// 0 at 0.5 s, while the tilt rises to UP_ANGLE, signed by side.
			if(timeLeft < stopTime)
			{
				// position.
				if(left)
					setPositeX(startX + MAX_SPEED_960 * DB.getKoef() * timeLeft + DOWN_ACCEL_960 * DB.getKoef() * timeLeft * timeLeft / 2);
				else
					setPositeX(startX - MAX_SPEED_960 * DB.getKoef() * timeLeft - DOWN_ACCEL_960 * DB.getKoef() * timeLeft * timeLeft / 2);

				// correct anim speed.
				float animSpeed = (MAX_SPEED_960 + DOWN_ACCEL_960 * timeLeft) / MAX_SPEED_960;
				setAnimSpeed(animSpeed);

                if (left)
                    setRotate2((1 - animSpeed)  * UP_ANGLE);
                else
                    setRotate2(-(1 - animSpeed)  * UP_ANGLE);
			}

			// end of stop.
			else
			{
				// enter state.
				state = E_STATE.ANGLE_DOWN;

				// final position.
				if(left)
					setPositeX(startX + stopLength);
				else
					setPositeX(startX - stopLength);

				// stop animation.
				stopAnim();
				// The animation speed is reset so the open and close animations play at normal
				// rate.
				setAnimSpeed(1);
			}
		}

		// angle down.
		else if(state == E_STATE.ANGLE_DOWN)
		{
			// compute delta.
			float delta = ROTATE_SPEED * Timer.delta;

			// down angle.
            if((left && getRotate2() < delta) || (!left && getRotate2() > 360 - delta))
			{
				// stabilize angle.
				setRotate2(0);

				// enter state.
				state = E_STATE.OPEN;

				// start open anim.
				setAnim(animOpen);
				playAnim(false);
			}

			// continue down angle.
			else
			{
                // A right-side tilt is negative, and the check above treats it as reported near
                // 360. At 540 degrees per second, a 10 degree tilt levels out in about 0.02 s.
                if(left)
                    setRotate2(getRotate2() - delta);
                else
				    setRotate2(getRotate2() + delta);
			}
		}

		// open.
		else if(state == E_STATE.OPEN)
		{
			// end of open.
			if(isAnimEnded())
            {
				// The bus stays in UPLOAD while landingTime, which reinit can still change here,
				// counts down.
				state = E_STATE.UPLOAD;
            }
		}

		// upload.
		else if(state == E_STATE.UPLOAD)
		{
			// wait.
			landingTime -= Timer.delta;

			// end of wait.
			if(landingTime <= 0)
			{
				state = E_STATE.CLOSE_PRE;
				// The door stays open another DOOR_WAIT_TIME before the close animation starts.
				timeLeft = DOOR_WAIT_TIME;
			}
		}

		// close pre.
		else if(state == E_STATE.CLOSE_PRE)
		{
			// wait.
			timeLeft -= Timer.delta;

			// end of close pre.
			if(timeLeft <= 0)
			{
				state = E_STATE.CLOSE;

				// start close anim.
				setAnim(animClose);
				playAnim(false);
			}
		}

		// close.
		else if(state == E_STATE.CLOSE)
		{
			// end of close.
			if(isAnimEnded())
			{
				// enter wait state.
				state = E_STATE.CLOSE_WAIT;
				timeLeft = DOOR_WAIT_TIME;
			}
		}

		// close wait.
		else if(state == E_STATE.CLOSE_WAIT)
		{
			// wait.
			timeLeft -= Timer.delta;

			// end of wait.
			if(timeLeft <= 0)
			{
				// enter state.
				state = E_STATE.AWAY;

				// start anim.
				speed = 0;
				// Departure starts from speed 0 with the move animation and looping smoke.
				setAnim(animMove);
				playAnim(true);

                // smoke.
                smoke.playAnim(true);
                enableSmoke = true;
			}
		}

		// away.
		else if(state == E_STATE.AWAY)
		{
			// compute delta.
			float delta = speed * Timer.delta;

			// accelerate speed.
			speed += Timer.delta * MAX_SPEED_960 * DB.getKoef();

			// limit speed.
			if(speed >= MAX_SPEED_960 * DB.getKoef())
			{
				// Speed grows by MAX_SPEED_960 * koef each second, so it caps after 1 s. The smoke
				// is then switched to one-shot so it finishes and disables itself.
				speed = MAX_SPEED_960 * DB.getKoef();
				setAnimSpeed(1);

                // engine smoke.
                if(enableSmoke && smoke.isAnimLooped())
                    smoke.playAnim(false);
			}
			else
				setAnimSpeed(speed / (MAX_SPEED_960 * DB.getKoef()));

			// end of away.
            if((left && getPositeX() + delta > Render.getWidth() - getMinX()) ||
                (!left && getPositeX() - delta < 0 - getMaxX()))
				state = E_STATE.DONE;

			// move.
			else if(left)
				setPositeX(getPositeX() + delta);
			else
				setPositeX(getPositeX() - delta);
		}
	}

	/// <summary>
	/// Returns the remaining wait in WAIT and 0 in MOVE or OPEN. Otherwise it returns
	/// float.MaxValue, so that state never yields the smallest shift.
	/// </summary>
	public float getShiftTime()
	{
		// wait.
		if(state == E_STATE.WAIT)
			return timeLeft;

		// already arrived.
		else if(state == E_STATE.OPEN || state == E_STATE.MOVE)
			return 0;

		// not ready for shifts.
		return float.MaxValue;
	}

	public SHex getTargetHex()
	{
		return targetHex;
	}

	/// <summary>
	/// Only a waiting bus is moved earlier, by cutting its countdown.
	/// </summary>
	public void shift(float time)
	{
		// wait.
		if(state == E_STATE.WAIT)
			timeLeft -= time;
	}

	public bool isDone()
	{
		return state == E_STATE.DONE;
	}

    /// <summary>
    /// This and the next two hooks copy the bus's graphics, transform and position onto the smoke
    /// once it exists.
    /// </summary>
    protected override void onChangeGraphics()
    {
        // parent.
        base.onChangeGraphics();

        // smoke.
        if (smoke != null)
            smoke.setGraphics(getGraphics());
    }

    protected override void onChangeTransform()
    {
        // parent.
        base.onChangeTransform();

        // smoke.
        if (smoke != null)
            smoke.setTransform(getTransform());
    }

    protected override void onChangePosite(ref Vector3 newPosite)
    {
        // parent.
        base.onChangePosite(ref newPosite);

        // smoke.
        if (smoke != null)
            smoke.setPosite(newPosite);
    }
};
