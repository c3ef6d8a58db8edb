using UnityEngine;

/// <summary>
/// Told by CMonoTouch about touches that no control took.
/// </summary>
public interface IEmptyTouched
{
	bool isEmptyTouchEnabled();

	void onTouchBeginEmpty(Vector2 posite);

	void onTouchEndEmpty(Vector2 posite);
}
