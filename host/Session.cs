// The host's part of Unity: starts the game from the LoadingScene, runs the frame loop and plays the
// event system, turning typed commands into the taps, holds, drags and keys a player makes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Only one game runs at a time: Start resets the shared engine and plugin state rather than
/// keeping per-session copies.
/// </summary>
public class Session
{
    readonly string prefsFile;
    readonly TextWriter output;

    /// <summary>
    /// Set by End. Once it is true, Run ignores every further line.
    /// </summary>
    public bool Ended { get; private set; }
    public int Errors { get { return EngineLoop.errors; } }

    // prefsFile: where PlayerPrefs are loaded from and saved to; null keeps them in memory.
    public Session(string prefsFile, TextWriter output)
    {
        this.prefsFile = prefsFile;
        this.output = output;
    }

    /// <summary>
    /// Clears the game's static delegate and engine-object fields so that a second Start in the
    /// same process begins without objects or handlers left by the first. Constants are skipped
    /// because they cannot be set. It then runs up to 300 frames, which is ten game seconds at 1/30
    /// s each, until GameScene is loaded, and carries on even if it never loads.
    /// </summary>
    public void Start(Action eachFrame = null)
    {
        EngineLoop.Reset();
        PluginInterface.Reset();
        foreach (FieldInfo f in typeof(MenuManager).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (!f.IsLiteral && (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType))) f.SetValue(null, null);
        if (prefsFile != null) PlayerPrefs.Load(prefsFile);
        EngineLoop.sceneBuilder = SceneLoader.Build;
        EngineLoop.LoadScene("LoadingScene");
        for (int i = 0; i < 300 && EngineLoop.sceneName != "GameScene"; i++)
        {
            EngineLoop.Frame();
            eachFrame?.Invoke();
        }
        EngineLoop.Frame();
        // Sends the game a resume signal once, after the first scene has settled.
        EngineLoop.SendToAll("OnApplicationPause", false);
    }

    public void Run(string line)
    {
        // Words are split on spaces, so an object name cannot contain one.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || Ended) return;
        try
        {
            Command(w);
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            output.WriteLine("usage: tap|hold|set NAME[#n] ..., drag DX DY, back, answer yes|no|ok, wait SECONDS, pause, resume, show, quit");
        }
        // A quit raised by the game itself, through Application.Quit, ends the session after the
        // command that caused it.
        if (EngineLoop.quit && !Ended) End();
    }

    void Command(string[] w)
    {
        // Commands that act on the game break out of the switch and run one frame afterwards.
        // wait, pause, resume, show, quit and unknown words return without that frame, as do tap,
        // hold and set when their target is not found.
        switch (w[0])
        {
            case "tap":
                Tap(w[1]);
                break;
            case "hold":
                // A hold sends only PointerDown and then PointerUp, with frames in between, and
                // never a click.
                GameObject held = Find(w[1], Tappable);
                if (held == null) return;
                Send(held, EventTriggerType.PointerDown);
                Wait(Number(w[2]));
                Send(held, EventTriggerType.PointerUp);
                break;
            case "set":
                GameObject control = Find(w[1], go => go.GetComponent<Slider>() != null || go.GetComponent<TMP_Dropdown>() != null);
                if (control == null) return;
                // Dropdowns take the number truncated, so "set NAME 1.9" selects option 1.
                if (control.GetComponent<Slider>() is Slider slider) slider.value = Number(w[2]);
                else control.GetComponent<TMP_Dropdown>().value = (int)Number(w[2]);
                break;
            case "drag":
                Drag(Number(w[1]), Number(w[2]));
                break;
            case "back":
                EngineLoop.escape = true;
                break;
            case "answer":
                if (!AVMsgBox.IsShowingDialog()) output.WriteLine("no dialog to answer");
                else AVMsgBox.Answer((AVMsgBoxResponse)Enum.Parse(typeof(AVMsgBoxResponse), w[1], true));
                break;
            case "wait":
                Wait(Number(w[1]));
                return;
            case "pause":
            case "resume":
                EngineLoop.SendToAll("OnApplicationPause", w[0] == "pause");
                return;
            case "show":
                Show();
                return;
            case "quit":
                End();
                return;
            default:
                output.WriteLine("unknown command " + w[0]);
                return;
        }
        EngineLoop.Frame();
    }

    /// <summary>
    /// Parsed in the invariant culture, so "0.5" reads the same on any locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public void Wait(float seconds)
    {
        // Waiting runs 30 frames per second, rounded: 0.5 runs 15 frames and 0.01 runs none. The
        // wait stops early if the game quits.
        for (int i = 0; i < Math.Round(seconds * 30) && !EngineLoop.quit; i++) EngineLoop.Frame();
    }

    void End()
    {
        // The game is told it is quitting before the prefs are written, so anything it saves on
        // quit reaches the file.
        EngineLoop.SendToAll("OnApplicationQuit");
        if (prefsFile != null) PlayerPrefs.Save(prefsFile);
        Ended = true;
    }

    static bool Tappable(GameObject go) { return go.GetComponent<Button>() != null || go.GetComponent<EventTrigger>() != null; }

    /// <summary>
    /// A Button that is disabled or not interactable is refused. An object that has only an
    /// EventTrigger is always tapped. The pointer sequence is down, up, click, and then the
    /// Button's onClick fires.
    /// </summary>
    void Tap(string name)
    {
        GameObject go = Find(name, Tappable);
        if (go == null) return;
        Button button = go.GetComponent<Button>();
        if (button != null && (!button.enabled || !button.interactable))
        {
            output.WriteLine(name + " can't be tapped now");
            return;
        }
        Send(go, EventTriggerType.PointerDown);
        Send(go, EventTriggerType.PointerUp);
        Send(go, EventTriggerType.PointerClick);
        button?.onClick.Fire(null);
    }

    static void Send(GameObject go, EventTriggerType type, PointerEventData data = null)
    {
        // The triggers and entries are copied with ToList first, so a handler that changes them
        // does not break the loop. Each entry gets a new event unless data is given.
        foreach (EventTrigger trigger in go.components.OfType<EventTrigger>().ToList())
            foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == type).ToList())
                entry.callback.Fire(data ?? new PointerEventData());
    }

    // Ten drag steps across the map, then the end of the drag.
    void Drag(float dx, float dy)
    {
        // The drag target is the first active scene object that has a Drag trigger.
        GameObject map = EngineLoop.SceneObjects().FirstOrDefault(go => go.activeInHierarchy
            && go.components.OfType<EventTrigger>().Any(t => t.triggers.Any(e => e.eventID == EventTriggerType.Drag)));
        if (map == null)
        {
            output.WriteLine("nothing to drag");
            return;
        }
        // Sends eleven Drag events with positions from zero up to (dx, dy). For example, "drag 100
        // 0" sends positions x = 0, 10, …, 100, each with a delta of (10, 0), followed by an
        // EndDrag. No PointerDown or BeginDrag is sent.
        var step = new Vector2(dx / 10, dy / 10);
        for (int i = 0; i <= 10; i++)
            Send(map, EventTriggerType.Drag, new PointerEventData { position = step * i, delta = step });
        Send(map, EventTriggerType.EndDrag);
    }

    // The n-th active object whose path ends in NAME and that the predicate takes.
    GameObject Find(string spec, Func<GameObject, bool> take)
    {
        string[] parts = spec.Split('#');
        // "Play#1" picks the second active match; with no "#", n is 0.
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        // Matches whole path segments. "Button" matches ".../Button" but not ".../PlayButton", and
        // "Menu/Play" matches a Play object directly under a Menu.
        List<GameObject> all = EngineLoop.SceneObjects().Where(go => take(go) && ("/" + PathOf(go)).EndsWith("/" + parts[0])).ToList();
        List<GameObject> active = all.Where(go => go.activeInHierarchy).ToList();
        if (n < active.Count) return active[n];
        // If the name matches only inactive objects, it reports that they are not active rather
        // than that nothing exists.
        output.WriteLine(all.Count > active.Count ? spec + " is not active" : "no " + spec + " here");
        return null;
    }

    static string PathOf(GameObject go) { return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name; }

    public void Show()
    {
        output.WriteLine("screen " + (MenuManager.Instance != null ? MenuManager.Instance.GetCurrentScreenName() : "-"));
        List<GameObject> scene = EngineLoop.SceneObjects().Where(go => go.activeInHierarchy).ToList();
        // A panel is an active object whose name ends in "Panel" or "Screen" and that carries a
        // non-Menu MonoBehaviour of exactly the same name.
        string[] panels = scene.Where(go => go.components.Any(c => c is MonoBehaviour && !(c is Menu) && c.GetType().Name == go.name
            && (go.name.EndsWith("Panel") || go.name.EndsWith("Screen")))).Select(go => go.name).ToArray();
        if (panels.Length > 0) output.WriteLine("panels " + string.Join(", ", panels));
        if (AVMsgBox.IsShowingDialog()) output.WriteLine("dialog " + AVMsgBox.title + ": " + AVMsgBox.text.Replace(Environment.NewLine, " ") + " [" + AVMsgBox.type + "]");
        output.WriteLine("coins " + SaveData.Money + ", gems " + SaveData.Gems + ", level " + SaveData.PlayerLevel);
        // Counts earlier active tappables with the same name. The printed "#n" is therefore the
        // index Find uses when given the bare name.
        var seen = new Dictionary<string, int>();
        foreach (GameObject go in scene)
        {
            foreach (TMP_Text text in go.components.OfType<TMP_Text>())
                if (text.enabled && text.text.Length > 0) output.WriteLine("  " + PathOf(go) + ": " + text.text.Replace(Environment.NewLine, " | ").Replace("\n", " | "));
            if (go.GetComponent<Slider>() is Slider slider) output.WriteLine("  [slider] " + PathOf(go) + " = " + slider.value);
            if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown) output.WriteLine("  [dropdown] " + PathOf(go) + " = " + dropdown.value);
            if (!Tappable(go)) continue;
            seen.TryGetValue(go.name, out int n);
            seen[go.name] = n + 1;
            Button b = go.GetComponent<Button>();
            output.WriteLine("  [button] " + PathOf(go) + (n > 0 ? "#" + n : "") + (b != null && (!b.enabled || !b.interactable) ? " (off)" : ""));
        }
    }
}
