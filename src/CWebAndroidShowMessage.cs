/*
 * Implements IAndroidShowMessage with an empty constructor and a showMessage that does nothing.
 */
using UnityEngine;

public class CWebAndroidShowMessage : CObject, IAndroidShowMessage
{
    //----
    public CWebAndroidShowMessage()
    {
    }

    //----
    public void showMessage()
    {
    }
}
