/*
 * Implements IChartboost with no plugin behind it: init, caching and showing do nothing, while
 * getResult always returns SUCCESS and hasCachedIntrestitial returns true for any location.
 */
using UnityEngine;

public class CWebChartboost : CObject, IChartboost
{
    //----
    public CWebChartboost()
    {
    }
    //----
    public void init(string appId, string appSignature)
    {
    }
    //----
    public E_RESULT getResult()
    {
        return E_RESULT.SUCCESS;
    }
    //----
    public void showIntrestitial(string location)
    {
    }
    //----
    public void cacheIntrestitial(string location)
    {
    }
    //----
    public bool hasCachedIntrestitial(string location)
    {
        return true;
    }
}
