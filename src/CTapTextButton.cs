/*
 * A CTapButton carrying a static text that is drawn after the sprite and kept at an offset from
 * it. Both constructors create the text after the base constructor has run, then call
 * repeatPosite. The camera, graphics and position hooks keep the text in step with the sprite, and
 * release and draw handle the text after the sprite.
 */
using UnityEngine;

public class CTapTextButton : CTapButton, ITapTextButton
{
    private Vector2 textPosite;
    private CStaticText text;

    public CTapTextButton( string spriteName, string texName,
                        string actSoundName, CFont font, IActionsReceiver receiver,
                        int actionId, int unactiveActionId,
                        int upFrame, int unactiveFrame)
        : base( spriteName, texName, actSoundName, receiver,
                        actionId, unactiveActionId,
                        upFrame, unactiveFrame)
    {
        text = new CStaticText(font);

        repeatPosite();
    }

    public CTapTextButton( string spriteName, string texName,
                        string actSoundName, string soundName, CFont font, IActionsReceiver receiver,
                        int actionId, int unactiveActionId,
                        int upFrame, int unactiveFrame)
        : base( spriteName, texName, actSoundName, soundName, receiver,
                        actionId, unactiveActionId,
                        upFrame, unactiveFrame)
    {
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

        // The width goes to the text's line width, and repeatPosite follows so the new offset is
        // used.
        text.setLineWidth(width);

        repeatPosite();
    }

    public CText getText()
    {
        return text;
    }

    protected override void onChangeCamera()
    {
        base.onChangeCamera();
        // The null check covers calls made while the base constructor runs, before text exists.
        if ( text != null)
        {
            text.setCamera(getCamera());
        }
    }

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
        // The offset is relative to the sprite position, and the text is placed 0.01 lower in z.
        text.setPosite( getPositeX() + textPosite.x, getPositeY() + textPosite.y, getPositeZ() - 0.01f);
    }
}
