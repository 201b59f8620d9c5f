// The start's command loop: it does Unity's part (loads scene 0, runs frames) and takes the host's
// typed commands, printing what a player would see.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Index 0 is left blank so that a podium's standIndex (1 to 4, set as lane + 1 in Scenes) and
    /// a projector's projectorIndex can index this array directly. For example, standIndex 1 prints
    /// "business".
    /// </summary>
    static readonly string[] categories = { "", "business", "education", "home entertainment", "large venues", "bonus" };

    /// <summary>
    /// Settings come first: the sign-in id and the data folder are set, and the folder is created,
    /// before scene 0 is built. Both scene builders are registered before LoadLevel(0) asks for
    /// scene 0. One frame then runs so the login scene is live when the first command arrives.
    /// </summary>
    public static void Start(string fbid, string dataPath)
    {
        Prime31.FacebookAndroid.userId = fbid;
        Application.persistentDataPath = dataPath;
        Directory.CreateDirectory(dataPath);
        Scenes.Register();
        Engine.LoadLevel(0);
        Engine.Frame();
    }

    /// <summary>
    /// Words are split on single spaces with empty entries dropped, so "  click  LoginButton" still
    /// works. A command missing its argument, such as a bare "wait", throws
    /// IndexOutOfRangeException, which is not caught here.
    /// </summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "": break;
            // Click and touch each run one frame afterwards so the player sees the outcome. Wait
            // advances the engine by the given number of seconds instead.
            case "click": Click(words[1]); Engine.Frame(); break;
            case "touch": Engine.Touch(Number(words[1]), Number(words[2])); Engine.Frame(); break;
            case "wait": Engine.Run(Number(words[1])); break;
            // Offline and online only switch the reachability flag that scripts read; no frame
            // runs until the next click, touch or wait.
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
            case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "show": Show(); break;
            default: Engine.output("Commands: click NAME, touch X Y, wait SECONDS, offline, online, show"); break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every machine; text that is not a number
    /// throws FormatException.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    static void Click(string name)
    {
        // Many objects share a name, such as each rank slot's "Name" label, so the first object
        // with that name that actually carries a UIButtonMessage is chosen.
        UIButtonMessage button = Engine.Objects.Where(o => o.name == name).Select(o => o.GetComponent<UIButtonMessage>()).FirstOrDefault(b => b != null);
        if (button == null) Engine.output("No button " + name + " to click");
        else button.OnClick();
    }

    /// <summary>Prints each active panel with its buttons, labels, sprites and pictures, then the round's world.</summary>
    public static void Show()
    {
        foreach (GameObject panel in Engine.Objects.Where(o => o.GetComponent<UIPanel>() != null).ToList())
        {
            Engine.output("[" + panel.name + "]");
            Describe(panel, "");
        }
        foreach (GameObject floor in Engine.Objects.Where(o => o.GetComponent<StandingFloor>() != null))
            Engine.output("Podium " + floor.name + " (" + categories[floor.GetComponent<StandingFloor>().standIndex] + ")"
                + (floor.GetComponent<StandingFloor>().winkTowerObj.active ? " winking" : ""));
        // The screen x is half the screen width plus world x times 100. For example, with an
        // 800-pixel width, the lane at x = -3 gives 400 - 300 = 100.
        foreach (GameObject projector in GameObject.FindGameObjectsWithTag("Projector"))
            Engine.output("Projector " + categories[projector.GetComponent<ProjectorFalling>().projectorIndex] + " at "
                + projector.transform.position + ", screen x " + (Screen.width / 2 + projector.transform.position.x * Scenes.pixelsPerUnit));
    }

    /// <summary>
    /// This walks the tree depth-first and joins names with "/", for example "Rank1/TopPicture
    /// (rank-1)". Inactive children and nested panels are skipped, since Show prints panels on
    /// their own. A plain child prints nothing, but its children are still visited.
    /// </summary>
    static void Describe(GameObject parent, string path)
    {
        foreach (GameObject o in Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject).Where(o => o.active && o.GetComponent<UIPanel>() == null))
        {
            string name = path + o.name;
            UILabel label = o.GetComponent<UILabel>();
            UISprite sprite = o.GetComponent<UISprite>();
            UITexture texture = o.GetComponent<UITexture>();
            string text = o.GetComponent<UIButtonMessage>() != null ? "button " + name : label != null && label.enabled ? name + ": " + label.text : name;
            if (sprite != null) text += " (" + sprite.spriteName + ")";
            // A texture whose name is null is reported as "loaded".
            if (texture != null && texture.material != null) text += " picture " + (texture.material.mainTexture.name ?? "loaded");
            if (text != name) Engine.output("  " + text);
            Describe(o, name + "/");
        }
    }
}
