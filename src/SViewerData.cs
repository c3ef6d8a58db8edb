/// <summary>
/// One kind of spectator in the stands: its sprite and its animations.
/// </summary>
public struct SViewerData
{
	public string spriteName;
	public string texName;
	public int stayAnim;
	public int stayRandomAnim;
	public int waveAnim;
	public int happyAnim;
	public int sorrowAnim;
}
