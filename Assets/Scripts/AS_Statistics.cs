/*
 * Sends a named analytics event. When enabled, it logs the key and passes it to Facebook app
 * events if sendType includes the FACEBOOK flag.
 */
using UnityEngine;

public class AS_Statistics
{
    static string iOSAccessCode = string.Empty;
    static string androidAccessCode = string.Empty;
    static bool enabled = true;

	public AS_Statistics ()
	{ 
	}

    public static void SendEvent(AS_StatisticsType sendType, string key)
    {
        if(!enabled) {
            return;
        }
        Debug.Log("#### AS_Statistics : " + key);
        // The bitwise test lets sendType combine several flags.
        if((sendType & AS_StatisticsType.FACEBOOK) == AS_StatisticsType.FACEBOOK) {
            Facebook.Unity.FB.LogAppEvent(key);
        }
    }
}
