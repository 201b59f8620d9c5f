/*
 * Gives each test a fresh game world. The constructor puts every static field of the scripts'
 * assembly back to the value recorded when World was first used, replacing collections with new
 * empty ones. It then sends engine output into a log, starts the server and starts the host. The
 * helpers drive the game through host commands and return only what those commands printed, or
 * post forms straight to the server. Dispose stops the server and deletes this test's data folder.
 * Tests run one at a time because they share these statics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One fresh world a test: the scripts' and stand-ins' statics reset, the server stand-in started
/// on the address of Resources/Config/appconfig, and the start's scene 0 loaded.
/// </summary>
public abstract class World : IDisposable
{
    protected const string Alice = "1000000001", Bob = "1000000002", Carol = "1000000003";
    static readonly HttpClient client = new HttpClient();
    protected readonly GameServer server = new GameServer("http://127.0.0.1:18080/");
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "projector-test-" + Guid.NewGuid());
    readonly StringBuilder log = new StringBuilder();
    /// <summary>
    /// Recorded once, this holds every static field that is neither const nor readonly, skipping
    /// generic type definitions and types whose names contain '&lt;'.
    /// </summary>
    static readonly List<(FieldInfo, object)> initial = new[] { typeof(DataManager), typeof(Engine) }.SelectMany(t => t.Assembly.GetTypes())
        .Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains('<'))
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();

    protected World(string fbid = Alice)
    {
        // A non-array collection gets a new empty instance of its own type, so a list filled by an
        // earlier test starts empty again. Arrays and every other value get back the recorded
        // reference.
        foreach ((FieldInfo field, object value) in initial)
            field.SetValue(null, value is ICollection && !(value is Array) ? Activator.CreateInstance(value.GetType()) : value);
        Engine.output = line => log.AppendLine(line);
        server.Start();
        Host.Start(fbid, dataPath);
    }

    public void Dispose()
    {
        server.Dispose();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    protected string Log { get { return log.ToString(); } }

    /// <summary>Runs the host's commands and gives what they printed.</summary>
    protected string Do(params string[] commands)
    {
        // Marks where this batch's output begins. For example, a log of 120 characters that grows
        // to 150 returns only those last 30 characters.
        int start = log.Length;
        foreach (string command in commands) Host.Execute(command);
        return log.ToString(start, log.Length - start);
    }

    protected string Show() { return Do("show"); }

    protected static string Post(string path, params string[] fields)
    {
        // Fields alternate name and value. With an odd count, the last name is dropped.
        var form = new FormUrlEncodedContent(Enumerable.Range(0, fields.Length / 2).Select(i => new KeyValuePair<string, string>(fields[2 * i], fields[2 * i + 1])));
        return client.PostAsync("http://127.0.0.1:18080" + path, form).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>Saves Alice's cloud profile with this energy, last saved the given seconds before the server's time.</summary>
    protected static void SavedEnergy(int enegy, long secondsAgo)
    {
        // Reads the timestamp reply's third colon-separated part, without its trailing brace, as
        // the server's current time.
        long now = long.Parse(Post("/util/timestamp").Split(':')[2].TrimEnd('}'));
        // With a time of 5000 and secondsAgo 600, the saved lastTime is 4400.
        Post("/storage/save", "fbid", Alice, "data", "<PlayerProfile><enegy>" + enegy + "</enegy><lastTime>" + (now - secondsAgo) + "</lastTime></PlayerProfile>");
    }

    protected static void Players(params string[] ids)
    {
        foreach (string id in ids) Post("/user/add", "fbid", id);
    }

    /// <summary>Logs in from the login scene and waits for scene 1's title page.</summary>
    protected void LogIn()
    {
        Do("click LoginButton", "wait 2");
        Assert.NotNull(GameObject.Find("PanelController"));
    }

    protected void ToMenu()
    {
        LogIn();
        Do("click TitleButton", "wait 1");
    }

    /// <summary>Play, then skip the before-start pages.</summary>
    protected void StartRound()
    {
        Do("click PlayButton", "wait 1", "click SkipButton00", "wait 1");
        Assert.False(Game.gameStatus.TimeUp);
    }

    protected string TouchLane(int lane)
    {
        // Lanes count from 1. The touch lands at y 40, with x set to the screen's centre plus the
        // lane's offset in pixels.
        return Do("touch " + (Screen.width / 2 + Scenes.laneX[lane - 1] * Scenes.pixelsPerUnit) + " 40");
    }

    /// <summary>The category (1 to 5) of the projector that a touch steers.</summary>
    protected int FirstProjector() { return Game.projectorList[0].projectorObject.GetComponent<ProjectorFalling>().projectorIndex; }

    protected PanelController Panels { get { return GameObject.Find("PanelController").GetComponent<PanelController>(); } }
    protected LoadData LoadData { get { return GameObject.Find("LoadData").GetComponent<LoadData>(); } }
    /// <summary>
    /// Takes the first object carrying a GameManager, and throws if there is none.
    /// </summary>
    protected GameManager Game { get { return Engine.Objects.Select(o => o.GetComponent<GameManager>()).First(g => g != null); } }
}
