/*
 * A sprite with a text object attached, drawn after the sprite and kept at an offset from it. The
 * text is static or dynamic as chosen at construction. Its camera, graphics and position follow
 * the sprite through the change hooks, and the reported bounds cover both the sprite and the text.
 */
using UnityEngine;

public class CLabel : CSprite
{
    private Vector2 textPosite;
    private CText text;

    public CLabel(string spriteName, string texName, CFont font, bool staticText): base( spriteName, texName)
    {
        if ( staticText)
        {
            text = new CStaticText(font);
        }
        else
        {
            text = new CDynamicText(font);
        }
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

    // from CSprite
    public override Vector3 getSize()
    {
        // Size runs from getMinX out to whichever far edge is farther, the sprite's or the offset
        // text's; the z term ignores textPosite.
        return new Vector3( Mathf.Max( base.getMin().x + base.getSize().x, getText().getMaxX() + textPosite.x) - getMinX(),
                            Mathf.Max( base.getMin().y + base.getSize().y, getText().getMaxY() + textPosite.y) - getMinY(),
                            Mathf.Max( base.getMin().z + base.getSize().z, getText().getMaxZ()) - getMinZ());
    }

    // from CSprite
    public override Vector3 getMin()
    {
        // Takes the nearer of the sprite min and the offset text min: a sprite min x of 0 with a
        // text min x of -10 and an offset of 5 gives -5.
        return new Vector3( Mathf.Min( base.getMin().x, getText().getMinX() + textPosite.x),
                            Mathf.Min( base.getMin().y, getText().getMinY() + textPosite.y),
                            Mathf.Min( base.getMin().z, getText().getMinZ()));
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

    protected override void onChangeCamera()
    {
        base.onChangeCamera();
        // text is still null while the base constructor runs, which these hooks allow for.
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
        // The text goes at the sprite position plus the offset, 0.01 lower in z.
        text.setPosite( getPositeX() + textPosite.x, getPositeY() + textPosite.y, getPositeZ() - 0.01f);
    }
}
