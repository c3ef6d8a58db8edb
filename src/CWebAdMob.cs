/*
 * Implements IAdMob with a constructor and request that do nothing.
 */
using UnityEngine;

public class CWebAdMob : CObject, IAdMob
{
    //----
    public CWebAdMob()
    {
    }
    //----
    public void request(string appId)
    {
    }
}
