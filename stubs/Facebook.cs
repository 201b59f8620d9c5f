// Stand-in for Prime31's Facebook plugin, a sign-in service (not the plugin): the person signed in
// is the one of social.json whose id the host names, with the friends listed there. Every answer
// comes on a later frame; dialogs and wall posts print what they show, and a dialog answers with a URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
    public class P31Error
    {
        public string message;
        public P31Error(string message) { this.message = message; }
        public override string ToString() { return message; }
    }

    public enum HTTPVerb { GET, POST }

    public enum FacebookSessionDefaultAudience { OnlyMe, Friends, Everyone }

    public static class FacebookManager
    {
        public static event Action sessionOpenedEvent;
        public static event Action<P31Error> loginFailedEvent;
        public static event Action reauthorizationSucceededEvent;
        public static event Action<P31Error> reauthorizationFailedEvent;
        public static event Action<string> dialogCompletedWithUrlEvent;

        internal static void DialogCompleted(string url) { dialogCompletedWithUrlEvent?.Invoke(url); }

        internal static void Answer(bool ok, bool login, string refusal)
        {
            if (ok && login) sessionOpenedEvent?.Invoke();
            else if (ok) reauthorizationSucceededEvent?.Invoke();
            else if (login) loginFailedEvent?.Invoke(new P31Error(refusal));
            else reauthorizationFailedEvent?.Invoke(new P31Error(refusal));
        }
    }

    public static class FacebookAndroid
    {
        /// <summary>Set by the host: who signs in, and whether login or publishing is refused.</summary>
        public static string userId;
        public static bool refuseLogin, refusePublish;
        internal static bool sessionValid;
        static int requests;

        /// <summary>
        /// Here init only logs and ignores printDebug, whereas Prime31's plugin initializes the
        /// Facebook SDK on the device.
        /// </summary>
        public static void init(bool printDebug) { Debug.Log("Facebook init"); }

        public static bool isSessionValid() { return sessionValid; }

        public static void loginWithReadPermissions(string[] permissions)
        {
            bool ok = !refuseLogin && People.Find(userId) != null;
            Engine.Later(() =>
            {
                sessionValid = ok;
                FacebookManager.Answer(ok, true, "The user denied the login");
            });
        }

        public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
        {
            bool ok = sessionValid && !refusePublish;
            Engine.Later(() => FacebookManager.Answer(ok, false, "The user denied " + string.Join(",", permissions)));
        }

        public static void showDialog(string dialogType, Dictionary<string, string> parameters)
        {
            Debug.Log("Facebook " + dialogType + " dialog: " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
            string result = dialogType == "apprequests" ? "request=" + (++requests) + "&to=" + Uri.EscapeDataString(parameters["to"]) : "post_id=" + userId + "_post";
            Engine.Later(() => FacebookManager.DialogCompleted("fbconnect://success?" + result));
        }
    }

    public class Facebook
    {
        public static Facebook instance = new Facebook();

        /// <summary>
        /// Only the path "me" is answered here, with id and name alone, and httpMethod and
        /// parameters are ignored. The plugin instead sends any graph path, with its verb and
        /// parameters, to Facebook's Graph API.
        /// </summary>
        public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            JsonElement me = People.Find(FacebookAndroid.userId).Value;
            Dictionary<string, object> result = new Dictionary<string, object> { { "id", me.GetProperty("id").GetString() }, { "name", People.Name(me) } };
            Reply(completionHandler, graphPath == "me" ? result : null, "Unsupported graph path " + graphPath);
        }

        public void getFriends(Action<string, object> completionHandler)
        {
            JsonElement me = People.Find(FacebookAndroid.userId).Value;
            var friends = me.GetProperty("friends").EnumerateArray().Select(f => People.Find(f.GetString()).Value)
                .Select(f => new { id = f.GetProperty("id").GetString(), name = People.Name(f) });
            Reply(completionHandler, JsonSerializer.Serialize(new { data = friends }), null);
        }

        public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
        {
            Debug.Log("Facebook wall post: " + message + " | " + linkName + " " + link + " | " + caption + " | " + linkToImage);
            Reply(completionHandler, new Dictionary<string, object> { { "id", FacebookAndroid.userId + "_post" } }, null);
        }

        static void Reply(Action<string, object> handler, object result, string error)
        {
            bool ok = FacebookAndroid.sessionValid && result != null;
            Engine.Later(() => handler(ok ? null : error ?? "Not logged in", ok ? result : null));
        }
    }

    public static class Utils
    {
        public static void logObject(object obj) { Debug.Log(JsonSerializer.Serialize(obj)); }
    }

    /// <summary>The people of social.json beside the build output.</summary>
    internal static class People
    {
        static JsonElement[] all;

        internal static JsonElement? Find(string id)
        {
            if (all == null)
                all = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "social.json")))
                    .RootElement.GetProperty("people").EnumerateArray().ToArray();
            return all.Where(p => p.GetProperty("id").GetString() == id).Cast<JsonElement?>().FirstOrDefault();
        }

        internal static string Name(JsonElement p) { return p.GetProperty("first_name").GetString() + " " + p.GetProperty("last_name").GetString(); }
    }
}
