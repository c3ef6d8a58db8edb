using UnityEngine;

/// <summary>
/// A CObject with a position, a rotation around z and a scale. Every position setter passes the
/// new value through onChangePosite, and every scale setter through onChangeScale, before storing
/// it, so subclasses can move their parts along. Bounds (getSize, getMin) are local, relative to
/// the position; a plain CObject3D has none.
/// </summary>
public class CObject3D : CObject
{
	////////////////////////////////////////////////////////////////////////////////////////////////////

	private Vector3 posite = Vector3.zero;
	private Vector3 scale = Vector3.one;
	private float rotate2 = 0.0f;

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public Vector3 getPosite()
	{
		return posite;
	}

	public Vector2 getPosite2()
	{
		return posite;
	}

	public float getPositeX()
	{
		return posite.x;
	}

	public float getPositeY()
	{
		return posite.y;
	}

	public float getPositeZ()
	{
		return posite.z;
	}

	public void setPosite(Vector3 newPosite)
	{
		posite = newPosite;
		onChangePosite(ref posite);
	}

	public void setPosite(float x, float y, float z)
	{
		setPosite(new Vector3(x, y, z));
	}

	// z is kept.
	public void setPosite2(Vector2 newPosite)
	{
		setPosite(new Vector3(newPosite.x, newPosite.y, posite.z));
	}

	public void setPosite2(float x, float y)
	{
		setPosite(new Vector3(x, y, posite.z));
	}

	public void setPositeX(float x)
	{
		setPosite(new Vector3(x, posite.y, posite.z));
	}

	public void setPositeY(float y)
	{
		setPosite(new Vector3(posite.x, y, posite.z));
	}

	public void setPositeZ(float z)
	{
		setPosite(new Vector3(posite.x, posite.y, z));
	}

	// Runs onChangePosite again with the current position, so parts lay themselves out anew.
	public void repeatPosite()
	{
		setPosite(posite);
	}

	protected virtual void onChangePosite(ref Vector3 newPosite)
	{
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public Vector3 getScale()
	{
		return scale;
	}

	public float getScaleX()
	{
		return scale.x;
	}

	public float getScaleY()
	{
		return scale.y;
	}

	public void setScale(Vector3 newScale)
	{
		scale = newScale;
		onChangeScale(ref scale);
	}

	// z is kept.
	public void setScale2(float x, float y)
	{
		setScale(new Vector3(x, y, scale.z));
	}

	public void setScaleX(float x)
	{
		setScale(new Vector3(x, scale.y, scale.z));
	}

	public void setEqualScale(float s)
	{
		setScale(new Vector3(s, s, s));
	}

	public void setEqualScale2(float s)
	{
		setScale(new Vector3(s, s, scale.z));
	}

	protected virtual void onChangeScale(ref Vector3 newScale)
	{
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	// Degrees clockwise, as Utils.calcAngleDeg measures them (0 is up, 90 is right).
	public void setRotate2(float angle)
	{
		rotate2 = angle;
	}

	public float getRotate2()
	{
		return rotate2;
	}

	public Quaternion getRotate()
	{
		return Quaternion.Euler(0.0f, 0.0f, -rotate2);
	}

	////////////////////////////////////////////////////////////////////////////////////////////////////

	public virtual Vector3 getSize()
	{
		return Vector3.zero;
	}

	public virtual Vector3 getMin()
	{
		return Vector3.zero;
	}

	public Vector3 getMax()
	{
		return getMin() + getSize();
	}

	public Vector3 getCenter()
	{
		return getMin() + getSize() * 0.5f;
	}

	public Vector2 getCenter2()
	{
		return getCenter();
	}

	public float getSizeX() { return getSize().x; }
	public float getSizeY() { return getSize().y; }

	public float getMinX() { return getMin().x; }
	public float getMinY() { return getMin().y; }
	public float getMinZ() { return getMin().z; }

	public float getMaxX() { return getMax().x; }
	public float getMaxY() { return getMax().y; }
	public float getMaxZ() { return getMax().z; }

	public float getCenterX() { return getCenter().x; }
	public float getCenterY() { return getCenter().y; }
}
