// The player's input and the screen dump: one command a line (scene, tap, open, close, touch, drag, wait, pause, resume,
// tutorial, skill, hero, screen, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Commands
{
    public const float Frame = 1f / 60f;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>Loads "loadingFirst", then "menu", as the game starts.</summary>
    public void Boot(TextWriter output)
    {
        Run("scene loadingFirst", output);
        Run("scene menu", output);
    }

    /// <summary>Runs one command line; false after quit.</summary>
    public bool Run(string line, TextWriter output)
    {
        // A null line counts as empty. The null separator splits on any whitespace, and
        // RemoveEmptyEntries drops runs of spaces, so a[0] is always the command word.
        string[] a = (line ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with "#" are skipped and still return true, so a script
        // can hold comments.
        if (a.Length == 0 || a[0].StartsWith("#"))
        {
            return true;
        }
        try
        {
            switch (a[0])
            {
                case "scene":
                    SceneManager.LoadScene(a[1]);
                    // One frame is stepped after the load request, so the next command runs
                    // against the stepped scene.
                    EngineHost.Step(Frame);
                    break;
                case "tap":
                    // Everything after the object name and the method name is passed on as the
                    // method's arguments.
                    Tap(a[1], a[2], a.Skip(3).ToArray(), output);
                    break;
                case "open":
                    // With active false, Find looks only at objects whose own active flag is off,
                    // so "open" can only show something that is hidden.
                    GameObject go = Find(a[1], false);
                    if (go == null)
                    {
                        output.WriteLine("no inactive object " + a[1]);
                    }
                    else
                    {
                        go.SetActive(true);
                    }
                    break;
                case "close":
                    GameObject shown = Find(a[1], true);
                    if (shown == null)
                    {
                        output.WriteLine("no active object " + a[1]);
                    }
                    else
                    {
                        shown.SetActive(false);
                    }
                    break;
                case "pause":
                case "resume":
                    EngineHost.Pause(a[0] == "pause");
                    break;
                case "tutorial":
                    int index = int.Parse(a[1], Inv);
                    // Without a SceneWidget there is no tutorial, which reports as not showing.
                    Tutorial tutorial = SceneWidget.Instance == null ? null : SceneWidget.Instance.tutorials.GetTutorial(index);
                    if (tutorial == null || !tutorial.isShowing)
                    {
                        output.WriteLine("tutorial " + index + " is not showing");
                    }
                    else
                    {
                        tutorial.Click();
                    }
                    break;
                case "skill":
                    int skill = int.Parse(a[1], Inv);
                    // The callback travels in the event payload under "action", and the skill
                    // listener reports the cooldown through it. The output shows a line only if a
                    // listener calls it.
                    Action<int> fired = cooldown => output.WriteLine("skill " + skill + " fired, cooldown " + cooldown + " s");
                    EventManager.TriggerEvent(EventID.Player.SKILL, new Dictionary<string, object> { { "int", skill }, { "action", fired } });
                    break;
                case "hero":
                    int hero = int.Parse(a[1], Inv);
                    // HeroPrefs is indexed by the given number. An out-of-range number has enough
                    // arguments to fail the missing-argument filter, so it lands in the general
                    // catch.
                    if (GameStatic.HeroPrefs[hero].Unlock == 1)
                    {
                        GameStatic.heroSelected = hero;
                    }
                    else
                    {
                        output.WriteLine("hero " + hero + " is locked");
                    }
                    break;
                case "touch":
                    // A touch presses and releases at one point; Pointer makes no moves when both
                    // points are equal.
                    Pointer(output, F(a[1]), F(a[2]), F(a[1]), F(a[2]));
                    break;
                case "drag":
                    Pointer(output, F(a[1]), F(a[2]), F(a[3]), F(a[4]));
                    break;
                case "wait":
                    Wait(F(a[1]));
                    break;
                case "screen":
                    Screen(output);
                    break;
                case "quit":
                    EngineHost.Quit();
                    output.WriteLine("bye");
                    return false;
                default:
                    output.WriteLine("unknown command: " + a[0]);
                    break;
            }
        }
        catch (IndexOutOfRangeException) when (a.Length < (a[0] == "drag" ? 5 : a[0] == "tap" || a[0] == "touch" ? 3 : 2))
        {
            // The filter separates a short command from an index error inside it: drag needs 5
            // words, tap and touch need 3, and the rest need 2. For example, "drag 1 2" has 3
            // words and prints this line, while any other index error goes to the general catch.
            output.WriteLine("missing argument: " + line);
        }
        catch (Exception e)
        {
            // Methods called through reflection by tap wrap their exceptions in
            // TargetInvocationException, so the inner exception is reported instead.
            Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            output.WriteLine("error: " + inner.GetType().Name + ": " + inner.Message);
            output.WriteLine(inner.StackTrace);
        }
        // Flushing after each command lets piped output follow the input line by line.
        output.Flush();
        return true;
    }

    public static void Wait(float seconds)
    {
        // For example, "wait 0.5" gives 0.5 / (1/60) = 30 frames. A tiny or zero wait still steps
        // 1 frame.
        int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Step(Frame);
        }
    }

    static float F(string s)
    {
        return float.Parse(s, Inv);
    }

    /// <summary>Press at (x1, y1), move to (x2, y2) over a few frames, release.</summary>
    static void Pointer(TextWriter output, float x1, float y1, float x2, float y2)
    {
        EngineHost.SetMouse(x1, y1, true);
        EngineHost.Step(Frame);
        // A drag takes 1 press frame, 10 move frames and 1 release frame. For "drag 0 0 100 0" the
        // moves land at x = 10, 20, …, 100.
        int moves = (x1 == x2 && y1 == y2) ? 0 : 10;
        for (int i = 1; i <= moves; i++)
        {
            EngineHost.SetMouse(x1 + (x2 - x1) * i / moves, y1 + (y2 - y1) * i / moves, true);
            EngineHost.Step(Frame);
        }
        EngineHost.SetMouse(x2, y2, false);
        EngineHost.Step(Frame);
    }

    /// <summary>
    /// A button press: the public (or public static) METHOD on a component of the named active object or of its
    /// parents, with one argument a parameter; when no METHOD takes that many, one string argument made of them all.
    /// </summary>
    static void Tap(string name, string method, string[] args, TextWriter output)
    {
        GameObject go = Find(name, true);
        if (go == null)
        {
            output.WriteLine("no active object " + name);
            return;
        }
        // A Selectable that is not interactable blocks the tap, just as a disabled button ignores
        // a click.
        Selectable button = go.GetComponent<Selectable>();
        if (button != null && !button.interactable)
        {
            output.WriteLine(name + " is not interactable");
            return;
        }
        // The search climbs from the object to the root. The first component in GetComponents
        // order that has a fitting method wins, so a child's handler shadows its parents'.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            foreach (MonoBehaviour c in t.gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo[] named = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .Where(x => x.Name == method).ToArray();
                // For example, in "tap Shop Buy 3 gold", a two-parameter Buy gets "3" and "gold".
                // If Buy only has one parameter, it gets the single string "3 gold".
                string[] values = named.Any(x => x.GetParameters().Length == args.Length) ? args : new[] { string.Join(" ", args) };
                MethodInfo m = named.FirstOrDefault(x => x.GetParameters().Length == values.Length);
                if (m != null)
                {
                    // Each word is converted to its parameter's type by Scenes.Convert. Static
                    // methods are invoked with a null target.
                    m.Invoke(m.IsStatic ? null : c, values.Select((v, i) => Scenes.Convert(v, m.GetParameters()[i].ParameterType)).ToArray());
                    return;
                }
            }
        }
        // This prints only when no component from the object up to the root has a public method
        // with that name and a matching parameter count.
        output.WriteLine("no handler " + method + " on " + name);
    }

    static string PathOf(GameObject go)
    {
        // The path is built from the root down, for example "Canvas/Panel/Btn".
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
        {
            path = t.gameObject.name + "/" + path;
        }
        return path;
    }

    /// <summary>
    /// The object named so (or whose path ends so), active or inactive: the last created one, or with "NAME#N"
    /// the N-th (from 1) in creation order.
    /// </summary>
    public static GameObject Find(string name, bool active)
    {
        int nth = 0;
        int hash = name.LastIndexOf('#');
        // Requiring hash > 0 keeps a name that starts with "#" whole. A suffix that is not a
        // number also leaves the name untouched, and nth stays 0.
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
        {
            name = name.Substring(0, hash);
        }
        GameObject found = null;
        int count = 0;
        foreach (GameObject go in EngineHost.AllObjects)
        {
            // With active true, an object must be active in the hierarchy. With active false, its
            // own flag must be off, so an object whose flag is on but whose parent is hidden
            // matches neither.
            if (active ? !go.activeInHierarchy : go.activeSelf)
            {
                continue;
            }
            // A path is tried only when the name holds "/". The leading "/" forces whole segments,
            // so "Panel/Btn" matches "Canvas/Panel/Btn" but not "Canvas/MyPanel/Btn".
            if (go.name == name || (name.Contains('/') && ("/" + PathOf(go)).EndsWith("/" + name)))
            {
                found = go;
                if (++count == nth)
                {
                    return go;
                }
            }
        }
        // With "#N" and fewer than N matches the result is null. Without a suffix it is the last
        // match in AllObjects order.
        return nth > 0 ? null : found;
    }

    /// <summary>The active objects as a tree, with texts, images and positions, then the saved figures.</summary>
    public static void Screen(TextWriter output)
    {
        List<GameObject> all = EngineHost.AllObjects.Where(g => g.activeInHierarchy).ToList();
        HashSet<GameObject> live = new HashSet<GameObject>(all);
        Dictionary<GameObject, List<GameObject>> children = new Dictionary<GameObject, List<GameObject>>();
        List<GameObject> roots = new List<GameObject>();
        foreach (GameObject go in all)
        {
            Transform p = go.transform.parent;
            // An object whose parent is not in the active list is printed as a root.
            if (p == null || !live.Contains(p.gameObject))
            {
                roots.Add(go);
            }
            else
            {
                if (!children.TryGetValue(p.gameObject, out List<GameObject> list))
                {
                    children[p.gameObject] = list = new List<GameObject>();
                }
                list.Add(go);
            }
        }
        // The header line holds the active scene name and Time.time with two decimals.
        output.WriteLine("scene " + SceneManager.GetActiveScene().name + ", t=" + Time.time.ToString("0.00", Inv));
        foreach (GameObject go in roots)
        {
            Dump(go, 0, children, output);
        }
        if (SceneWidget.Instance != null)
        {
            for (int i = 0; i < GameStatic.TutorialCount; i++)
            {
                Tutorial tutorial = SceneWidget.Instance.tutorials.GetTutorial(i);
                if (tutorial.isShowing)
                {
                    output.WriteLine("tutorial " + i + " points at (" + tutorial.position.x.ToString("0.##", Inv) + ", " + tutorial.position.y.ToString("0.##", Inv) + ")");
                }
            }
        }
        output.WriteLine(Figures());
    }

    static void Dump(GameObject go, int depth, Dictionary<GameObject, List<GameObject>> children, TextWriter output)
    {
        Vector3 p = go.transform.position;
        // Each depth level indents two spaces. "0.##" drops trailing zeros, so 1.50 prints as 1.5
        // and 2.00 as 2.
        string line = new string(' ', depth * 2) + go.name + " (" + p.x.ToString("0.##", Inv) + ", " + p.y.ToString("0.##", Inv) + ")";
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            line += " text=\"" + text.text + "\"";
        }
        TextMeshProUGUI tmp = go.GetComponent<TextMeshProUGUI>();
        if (tmp != null)
        {
            line += " text=\"" + tmp.text + "\"";
        }
        Image image = go.GetComponent<Image>();
        if (image != null)
        {
            Sprite sprite = image.sprite;
            // An unnamed sprite is shown by its rect size, for example "64x64".
            line += " image=" + (sprite == null ? "none" : !string.IsNullOrEmpty(sprite.name) ? sprite.name : sprite.rect.width + "x" + sprite.rect.height);
            // Fill and alpha are printed only below 1, so ordinary images stay short.
            if (image.fillAmount < 1f)
            {
                line += " fill=" + image.fillAmount.ToString("0.##", Inv);
            }
            if (image.color.a < 1f)
            {
                line += " alpha=" + image.color.a.ToString("0.##", Inv);
            }
        }
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
        {
            // Any behaviour with public fields "currentHp" and "hp" counts as health.
            // Convert.ToSingle accepts int or float fields, and break keeps only the first such
            // component.
            FieldInfo current = c.GetType().GetField("currentHp");
            FieldInfo max = c.GetType().GetField("hp");
            if (current != null && max != null)
            {
                line += " hp=" + System.Convert.ToSingle(current.GetValue(c)).ToString("0.#", Inv) + "/" + System.Convert.ToSingle(max.GetValue(c)).ToString("0.#", Inv)
                    + " tag=" + go.tag;
                break;
            }
        }
        output.WriteLine(line);
        // The recursion walks depth-first, using the child lists Screen built in AllObjects order.
        if (children.TryGetValue(go, out List<GameObject> list))
        {
            foreach (GameObject c in list)
            {
                Dump(c, depth + 1, children, output);
            }
        }
    }

    /// <summary>The saved figures, read from GameStatic.</summary>
    public static string Figures()
    {
        // This prints "-" when StagePrefs is null. Otherwise it lists the levels of unlocked
        // stages joined by commas, which is empty when none are unlocked.
        string stages = GameStatic.StagePrefs == null ? "-" : string.Join(",", GameStatic.StagePrefs.Where(s => s.unlock != 0).Select(s => s.level.ToString(Inv)));
        return "saved: diamonds=" + GameStatic.Diamond + " stars=" + GameStatic.Star + " potions=" + GameStatic.Potion
            + " vip=" + GameStatic.Vip + " vipDays=" + GameStatic.vipExpire + " hero=" + GameStatic.heroSelected
            + " stageLevels(unlocked)=" + stages;
    }
}
