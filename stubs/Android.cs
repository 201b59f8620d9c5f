// Stand-in for Unity's Android bridge and the two Java classes that PushManager names (the Unity
// player and the push activity), with the push service behind them. Not the real Android code.
using System;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Reaches the C# stand-in of a Java class by its Java name.</summary>
    public class AndroidJavaObject
    {
        internal Type type;

        public AndroidJavaObject(string className)
        {
            type = Type.GetType("AndroidJava." + className.Replace('.', '_'));
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public T GetStatic<T>(string fieldName) { return (T)type.GetField(fieldName).GetValue(null); }
        public void SetStatic<T>(string fieldName, T value) { type.GetField(fieldName).SetValue(null, value); }
        public void CallStatic(string methodName, params object[] args) { type.GetMethod(methodName).Invoke(null, args); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace AndroidJava
{
    public static class android_app_Activity { }

    public static class com_unity3d_player_UnityPlayer
    {
        public static UnityEngine.AndroidJavaObject currentActivity = new UnityEngine.AndroidJavaObject("android.app.Activity");
    }

    /// <summary>The push activity: enablePush registers with the push service, which answers the named object.</summary>
    public static class th_co_dralano_push_MainActivity
    {
        public static string gameObjectName;

        public static void enablePush(UnityEngine.AndroidJavaObject activity)
        {
            string target = gameObjectName;
            string apid = PushService.Register(activity);
            UnityEngine.Engine.Later(() => UnityEngine.GameObject.Find(target).SendMessage("OnRegistered", apid));
        }
    }

    public static class PushService
    {
        public static int registrations;

        /// <summary>Hands out a new APID for each registration.</summary>
        public static string Register(UnityEngine.AndroidJavaObject activity)
        {
            registrations++;
            return "apid-" + registrations.ToString("D8");
        }
    }
}
