// The start: a console host doing the engine's part. It builds the scenes, starts with scene 0 and loads
// the menu beside it, runs frames at the fixed step, and takes one command a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Host keeps a cursor into Analytics.events, so each command's answer carries only the events
/// logged since the previous answer.
/// </summary>
public class Host
{
    public readonly Scenes scenes;
    /// <summary>
    /// Index of the first analytics event not yet printed; it starts at 0, so the first answer also
    /// lists the events logged while the constructor ran.
    /// </summary>
    int eventsShown;

    /// <summary>
    /// The builders are registered under build indices 0, 1 and 2 before the first load, and each
    /// load gets one frame before the next step. The wait for the load flag stops after 250 frames
    /// at most, so the constructor returns even if the flag never turns on.
    /// </summary>
    public Host(int seed)
    {
        Engine.Reset(seed);
        scenes = new Scenes();
        SceneManager.Register(0, scenes.boot);
        SceneManager.Register(1, scenes.menu);
        SceneManager.Register(2, scenes.game);
        SceneManager.LoadScene(0);
        Engine.Frame();
        SceneManager.LoadScene(1, LoadSceneMode.Additive);
        Engine.Frame();
        // The menu, loaded additively beside scene 0, becomes the active scene, so show() reports
        // build index 1 from the start.
        SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(1));
        // The menu shows once the start burst reports the load done.
        for (int i = 0; i < 250 && !DataHandler.instance.sceneLoadDone; i++) Engine.Frame();
    }

    /// <summary>
    /// The seed comes from Environment.TickCount, so random choices differ from run to run. Input
    /// ends at end of stream or at "quit", and both then reach Engine.Quit.
    /// </summary>
    public static void Main()
    {
        Host host = new Host(Environment.TickCount);
        Console.WriteLine("menu ready; commands: wait S, swipe left|right|up|down, tap, play, menu, call TYPE.METHOD [ARG], show, background, quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(host.run(line));
            // The system ends a game in the background with no OnApplicationQuit.
            if (line.Trim() == "background") return;
        }
        Engine.Quit();
    }

    public static void frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>
    /// Seconds become a whole number of frames by rounding the quotient. With a step of 0.02, "wait
    /// 1" runs 50 frames and "wait 0.01" runs none.
    /// </summary>
    public static void wait(float seconds) => frames((int)Math.Round(seconds / Engine.step));

    // Runs one command and gives what it prints.
    public string run(string line)
    {
        // Splitting into at most three words keeps everything after the method name as the third
        // word, so a call argument may contain spaces.
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string answer = "";
        // A blank line returns at once without printing events; they still show with the next
        // command.
        if (words.Length == 0) return answer;
        switch (words[0])
        {
            // The number is parsed with the invariant culture, so "0.5" reads the same on any
            // locale.
            case "wait": wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "swipe": answer = swipe(words.Length > 1 ? words[1] : ""); break;
            // The same flag pairs as the first and last frames of swipe, but with no touch, one
            // frame each.
            case "tap":
                Input.set(null, true, false);
                Engine.Frame();
                Input.set(null, false, true);
                Engine.Frame();
                break;
            case "play": answer = play(); break;
            // A plain load of scene 1, not additive, followed by two frames.
            case "menu":
                SceneManager.LoadScene(1);
                frames(2);
                break;
            // A missing method part passes "", which fails the type lookup. A missing argument
            // passes null, which selects a method callable with defaults only.
            case "call": answer = call(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : null); break;
            case "show": answer = show(); break;
            case "background": Engine.Background(); break;
            default: answer = "unknown command: " + words[0] + "\n"; break;
        }
        // Events are appended after every command, so analytics fired by the command appear in its
        // own answer.
        return answer + events();
    }

    /// <summary>
    /// The touch starts at the screen centre and moves 80 pixels a frame over four Moved frames and
    /// one Ended frame. For "left" it ends 400 pixels left of centre, well past PlayerMovement's
    /// 10-pixel minimum and along one axis only. The three trailing frames let the finished swipe
    /// be handled before the answer returns.
    /// </summary>
    static string swipe(string direction)
    {
        Vector2 step;
        switch (direction)
        {
            case "left": step = new Vector2(-80, 0); break;
            case "right": step = new Vector2(80, 0); break;
            case "up": step = new Vector2(0, 80); break;
            case "down": step = new Vector2(0, -80); break;
            default: return "swipe left|right|up|down\n";
        }
        Vector2 at = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.set(new Touch { position = at, phase = TouchPhase.Began }, true, false);
        Engine.Frame();
        for (int i = 0; i < 4; i++)
        {
            at += step;
            Input.set(new Touch { position = at, deltaPosition = step, phase = TouchPhase.Moved }, false, false);
            Engine.Frame();
        }
        at += step;
        Input.set(new Touch { position = at, deltaPosition = step, phase = TouchPhase.Ended }, false, true);
        frames(3);
        return "";
    }

    /// <summary>
    /// Play is refused under the same conditions a maintainer would see on screen. Scene 2 loads
    /// only when the current mode card is visible and, for the level mode, a valid level is chosen.
    /// </summary>
    static string play()
    {
        MenuManager menu = live<MenuManager>();
        if (menu == null) return "play: no menu here\n";
        // modes is indexed by gameMode. Scenes.menu builds the cards as Classic, Tile and Levels,
        // matching Entries 0, 1 and 2.
        if (!menu.modes[menu.gameMode].activeInHierarchy) return "play: no mode card in view\n";
        if (menu.gameMode == (int)Entries.TILE && menu.tileLock.activeInHierarchy) return "play: refused, the lock covers the tile card\n";
        int level = DataHandler.instance.currentLevel;
        // With two level prefabs, levels 0 and 1 pass. Level 2, or a currentLevel of -1, is
        // refused.
        if (menu.gameMode == (int)Entries.EG && (level < 0 || level >= DataHandler.instance.levelPrefabs.Count))
            return "play: choose a level first (call MenuManager.setLevel N)\n";
        SceneManager.LoadScene(2);
        frames(2);
        return "";
    }

    /// <summary>
    /// Only the first object found is returned, or null if there is none.
    /// </summary>
    static T live<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType(typeof(T)).FirstOrDefault() as T;

    // What a button or toggle does: that method of the live component of that type.
    static string call(string target, string argument)
    {
        int dot = target.LastIndexOf('.');
        Type type = dot < 0 ? null : typeof(DataHandler).Assembly.GetType(target.Substring(0, dot));
        if (type == null) return "call: no such type in " + target + "\n";
        UnityEngine.Object component = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault();
        if (component == null) return "call: no live " + type.Name + "\n";
        foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == target.Substring(dot + 1)))
        {
            ParameterInfo[] p = m.GetParameters();
            object[] args;
            // All() on an empty parameter list is true, so a method without parameters is invoked
            // with an empty array. With no argument, a method is taken only if every parameter has
            // a default.
            if (argument == null && p.All(x => x.IsOptional)) args = p.Select(x => x.DefaultValue).ToArray();
            else if (argument != null && p.Length == 1 && convert(argument, p[0].ParameterType, out object value)) args = new[] { value };
            else continue;
            // An exception thrown by the method is logged rather than ended early, and the command
            // still runs its frame and answers "".
            try { m.Invoke(component, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            // One frame after the invoke lets the effects of the call show before the next
            // command.
            Engine.Frame();
            return "";
        }
        // Reached when no overload fits, including when the only candidates need an argument that
        // fails conversion.
        return "call: no " + target + " taking " + (argument ?? "nothing") + "\n";
    }

    /// <summary>
    /// Enums parse case-insensitively, so "tile" matches TILE. Other types go through
    /// Convert.ChangeType with the invariant culture. Any failure returns false so that call()
    /// moves on to the next overload.
    /// </summary>
    static bool convert(string text, Type type, out object value)
    {
        value = null;
        try
        {
            if (type.IsEnum) value = Enum.Parse(type, text, true);
            else if (type == typeof(string)) value = text;
            else value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            return true;
        }
        catch (Exception) { return false; }
    }

    string events()
    {
        StringBuilder s = new StringBuilder();
        // Each event prints as "analytics NAME key=value ..." and advances eventsShown, so no
        // event prints twice.
        for (; eventsShown < Analytics.events.Count; eventsShown++)
        {
            var e = Analytics.events[eventsShown];
            s.Append("analytics ").Append(e.Key).Append(string.Concat(e.Value.Select(kv => " " + kv.Key + "=" + kv.Value))).Append('\n');
        }
        return s.ToString();
    }

    /// <summary>
    /// Builds the hierarchy path by recursion up to the root, for example "Canvas/Main/Title".
    /// </summary>
    static string path(Transform t) => t.parent == null ? t.gameObject.name : path(t.parent) + "/" + t.gameObject.name;

    /// <summary>
    /// Drops z, so only the on-screen x and y are printed.
    /// </summary>
    static string at(GameObject go) => ((Vector2)go.transform.position).ToString();

    // The screen as text.
    public string show()
    {
        StringBuilder s = new StringBuilder();
        s.Append("scene ").Append(SceneManager.GetActiveScene().buildIndex).Append('\n');
        foreach (Text t in UnityEngine.Object.FindObjectsOfType(typeof(Text)))
            if (t.color.a > 0) s.Append("text ").Append(path(t.transform)).Append(": ").Append(t.text.Replace("\n", " | "))
             .Append(t.color.r < 1 || t.color.g < 1 || t.color.b < 1 ? string.Format(CultureInfo.InvariantCulture, " (colour {0:F1} {1:F1} {2:F1})", t.color.r, t.color.g, t.color.b) : "").Append('\n');
        foreach (Toggle t in UnityEngine.Object.FindObjectsOfType(typeof(Toggle)))
            s.Append("toggle ").Append(path(t.transform)).Append(t.isOn ? " on" : " off").Append('\n');
        foreach (Button b in UnityEngine.Object.FindObjectsOfType(typeof(Button)))
            if (!b.interactable) s.Append("button ").Append(path(b.transform)).Append(" off\n");
        foreach (Image i in UnityEngine.Object.FindObjectsOfType(typeof(Image)))
            s.Append("panel ").Append(path(i.transform)).Append(i.color.a < 1 ? " (alpha " + i.color.a.ToString("F2", CultureInfo.InvariantCulture) + ")" : "").Append('\n');
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            PlayerMovement m = player.GetComponent<PlayerMovement>();
            // The look is the first child of the player's last child. With the Player built in
            // Scenes.game, that is Renderer, giving "Placeholder".
            Transform look = player.transform.childCount > 0 ? player.transform.GetChild(player.transform.childCount - 1) : null;
            s.Append("player ").Append(at(player)).Append(look != null && look.childCount > 0 ? " look " + look.GetChild(0).gameObject.name : "")
             .Append(m.dead ? " dead" : "").Append('\n');
        }
        foreach (PlayerClone clone in UnityEngine.Object.FindObjectsOfType(typeof(PlayerClone)))
            s.Append("clone ").Append(at(clone.gameObject)).Append('\n');
        foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            // An enemy is marked "warning" when it has a child named EnemyWarning. It is marked
            // "unsafe spot" only while its unsafeSpot is active in the hierarchy.
            Transform warning = e.transform.Find("EnemyWarning"), spot = e.GetComponent<EnemyMovement>()?.unsafeSpot?.transform;
            s.Append("enemy ").Append(e.name).Append(' ').Append(at(e)).Append(" heading ").Append(e.GetComponent<EnemyMovement>().move)
             .Append(warning != null ? " warning" : "").Append(spot != null && spot.gameObject.activeInHierarchy ? " unsafe spot" : "").Append('\n');
        }
        foreach (GameObject c in GameObject.FindGameObjectsWithTag("Collectible")) s.Append("collectible ").Append(at(c)).Append('\n');
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("Goal")) s.Append("goal ").Append(at(g)).Append('\n');
        Animator shaker = Camera.main?.GetComponent<Animator>();
        // The camera line appears only when the camera's Animator has recorded triggers.
        if (shaker != null && shaker.triggers.Count > 0) s.Append("camera ").Append(string.Join(", ", shaker.triggers)).Append('\n');
        if (MusicPlayer.player != null && MusicPlayer.player.GetComponent<AudioSource>().isPlaying) s.Append("music playing\n");
        // Both volumes come from the mixer that Scenes hands to DataHandler in boot().
        scenes.mixer.GetFloat("MusicVolume", out float music);
        scenes.mixer.GetFloat("SoundeffectVolume", out float sounds);
        DataHandler d = DataHandler.instance;
        s.Append("mixer music ").Append(music).Append(" dB, sounds ").Append(sounds).Append(" dB\n");
        s.Append("data currency ").Append(d.currency).Append(", crystals ").Append(d.collected).Append(", mode ").Append(d.intModeToStr(d.currentGameMode))
         .Append(", level ").Append(d.currentLevel).Append(", stars [").Append(string.Join(", ", d.levels)).Append("], tile ")
         .Append(d.tileModeUnlocked ? "unlocked" : "locked").Append(", secret ").Append(d.secretUnlocked ? "unlocked" : "locked")
         .Append(", load ").Append(d.sceneLoadDone ? "done" : "running").Append(d.started ? ", started" : "").Append(d.paused ? ", paused" : "").Append('\n');
        s.Append("banner ").Append(Advertisement.Banner.shown ? "shown" : "hidden").Append('\n');
        return s.ToString();
    }
}
