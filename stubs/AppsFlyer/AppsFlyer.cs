// Stand-in for the old AppsFlyer Unity plugin (global class AppsFlyer): logs the install-attribution settings with Debug.Log.
using UnityEngine;

public static class AppsFlyer
{
    public static void setCustomerUserID(string id)
    {
        Debug.Log("AppsFlyer: customer user id " + id);
    }

    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer: dev key " + key);
    }

    public static void setAppID(string appleAppId)
    {
        Debug.Log("AppsFlyer: app id " + appleAppId);
    }
}
