/// <summary>
/// Mirror and rotation of a sprite piece; the values are the sprite file's transform codes.
/// </summary>
public enum E_TRANSFORM
{
	NONE,
	MIRROR_ROT180,
	MIRROR,
	ROT180,
	MIRROR_ROT270,
	ROT90,
	ROT270,
	MIRROR_ROT90
}
