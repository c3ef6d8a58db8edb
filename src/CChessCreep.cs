/*
 * Kick creep whose path search mode is always the weighted one.
 */
using UnityEngine;


public class CChessCreep : CKickCreep
{
    public CChessCreep(CLevel _level, string dataName) : base(_level, dataName)
    {
	}
    public override E_SEARCH getSearch()
    {
        return E_SEARCH.WEIGHTS;
    }
}
