/*
 * A CButton carrying a static text that is drawn after the sprite, moved with it at an offset and
 * released with it. Camera, graphics, position and alpha changes on the button are passed on to
 * the text.
 */
using UnityEngine;

public class CTextButton : CButton, ITextButton
{
    private Vector2 textPosite;
    private CStaticText text;

    public CTextButton(string spriteName, string texName,
                        string actSoundName, string soundName, CFont font, IActionsReceiver receiver,
                        int actionId, int unactiveActionId,
                        int upFrame, int downFrame, int unactiveFrame)
        : base( spriteName, texName, actSoundName, soundName, receiver,
                        actionId, unactiveActionId,
                        upFrame, downFrame, unactiveFrame)
    {
        // The text is created only after the base constructor, so the hooks below guard against
        // null, and repeatPosite runs once the text exists.
        text = new CStaticText(font);

        repeatPosite();
    }

    // from CObject
    public override void release()
    {
        base.release();
        text.release();
    }

    // from CObject
    public override void draw()
    {
        base.draw();
        text.draw();
    }

    public void setTextDelta( Vector2 _posite, float width)
    {
        setTextDelta( _posite.x, _posite.y, width);
    }

    public void setTextDelta( float x, float y, float width)
    {
        textPosite.x = x;
        textPosite.y = y;

        text.setLineWidth(width);

        repeatPosite();
    }

    public CText getText()
    {
        return text;
    }

    // from CSprite
    public override void setAlpha(float alpha)
    {
        base.setAlpha(alpha);
        // Alpha reaches the text too, so fading the button also fades its label.
        text.setAlpha(alpha);
    }

    // from CSprite
    protected override void onChangeCamera()
    {
        base.onChangeCamera();
        if ( text != null)
        {
            text.setCamera(getCamera());
        }
    }

    // from CSprite
    protected override void onChangeGraphics()
    {
        base.onChangeGraphics();
        if ( text != null)
        {
            text.setGraphics(getGraphics());
        }
    }

    // from CSprite
    protected override void onChangePosite(ref Vector3 newPosite)
    {
        base.onChangePosite(ref newPosite);
        // The text sits at the button position plus textPosite, with z 0.01 lower.
        text.setPosite( getPositeX() + textPosite.x, getPositeY() + textPosite.y, getPositeZ() - 0.01f);
    }
}
