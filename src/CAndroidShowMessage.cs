/*
 * Forwards showMessage to a wrapped Java object as a JNI call of the same name, and passes any
 * thrown exception to error as its string form.
 */
using UnityEngine;
using System;

public class CAndroidShowMessage : CObject, IAndroidShowMessage
{
    //----
    private AndroidJavaObject aObj;

    //----
    public CAndroidShowMessage(AndroidJavaObject _aObj)
    {
        aObj = _aObj;
    }

    //----
    public void showMessage()
    {
        try
        {
            aObj.Call("showMessage");
        }
        catch (Exception e)
        {
            error(e.ToString());
        }
    }
}
