using UnityEngine;

/// <summary>
/// A control that CMonoTouch can pick and feed with a touch. Positions are screen pixels.
/// </summary>
public interface ITouched
{
	bool isTouchEnabled();

	bool isTouchSelected(Vector2 touchPosite);

	Vector2 getTouchCenter();

	// A higher value is in front.
	float getTouchZ();

	void onTouchBegin(Vector2 posite);

	void onTouchMove(Vector2 posite);

	void onTouchEnd(Vector2 posite);

	// The touch ended on the control.
	void onTouchSuccess();
}
