using UnityEngine;

/// <summary>
/// Mapping from game space to render space, used to build the draw matrix of an object.
/// </summary>
public interface IGraphics
{
	// filtering false snaps the position to whole units (for pixel fonts).
	void buildMatrix(Vector3 posite, Quaternion rotate, Vector3 scale, bool filtering, out Matrix4x4 matrix);

	Vector3 preparePosite(Vector3 posite);

	Vector2 depreparePosite(Vector3 posite);
}
