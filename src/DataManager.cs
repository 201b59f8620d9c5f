/*
 * Keeps the player profile and app configuration as static state and syncs the profile with a
 * remote storage service through coroutines. Awake on the first instance creates both objects,
 * loads the config from a Resources text asset and sets the local data folder. Later copies
 * disable themselves. The static Load, Save and Reset calls run coroutines on that instance. Each
 * coroutine posts the app key, secret and fbId as form fields to /storage/load, /storage/save or
 * /storage/remove under the configured server URL. A profile is stored as XML followed by a
 * separator string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boo.Lang.Runtime;
using MiniJSONDecode;
using UnityEngine;

[Serializable]
public class DataManager : MonoBehaviour
{
    [NonSerialized]
    [HideInInspector]
    public static PlayerProfile player;
    [NonSerialized]
    [HideInInspector]
    public static AppConfig app;
    [NonSerialized]
    public static bool loadedFromCloud;
    /// <summary>
    /// Every request sends this as the fbid field, so until it is assigned, all requests use this
    /// default key.
    /// </summary>
    [NonSerialized]
    public static string fbId = "00000";
    private string dataPath;
    private string debugMsg;
    private string profileSeparator;
    [NonSerialized]
    private static DataManager instance;
    [NonSerialized]
    public static bool loadProfileSucceed;


    public DataManager ()
    {
        // This is appended after the XML on save. On load the returned data is split on it and
        // only the first piece is used.
        this.profileSeparator = "[End of ProEngine Profile]";
    }

    private void Awake ()
    {
        if (instance != null) {
            enabled = false;
            return;
        } else {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            instance = this;
            player = new PlayerProfile();
            app = new AppConfig();
            LoadConfig();
            this.dataPath = Path.Combine(Application.persistentDataPath, "Data");
        }
    }

    public static void LoadConfig ()
    {
        string doc = instance.ReadConfig("appconfig.xml");
        app.Init(doc);
    }

    public static void LoadProfile ()
    {
        instance.StartCoroutine(instance.LoadFromCloud());
    }

    public static void SaveProfile ()
    {
        // Only a profile that came from the cloud is saved, so a failed load cannot overwrite the stored one.
        if (loadedFromCloud)
            instance.StartCoroutine(instance.SaveToCloud());
    }

    public static void ResetProfile ()
    {
        instance.StartCoroutine(instance.ResetCloudData());
    }

    /// <summary>
    /// Sets loadProfileSucceed even when the server call fails. In that case the in-memory profile
    /// is pushed to the server only if it was loaded from there before.
    /// </summary>
    public virtual IEnumerator LoadFromCloud ()
    {
        WWWForm form = new WWWForm();
        form.AddField("app_key", app.appKey);
        form.AddField("app_secret", app.appSecret);
        form.AddField("fbid", fbId);
        WWW w = new WWW(app.serverURL + "/storage/load", form);
        yield return w;
        string xml = null;
        IDictionary result = Json.Deserialize(w.text) as IDictionary;
        if (result != null && RuntimeServices.EqualityOperator(result["status"], "succeeded")) {
            // When the server reports zero rows for this fbid, the profile is built from the local
            // file or the bundled template. It is then uploaded, so the next load finds a row.
            if (RuntimeServices.EqualityOperator(result["num_rows"], 0)) {
                xml = ReadProfile("playerprofile.xml");
                player.Init(xml);
                StartCoroutine(SaveToCloud());
            } else {
                string[] separator = new string[]{instance.profileSeparator};
                // Stored data "X" plus the separator splits into "X" and an empty string, so
                // profiles[0] holds the XML.
                string[] profiles = (result["data"] as string).Split(separator, StringSplitOptions.None);
                player.Init(profiles[0]);
            }
            loadedFromCloud = true;
        } else {
            SaveProfile();
        }
        loadProfileSucceed = true;
    }

    public virtual IEnumerator SaveToCloud ()
    {
        WWWForm form = new WWWForm();
        form.AddField("app_key", app.appKey);
        form.AddField("app_secret", app.appSecret);
        form.AddField("fbid", fbId);
        string data = player.GetXML() + instance.profileSeparator;
        form.AddField("data", data);
        WWW w = new WWW(app.serverURL + "/storage/save", form);
        yield return w;
        IDictionary result = Json.Deserialize(w.text) as IDictionary;
        if (result != null && RuntimeServices.EqualityOperator(result["status"], "succeeded")) {
        }
    }

    public virtual IEnumerator ResetCloudData ()
    {
        WWWForm form = new WWWForm();
        form.AddField("app_key", app.appKey);
        form.AddField("app_secret", app.appSecret);
        form.AddField("fbid", fbId);
        WWW w = new WWW(app.serverURL + "/storage/remove", form);
        yield return w;
        // The save runs after the remove request returns, whatever its result, so the record is
        // rewritten from the in-memory profile.
        StartCoroutine(SaveToCloud());
    }

    private string ReadProfile ( string fileName )
    {
        string text;
        // The Data folder under persistentDataPath is checked first. Otherwise the name without
        // its extension is loaded from Resources, so "playerprofile.xml" becomes
        // "Template/playerprofile".
        if (File.Exists(Path.Combine(this.dataPath, fileName))) {
            StreamReader sr = new StreamReader(Path.Combine(this.dataPath, fileName));
            text = sr.ReadToEnd();
            sr.Close();
        } else {
            string noExtensionFileName = fileName.Substring(0, fileName.LastIndexOf("."));
            TextAsset mapData = Resources.Load("Template/" + noExtensionFileName) as TextAsset;
            text = mapData.text;
        }
        return text;
    }

    private string ReadConfig ( string fileName )
    {
        // The extension is cut at the last dot, so "appconfig.xml" loads "Config/appconfig".
        string noExtensionFileName = fileName.Substring(0, fileName.LastIndexOf("."));
        TextAsset mapData = Resources.Load("Config/" + noExtensionFileName) as TextAsset;
        return mapData.text;
    }
}
