using UnityEngine;

/// <summary>
/// Tap button with a text label at an offset from it.
/// </summary>
public interface ITapTextButton : ITapButton
{
	void setTextDelta(Vector2 posite, float width);
	void setTextDelta(float x, float y, float width);
	CText getText();
}
