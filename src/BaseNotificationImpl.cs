/*
 * Abstract notification backend. Callers get an instance from the GetImpl factory, which always
 * returns the Android implementation.
 */
using UnityEngine;

public abstract class BaseNotificationImpl
{
    public abstract void Schedule(string text, float secondsToFire);

    public abstract void CancelAll();

    public static BaseNotificationImpl GetImpl()
    {
        return new AndroidNotificationImpl();
    }
}
