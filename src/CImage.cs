using UnityEngine;

/// <summary>
/// The whole texture as one quad from (0,0) to (width,height), its origin at the bottom-left.
/// </summary>
public class CImage : CDrawable
{
	private Mesh mesh;

	public CImage(CTexture tex) : base(tex)
	{
		mesh = new Mesh();
		MeshBuilder.build(mesh, tex, new CFrame(new CRect(0, 0, tex.width, tex.height)));
	}

	public override void release()
	{
		base.release();
		Object.DestroyImmediate(mesh);
	}

	// from CPreDrawable
	public override void draw()
	{
		Graphics.DrawMesh(mesh, buildMatrix(), getMaterial(), 0, getCamera());
	}

	/// <summary>
	/// Draws at once, for a camera's OnPostRender, where queued meshes would come too late.
	/// </summary>
	public void drawNow()
	{
		getMaterial().SetPass(0);
		Graphics.DrawMeshNow(mesh, buildMatrix());
	}

	// from CObject3D
	public override Vector3 getSize()
	{
		return mesh.bounds.size;
	}

	// from CObject3D
	public override Vector3 getMin()
	{
		return mesh.bounds.min;
	}

	private Matrix4x4 buildMatrix()
	{
		Matrix4x4 m;
		getGraphics().buildMatrix(getPosite(), getRotate(), getScale(), true, out m);
		return m;
	}
}
