/*
 * Reports whether the device has any network reachability at all.
 */
using UnityEngine;

public class Util
{
    public static bool GetNewWorkStatus()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
