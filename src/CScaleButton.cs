/*
 * A CButton that grows to MAX_SCALE while pressed and shrinks back to 1 after release. The touch
 * handlers only set a target state. process then steps the uniform scale each tick until it
 * reaches that target, clamps it and stops.
 */
using UnityEngine;

public class CScaleButton : CButton
{
    private const float MAX_SCALE = 1.07f;
    private const float SCALE_SPEED = 2.0f;

    private enum E_STATE
    {
        NONE,
        TO_MAX,
        TO_MIN
    }

    private E_STATE state;

    public CScaleButton(string spriteName, string texName,
                    string actSoundName, string soundName, IActionsReceiver receiver, int actionId,
                    int unactiveActionId,
                    int upFrame, int downFrame, int unactiveFrame)
        : base(spriteName, texName, actSoundName, soundName, receiver, actionId, unactiveActionId, upFrame, downFrame, unactiveFrame)
    {
    }

    // from CButton
    public override void onTouchBegin( Vector2 posite)
    {
        base.onTouchBegin(posite);
        state = E_STATE.TO_MAX;
    }

    // from CButton
    public override void onTouchEnd( Vector2 posite)
    {
        base.onTouchEnd(posite);
        state = E_STATE.TO_MIN;
    }

    // from CEntity
    public override void process()
    {
        base.process();

        if ( state == E_STATE.TO_MAX)
        {
            // Scale rises by MAX_SCALE per unit of Timer.delta: at a delta of 0.016 it gains about
            // 0.017 per tick, so from 1.0 it clamps to 1.07 on the fifth tick.
            setEqualScale( getScaleX() + MAX_SCALE * Timer.delta);
            if ( getScaleX() >= MAX_SCALE)
            {
                setEqualScale( MAX_SCALE);
                state = E_STATE.NONE;
            }
        }
        else if ( state == E_STATE.TO_MIN)
        {
            setEqualScale( getScaleX() - MAX_SCALE * Timer.delta);
            if ( getScaleX() <= 1.0f)
            {
                setEqualScale( 1.0f);
                state = E_STATE.NONE;
            }
        }
    }
}
