using UnityEngine;

/// <summary>
/// Button with a text label at an offset from it.
/// </summary>
public interface ITextButton : IButton
{
	void setTextDelta(Vector2 posite, float width);
	void setTextDelta(float x, float y, float width);
	CText getText();
}
