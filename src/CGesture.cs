using UnityEngine;

/// <summary>
/// State of one gesture: where the press was and the drag step of the last frame.
/// </summary>
public class CGesture
{
	public Vector2 posite;
	public Vector2 delta;
}
