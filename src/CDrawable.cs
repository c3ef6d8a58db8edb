using UnityEngine;

/// <summary>
/// Drawable with a texture. It draws with the texture's shared material until an alpha or a colour
/// is set; then it draws with its own material on the alpha or colour shader.
/// </summary>
public abstract class CDrawable : CPreDrawable
{
	private CTexture tex;
	private Material sharedMaterial;
	private Material material;
	private Color color;
	private Camera camera;

	public CDrawable(CTexture _tex)
	{
		tex = _tex;
		sharedMaterial = Fwk.getMatMgr().useMaterial(tex);
		color = Color.white;
		camera = MainCamera.getCamera();
	}

	public CDrawable(string texName) : this(Fwk.getResMgr().getResource(texName).getTexture())
	{
	}

	public override void release()
	{
		base.release();
		useDefaultShader();
		Fwk.getMatMgr().unuseMaterial(sharedMaterial);
	}

	public CTexture getTexture()
	{
		return tex;
	}

	public Material getMaterial()
	{
		if (material != null)
		{
			return material;
		}
		return sharedMaterial;
	}

	public Camera getCamera()
	{
		return camera;
	}

	public void setCamera(Camera _camera)
	{
		camera = _camera;
		onChangeCamera();
	}

	public void setCamera(CCamera _camera)
	{
		setCamera(_camera.getCamera());
	}

	public void setMainCamera()
	{
		setCamera(MainCamera.getCamera());
	}

	protected virtual void onChangeCamera()
	{
	}

	/// <summary>
	/// Keeps the colour shader once a colour is set, so a tinted drawable can still fade.
	/// </summary>
	public virtual void setAlpha(float alpha)
	{
		color.a = alpha;
		useShader(material != null ? material.shader : Fwk.getMatMgr().getAlphaShader());
	}

	public float getAlpha()
	{
		return color.a;
	}

	public void setColor(Color _color)
	{
		color = _color;
		useShader(Fwk.getMatMgr().getColorShader());
	}

	public Color getColor()
	{
		return color;
	}

	/// <summary>
	/// Back to the shared texture material: plain texture, white, opaque.
	/// </summary>
	public void useDefaultShader()
	{
		if (material != null)
		{
			Object.DestroyImmediate(material);
			material = null;
		}
		color = Color.white;
	}

	private void useShader(Shader shader)
	{
		if (material == null)
		{
			material = new Material(shader);
			material.mainTexture = tex.orignTex;
		}
		material.shader = shader;
		material.color = color;
	}
}
