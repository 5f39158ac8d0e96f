// The host's command loop: loads the menu, then plays commands from standard input, one a line,
// running frames between them ("#" starts a comment):
//   tap [GameObjectName/]Component[#n].Method [args]   call a method as a button would (n-th match from 0;
//                                                       no setter, GameData or callsuccess… callback)
//   key K | hold K | release K                          press (one frame) / hold / release a KeyCode
//   drag Component x y | drop Component                 drag a joystick to a screen point / let it go
//   touch x y                                           touch the screen (TouchToAttack)
//   wait seconds | frames n | load scene | print | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game from text commands. Main loads the menu and runs two frames, then reads standard
/// input line by line. Run turns each line into one action followed by one or more frames through
/// Engine.Step. Find resolves a component spec to a live component, in hierarchy order given by
/// Sorted. Call invokes a method by reflection with the string arguments converted. Print dumps the
/// visible labels, the stored stock and settings, and every stickman. An error in a command is
/// reported, and the loop goes on.
/// </summary>
public static class Program
{
    /// <summary>
    /// This holds the last pointer of each joystick being dragged, from its first drag until its
    /// drop. Its presence marks that the pointer-down has already been sent.
    /// </summary>
    static Dictionary<Component, PointerEventData> drags = new Dictionary<Component, PointerEventData>();

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("menu");
        // Two frames are run after every scene load, here and in "load", before the next command
        // is read.
        Engine.Step();
        Engine.Step();
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace. Words from the first one starting with
            // "#" are dropped, so "tap MenuUI.Play # go" keeps two words, while "Stickman#1" stays
            // whole.
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).TakeWhile(s => !s.StartsWith("#")).ToArray();
            if (w.Length == 0) continue;
            try
            {
                Run(w);
            }
            catch (Exception e)
            {
                // A method called by reflection wraps its exception, so the inner one is reported
                // instead. The loop then reads the next line.
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.Error.WriteLine("error: " + line.Trim() + ": " + e.GetType().Name + ": " + e.Message);
            }
        }
    }

    // Runs one command, split in words.
    public static void Run(params string[] w)
    {
        switch (w[0])
        {
            case "tap":
                // Splitting on the last dot turns "menuPanel/MenuUI.Play" into the spec
                // "menuPanel/MenuUI" and the method "Play". A word with no dot makes Substring
                // throw, which Main reports.
                int dot = w[1].LastIndexOf('.');
                Component c = Find(w[1].Substring(0, dot));
                string method = w[1].Substring(dot + 1);
                // No button reaches a setter, GameData or a callsuccess… callback (the ad and billing stand-ins call those).
                if (c is GameData || method.StartsWith("set_") || method.StartsWith("callsuccess"))
                    throw new ArgumentException("no button reaches " + w[1]);
                Call(c, method, w.Skip(2).ToArray());
                Engine.Step();
                break;
            case "key":
                // A key press lasts exactly one frame held and then one frame released.
                Input.SetKey(Key(w[1]), true);
                Engine.Step();
                Input.SetKey(Key(w[1]), false);
                Engine.Step();
                break;
            case "hold":
            case "release":
                Input.SetKey(Key(w[1]), w[0] == "hold");
                Engine.Step();
                break;
            case "drag":
                Component stick = Find(w[1]);
                PointerEventData p = Pointer(w[2], w[3]);
                // Only the first drag of a stick sends a pointer-down. Later drags just move it.
                if (!drags.ContainsKey(stick)) ((IPointerDownHandler)stick).OnPointerDown(p);
                ((IDragHandler)stick).OnDrag(drags[stick] = p);
                Engine.Step();
                break;
            case "drop":
                stick = Find(w[1]);
                ((IPointerUpHandler)stick).OnPointerUp(drags.TryGetValue(stick, out p) ? p : Pointer("0", "0"));
                drags.Remove(stick);
                Engine.Step();
                break;
            case "touch":
                ((TouchToAttack)Find("TouchToAttack")).Attack(Pointer(w[1], w[2]));
                Engine.Step();
                break;
            case "wait":
                Engine.Run(Num(w[1]));
                break;
            case "frames":
                // The count stops early if a frame sets Engine.Quit.
                for (int i = int.Parse(w[1]); i > 0 && !Engine.Quit; i--) Engine.Step();
                break;
            case "print":
                Print();
                break;
            case "load":
                SceneManager.LoadScene(w[1]);
                Engine.Step();
                Engine.Step();
                break;
            case "quit":
                Engine.Quit = true;
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    // "[GameObjectName/]Component[#n]": the n-th (from 0, in hierarchy order) active component of that class.
    public static Component Find(string spec)
    {
        string goName = null;
        int n = 0;
        int slash = spec.IndexOf('/');
        if (slash >= 0)
        {
            goName = spec.Substring(0, slash);
            spec = spec.Substring(slash + 1);
        }
        int hash = spec.IndexOf('#');
        if (hash >= 0)
        {
            n = int.Parse(spec.Substring(hash + 1));
            spec = spec.Substring(0, hash);
        }
        // Only MonoBehaviours whose exact class name matches are counted, so a base class name
        // does not match its subclasses. Inactive or disabled ones are skipped.
        List<Component> found = Sorted(Object.FindObjectsOfType<MonoBehaviour>()
            .Where(m => m.GetType().Name == spec && m.isActiveAndEnabled && (goName == null || m.gameObject.name == goName))).ToList();
        // Asking for #n when fewer than n+1 components match throws instead of returning null.
        if (n >= found.Count) throw new ArgumentException("no active " + spec + (n > 0 ? " #" + n : ""));
        return found[n];
    }

    // In hierarchy order: roots as they were made, then children by their sibling index.
    static IEnumerable<Component> Sorted(IEnumerable<Component> cs)
    {
        List<Transform> roots = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList();
        Func<Transform, string> order = null;
        // Each transform gets a key of four-digit blocks: its root's index, then the sibling index
        // at each level down. For example, 0001 sorts before its child 00010000, which sorts
        // before 0002, and ordinal comparison then gives depth-first order.
        order = t => t.parent == null ? roots.IndexOf(t).ToString("D4") : order(t.parent) + Index(t).ToString("D4");
        return cs.OrderBy(c => order(c.transform), StringComparer.Ordinal);
    }

    static int Index(Transform t)
    {
        int i = 0;
        while (t.parent.GetChild(i) != t) i++;
        return i;
    }

    static void Call(object target, string method, string[] args)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo m = null;
        // The search starts at the runtime type and moves up through base types, taking the first
        // method with the right name and argument count. A derived class's method therefore wins
        // over the base's method of the same name.
        for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
            m = t.GetMethods(all | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
        if (m == null) throw new MissingMethodException(target.GetType().Name, method);
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            Type pt = ps[i].ParameterType;
            // Enum names match case-insensitively, and floats parse with a dot as the decimal
            // separator. Other types go through Convert.ChangeType, for example "3" to int or
            // "true" to bool.
            values[i] = pt.IsEnum ? Enum.Parse(pt, args[i], true)
                : pt == typeof(float) ? Num(args[i])
                : Convert.ChangeType(args[i], pt, CultureInfo.InvariantCulture);
        }
        object r = m.Invoke(target, values);
        // A non-void result is printed, so a tap can also read a value back.
        if (m.ReturnType != typeof(void)) Console.WriteLine(r);
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static KeyCode Key(string s)
    {
        // Key names match case-insensitively, for example "space" or "Space".
        return (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
    }

    static PointerEventData Pointer(string x, string y)
    {
        // The pointer has no event system and carries only a screen position.
        PointerEventData p = new PointerEventData(null);
        p.position = new Vector2(Num(x), Num(y));
        return p;
    }

    // The screen: each active label's text, the player's stock and settings, each fighter's health, position and colour.
    public static void Print()
    {
        foreach (UILabel l in Sorted(Object.FindObjectsOfType<UILabel>().Where(l => l.isActiveAndEnabled)))
        {
            Transform p = l.transform.parent;
            UIWidget pw = p != null ? p.GetComponent<UIWidget>() : null;
            // A label counts as dimmed when it or its parent widget has alpha below 1.
            bool dim = l.alpha < 1 || pw != null && pw.alpha < 1;
            Console.WriteLine((p != null ? p.name + "/" : "") + l.name + ": " + l.text + (dim ? " (dimmed)" : ""));
        }
        GameData d = GameData.instance;
        GameConfig g = GameConfig.instance;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "coins {0}, boosters {1}/{2}/{3}/{4}, hero {5}, sound {6} (x{7}), music {8}, particles {9}, control {10}",
            d.Coin, d.HealBooster, d.ShieldBooster, d.BuffBooster, d.WeaponBooster, d.CurrentHero, g.Sound, g.SoundMultiplier, g.Music, g.Particles, (CONTROL_STYLE)g.Control));
        // Stickmen are listed in the order FindObjectsOfType returns them, not sorted like the
        // labels.
        foreach (Stickman s in Object.FindObjectsOfType<Stickman>())
        {
            // The torso's position is used when there is one, because it can move away from the
            // root object.
            Vector3 pos = s.torso != null ? s.torso.transform.position : s.transform.position;
            Color32 c = s.startColor;
            // The colour prints as six hex digits, for example r 255, g 0 and b 128 give FF0080.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1}: health {2}/{3}{4} at ({5:0.0}, {6:0.0}), colour {7:X2}{8:X2}{9:X2}",
                s.isBot ? "bot " : "player ", s.name, s.currentHealth, s.maxHealth, s.isAlive ? "" : " dead", pos.x, pos.y, c.r, c.g, c.b));
        }
    }
}
