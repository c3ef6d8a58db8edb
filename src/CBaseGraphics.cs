/*
 * Builds render matrices with game coordinates passed through unchanged; only z is dropped when
 * mapping back to 2D.
 */
using UnityEngine;

/// <summary>
/// Plain 2D mapping: game space is render space.
/// </summary>
public class CBaseGraphics : IGraphics
{
	public void buildMatrix(Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix)
	{
		// Without filtering, each coordinate is cut toward zero, e.g. (3.7, −2.6) becomes (3, −2).
		if (!filtering) {

			posite.x = (int)posite.x;
			posite.y = (int)posite.y;
			posite.z = (int)posite.z;
		}

		matrix = Matrix4x4.TRS(preparePosite(posite), rotate, scale);
	}

	public Vector3 preparePosite(Vector3 posite)
	{
		return posite;
	}

	public Vector2 depreparePosite(Vector3 posite)
	{
		return new Vector2(posite.x, posite.y);
	}
}
