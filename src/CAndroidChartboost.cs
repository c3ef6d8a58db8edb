/*
 * Implements IChartboost on Android by forwarding init to a wrapped Java object through a JNI
 * call, reporting any exception as text through error. Caching and showing do nothing, getResult
 * always returns FAIL, and hasCachedIntrestitial always returns false.
 */
using UnityEngine;
using System;

public class CAndroidChartboost : CObject, IChartboost
{
    //----
    private AndroidJavaObject aObj;

    //----
    public CAndroidChartboost(AndroidJavaObject _aObj)
    {
        aObj = _aObj;
    }

    //----
    public void init(string appId, string appSignature)
    {
        try
        {
            aObj.Call("init", appId, appSignature);
        }
        catch (Exception e)
        {
            error(e.ToString());
        }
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
    public E_RESULT getResult()
    {
        return E_RESULT.FAIL;
    }
    //----
    public bool hasCachedIntrestitial(string location)
    {
        return false;
    }
}
