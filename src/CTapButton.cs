/*
 * A sprite button that fires its action the moment a touch begins, with only an up frame and an
 * inactive frame. It registers with Fwk.getTouch() in both constructors and unregisters in
 * release. onTouchBegin plays a sound and calls receiver.onAction with actionId when active or
 * unactiveActionId when not. The end, move and success callbacks do nothing.
 */
using UnityEngine;

public class CTapButton : CSprite, ITapButton
{
    private IActionsReceiver receiver;

    private int actionId;
    private int unactiveActionId;

    /// <summary>
    /// Starts false, so touch stays off until enableTouch is called.
    /// </summary>
    private bool enabled;

    private int upFrame;
    private int unactiveFrame;

    private bool actived;

    private string soundName;
    private string actSoundName;

    /// <summary>
    /// This constructor takes no inactive sound, so soundName stays null.
    /// </summary>
    public CTapButton(  string spriteName, string texName,
                        string _actSoundName, IActionsReceiver _receiver,
                        int _actionId, int _unactiveActionId,
                        int _upFrame, int _unactiveFrame)
        : base(spriteName, texName)
    {
        actionId = _actionId;
        receiver = _receiver;
        unactiveActionId = _unactiveActionId;

        upFrame = _upFrame;
        unactiveFrame = _unactiveFrame;

        actSoundName = _actSoundName;

        actived = true;
        setFrame(upFrame);

        // Fwk.getTouch() keeps the button from here until release calls unreg.
        Fwk.getTouch().reg(this);
    }

    public CTapButton(  string spriteName, string texName,
                        string _actSoundName, string _soundName, IActionsReceiver _receiver,
                        int _actionId, int _unactiveActionId,
                        int _upFrame, int _unactiveFrame)
        : base(spriteName, texName)
    {
        actionId = _actionId;
        receiver = _receiver;

        upFrame = _upFrame;
        unactiveFrame = _unactiveFrame;

        soundName = _soundName;
        actSoundName = _actSoundName;

        actived = true;

        unactiveActionId = _unactiveActionId;
        setFrame(upFrame);

        Fwk.getTouch().reg(this);
    }

    // from CObject
    public override void release()
    {
        base.release();
        Fwk.getTouch().unreg(this);
    }

    // from ITapButton
    public void enableTouch()
    {
        enabled = true;
    }

    // from ITapButton
    public void disableTouch()
    {
        enabled = false;
    }

    // from ITapButton
    public bool isTouchEnabled()
    {
        // Requires a non-null receiver that also allows touch.
        return enabled && receiver.isTouchEnabled();
    }

    // from ITapButton
    public Vector2 getTouchCenter()
    {
        return getPosite2() + getCenter2();
    }

    // from ITapButton
    public void enableActive()
    {
        actived = true;
        setFrame(upFrame);
    }

    // from ITapButton
    public void disableActive()
    {
        actived = false;
        setFrame(unactiveFrame);
    }

    // from ITapButton
    public bool isActiveEnabled()
    {
        return actived;
    }

    // from ITapButton
    public bool isTouchSelected(Vector2 touchPosite)
    {
        // The hit rectangle is the sprite bounds moved into screen space, tested against the touch
        // point along with Platform.getFingerSize().
        Vector2 posite = Utils.toScreenCoords(getCamera(), getGraphics(), getPosite());
        return new CRect( getMinX() + posite.x, getMinY() + posite.y, getSizeX(), getSizeY()).isCrossed( touchPosite, Platform.getFingerSize());
    }

    public void onTouchBegin( Vector2 posite)
    {
        // Unlike CButton, there is no pressed frame, and the action is sent on press rather than
        // on success.
        if ( actived)
        {
            if ( Utils.isValidStr(actSoundName))
            {
                Fwk.getSndMgr().playSound(actSoundName);
            }
            receiver.onAction( actionId);
        }
        else
        {
            if ( Utils.isValidStr(soundName))
            {
                Fwk.getSndMgr().playSound(soundName);
            }
            receiver.onAction( unactiveActionId);
        }
    }

    // from ITapButton
    public void onTouchEnd( Vector2 posite)
    {
    }

    public void onTouchMove( Vector2 posite)
    {
    }

    // from ITapButton
    public void onTouchSuccess()
    {
    }

    // from ITapButton
    public void setUpFrame( int frame)
    {
        // Shows whichever frame matches the current state, so changing the frame for the other
        // state leaves the display unchanged.
        upFrame = frame;
        if ( actived)
        {
            setFrame(upFrame);
        }
        else
        {
            setFrame(unactiveFrame);
        }
    }

    // from ITapButton
    public void setUnactiveFrame( int frame)
    {
        unactiveFrame = frame;
        if ( actived)
        {
            setFrame(upFrame);
        }
        else
        {
            setFrame(unactiveFrame);
        }
    }

    // from ITouch
    public float getTouchZ()
    {
        return 0.0f;
    }

    protected IActionsReceiver getReceiver()
    {
        return receiver;
    }
}
