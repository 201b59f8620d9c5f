/*
 * Keeps one persistent component, and Register hands its GameObject name to an Android Java class
 * before calling enablePush with the current Unity activity. Register reads the static instance,
 * so Awake must have run first. OnRegistered receives a string ID and only logs it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PushManager : MonoBehaviour
{
    [NonSerialized]
    private static PushManager instance;

    private void Awake ()
    {
        if (instance != null) {
            enabled = false;
            return;
        } else {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    public static void Register ()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass pushActivity = new AndroidJavaClass("th.co.dralano.push.MainActivity");
        pushActivity.SetStatic("gameObjectName", instance.gameObject.name);
        pushActivity.CallStatic("enablePush", currentActivity);
    }

    private void OnRegistered ( string apid )
    {
        Debug.Log("Urban Airship Registered succeeded: APID = " + apid);
    }
}
