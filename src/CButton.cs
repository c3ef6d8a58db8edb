/*
 * A sprite button that moves between up, down and inactive frames as touches arrive and reports an
 * action id to its receiver. Every constructor ends in create, which stores the frames, sounds and
 * ids, shows the up frame and registers the button with Fwk.getTouch(); release unregisters it.
 * The touch system calls onTouchBegin and onTouchEnd, which only swap frames and play the press
 * sound. It then calls onTouchSuccess, which calls receiver.onAction with actionId when the button
 * is active or unactiveActionId when it is not.
 */
using UnityEngine;

public class CButton : CSprite, IButton
{
    private IActionsReceiver receiver;

    private int actionId;
    private int unactiveActionId;

    /// <summary>
    /// Starts false and create never sets it, so isTouchEnabled stays false until enableTouch is
    /// called.
    /// </summary>
    private bool enabled;

    private int upFrame;
    private int downFrame;
    private int unactiveFrame;

    private bool actived;

    private string soundName;
    private string actSoundName;

    public CButton( string spriteName, string texName,
                    string _actSoundName, string _soundName, IActionsReceiver _receiver, int _actionId,
                    int _unactiveActionId,
                    int _upFrame, int _downFrame, int _unactiveFrame)
    : base(spriteName, texName)
    {
        create(_actSoundName, _soundName, _receiver, _actionId, _unactiveActionId, _upFrame, _downFrame, _unactiveFrame);
    }

    public CButton( string spriteName, string texName,
                    string _actSoundName, string _soundName, IActionsReceiver _receiver, int _actionId,
                    int _upFrame, int _downFrame, int _unactiveFrame)
    : base(spriteName, texName)
    {
        // With no inactive action id given, -1 is what receiver.onAction gets when the button is
        // touched while inactive.
        create(_actSoundName, _soundName, _receiver, _actionId, -1, _upFrame, _downFrame, _unactiveFrame);
    }

    public CButton( string spriteName, string texName,
                    IActionsReceiver _receiver, int _actionId, int _unactiveActionId,
                    int _upFrame, int _downFrame, int _unactiveFrame)
    : base(spriteName, texName)
    {
        create(null, null, _receiver, _actionId, _unactiveActionId, _upFrame, _downFrame, _unactiveFrame);
    }

    // from CObject
    public override void release()
    {
        base.release();
        Fwk.getTouch().unreg(this);
    }

    // from IButton
    public void enableTouch()
    {
        enabled = true;
    }

    // from IButton
    public void disableTouch()
    {
        enabled = false;
    }

    // from IButton
    public bool isTouchEnabled()
    {
        // Both this button and its receiver must allow touch, and receiver must be non-null here
        // because it is called without a check.
        return enabled && receiver.isTouchEnabled();
    }

    // from IButton
    public void enableActive()
    {
        actived = true;
        setUp();
    }

    // from IButton
    public void disableActive()
    {
        actived = false;
        setUnactive();
    }

    // from IButton
    public bool isActiveEnabled()
    {
        return actived;
    }

    // from IButton
    public bool isTouchSelected( Vector2 touchPosite)
    {
        // The sprite position is converted to screen space and added to the sprite's min corner to
        // get the hit rectangle, and the finger size is passed to isCrossed along with the touch
        // point.
        Vector2 posite = Utils.toScreenCoords(getCamera(), getGraphics(), getPosite());
        return new CRect( getMinX() + posite.x, getMinY() + posite.y, getSizeX(), getSizeY()).isCrossed( touchPosite, Platform.getFingerSize());
    }

    // from IButton
    public Vector2 getTouchCenter()
    {
        return getPosite2() + getCenter2();
    }

    // from IButton
    public virtual void onTouchBegin( Vector2 posite)
    {
        // An inactive button keeps its inactive frame and stays silent on press; the action sound
        // plays here on press, not when the touch succeeds.
        if ( actived)
        {
            setDown();
            if ( Utils.isValidStr(actSoundName))
            {
                Fwk.getSndMgr().playSound(actSoundName);
            }
        }
    }

    // from IButton
    public virtual void onTouchEnd( Vector2 posite)
    {
        if ( actived)
        {
            setUp();
        }
    }

    // from IButton
    public virtual void onTouchMove( Vector2 posite)
    {
    }

    // from IButton
    public void setUpFrame(int frame)
    {
        // setUp runs at once, so the new up frame shows immediately, while the down and unactive
        // setters only take effect at the next state change.
        upFrame = frame;
        setUp();
    }

    // from IButton
    public void setDownFrame( int frame)
    {
        downFrame = frame;
    }

    // from IButton
    public void setUnactiveFrame( int frame)
    {
        unactiveFrame = frame;
    }

    // from IButton
    public void onTouchSuccess()
    {
        // Only the inactive path plays soundName; the active path sends actionId with no sound
        // here because its sound already played in onTouchBegin.
        if ( !actived)
        {
            if ( Utils.isValidStr(soundName))
            {
                Fwk.getSndMgr().playSound(soundName);
            }
            receiver.onAction( unactiveActionId);
        }
        else
        {
            receiver.onAction( actionId);
        }
    }

    // from IButton
    public IActionsReceiver getReceiver()
    {
        return receiver;
    }

    // from IButton
    public void setReceiver( IActionsReceiver _receiver)
    {
        receiver = _receiver;
    }

    // from ITouch
    public float getTouchZ()
    {
        return 0.0f;
    }

    protected void setUp()
    {
        setFrame(upFrame);
    }

    protected void setDown()
    {
        setFrame(downFrame);
    }

    protected void setUnactive()
    {
        setFrame( unactiveFrame);
    }

    protected bool isActived()
    {
        return actived;
    }

    public void create(string _actSoundName, string _soundName, IActionsReceiver _receiver, int _actionId,
                        int _unactiveActionId,
                        int _upFrame, int _downFrame, int _unactiveFrame)
    {
        actionId = _actionId;
        receiver = _receiver;

        upFrame = _upFrame;
        downFrame = _downFrame;
        unactiveFrame = _unactiveFrame;

        soundName = _soundName;
        actSoundName = _actSoundName;

        unactiveActionId = _unactiveActionId;

        setFrame(upFrame);

        // From here Fwk.getTouch() holds this button until release calls unreg.
        Fwk.getTouch().reg(this);

        // Every button starts active, whichever constructor made it.
        actived = true;
    }
}
