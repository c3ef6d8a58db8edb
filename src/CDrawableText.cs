/*
 * Draws text as either one mesh or a set of meshes, which subclasses supply by overriding the
 * three protected getters. draw builds a transform from position, rotation and scale and issues
 * Graphics.DrawMesh on the object's camera.
 */
using UnityEngine;

public abstract class CDrawableText : CDrawable
{
    public CDrawableText( CTexture tex) : base( tex)
    {
    }

    public CDrawableText( string texName) : base( texName)
    {
    }

    // from CObject
    public override void draw()
    {
        if ( getMultiMesh() == null)
        {
            Matrix4x4 m;
            getGraphics().buildMatrix(getPosite(), getRotate(), getScale(), false, out m);
            Graphics.DrawMesh( getMesh(), m, getMaterial(), 0, getCamera());
        }
        else
        {
            // getMultiPosite must return at least as many offsets as there are meshes; each offset
            // shifts its mesh in x and y from the object position before the transform is built.
            Mesh[] multiMesh = getMultiMesh();
            Vector2[] multiPosite = getMultiPosite();
            for ( int a = 0; a < multiMesh.Length; a++)
            {
                Matrix4x4 m;
                getGraphics().buildMatrix( getPosite() + new Vector3( multiPosite[a].x, multiPosite[a].y, 0.0f), getRotate(), getScale(), false, out m);
                Graphics.DrawMesh( multiMesh[a], m, getMaterial(), 0, getCamera());
            }
        }
    }

    protected virtual Mesh getMesh()
    {
        return null;
    }

    protected virtual Mesh[] getMultiMesh()
    {
        return null;
    }

    protected virtual Vector2[] getMultiPosite()
    {
        return null;
    }
}
