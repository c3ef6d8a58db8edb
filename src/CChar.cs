/*
 * Holds one font glyph's texture rectangle and placement values, together with a mesh built from
 * that rectangle on the font's texture. The mesh is created in the constructor and destroyed only
 * in release, so each CChar must be released to free it.
 */
using UnityEngine;

public class CChar : CObject
{
    public float texStartX;
    public float texStartY;
    public float texWidth;
    public float texHeight;

    public float realWidth;
    public float deltaX;
    public float deltaY;

    private Mesh mesh;

    public CChar( CFont font, float _texStartX, float _texStartY, float _texWidth, float _texHeight, float _deltaX, float _deltaY, float _realWidth)
    {
        texStartX = _texStartX;
        texStartY = _texStartY;
        texWidth = _texWidth;
        texHeight = _texHeight;
        deltaX = _deltaX;
        deltaY = _deltaY;
        realWidth = _realWidth;
        // The texture start and size form the frame rectangle that MeshBuilder.build turns into
        // the glyph mesh.
        CFrame frame = new CFrame(new CRect( texStartX, texStartY, texWidth, texHeight));
        mesh = new Mesh();
        MeshBuilder.build( mesh, font.getTexture(), frame);
    }

    // from CObject
    public override void release()
    {
        base.release();
        // DestroyImmediate frees the mesh at once rather than at the end of the frame.
        MonoBehaviour.DestroyImmediate(mesh);
    }

    public float getTexStartX()
    {
        return texStartX;
    }

    public float getTexStartY()
    {
        return texStartY;
    }

    public float getTexWidth()
    {
        return texWidth;
    }

    public float getTexHeight()
    {
        return texHeight;
    }

    public float getRealWidth()
    {
        return realWidth;
    }

    public float getDeltaX()
    {
        return deltaX;
    }

    public float getDeltaY()
    {
        return deltaY;
    }

    public Mesh getMesh()
    {
        return mesh;
    }
}
