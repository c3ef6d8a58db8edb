/// <summary>
/// A party that stands on a hex of the level's grid.
/// </summary>
public interface IGridParty : IParty
{
}
