// The start (Unity's player is absent): plays a file of commands, builds scenes from NAME.scene files beside it, runs frames and passes input in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// DeclaredOnly makes each reflection call see only what one type itself declares; Lookup,
    /// Methods and FindEvent walk BaseType themselves, so inherited private members are reached
    /// too.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Maps each slash-joined path written in a go command to the object it made. BuildScene clears
    /// it, and every reader also checks g != null, because Unity's overloaded null check is true
    /// for destroyed objects still held here.
    /// </summary>
    static readonly Dictionary<string, GameObject> paths = new Dictionary<string, GameObject>();
    /// <summary>
    /// Filled on the first Types call and kept, so an assembly loaded after that call is not
    /// searched.
    /// </summary>
    static List<Type> allTypes;
    /// <summary>
    /// One event data object shared by pointer commands, so drag and up carry on from the last down
    /// (pressPosition, delta).
    /// </summary>
    static PointerEventData pointer;
    /// <summary>
    /// where is the prefix of every error message, naming the line being run; baseDir is the play
    /// file's folder, where scene files are looked up.
    /// </summary>
    static string baseDir, where = "";
    /// <summary>
    /// building is the depth of scene files currently being run (load and frames refuse while it is
    /// above zero); errors counts reported errors and sets the exit code.
    /// </summary>
    static int building, errors;
    /// <summary>
    /// Set by the Application.quitting handler; it stops both the line loop in RunFile and the
    /// frame loop in Frames.
    /// </summary>
    static bool quit;

    class HostError : Exception { public HostError(string message) : base(message) { } }

    /// <summary>
    /// Exit code 2 for bad usage or a missing play file, 1 when any line reported an error, else 0.
    /// </summary>
    static int Main(string[] args)
    {
        if (args.Length != 1) { Console.Error.WriteLine("usage: dotnet run --project host -- PLAYFILE"); return 2; }
        string play = Path.GetFullPath(args[0]);
        if (!File.Exists(play)) { Console.Error.WriteLine("error: no play file " + play); return 2; }
        baseDir = Path.GetDirectoryName(play);
        // With the invariant culture current, culture-sensitive parsing and ToString in game code
        // on this thread use '.' decimals, matching the host's own parsing.
        CultureInfo.CurrentCulture = Inv;
        // Loading the game assembly by name makes its types visible to Types, which only scans
        // assemblies already loaded; if it cannot be loaded the run goes on with the engine types
        // alone.
        try { Assembly.Load(new AssemblyName("Game")); } catch (Exception) { }
        EngineLoop.ThrowExceptions = false;
        Application.quitting += () => quit = true;
        // Scene loads call back into BuildScene, which runs NAME.scene to lay the scene out.
        SceneManager.sceneBuilder = BuildScene;
        RunFile(play, "");
        // Quit is requested at the end only if the play file did not already request it.
        if (!Application.isQuitRequested) Application.Quit();
        return errors > 0 ? 1 : 0;
    }

    /// <summary>
    /// Runs one file line by line: tokenize, first token is the command. An error on one line is
    /// reported and the next line still runs. An exception thrown by game code through reflection
    /// arrives wrapped in TargetInvocationException and goes to EngineLoop.LogException instead of
    /// Error.
    /// </summary>
    static void RunFile(string file, string label)
    {
        string outer = where;
        string[] lines = File.ReadAllLines(file);
        for (int i = 0; i < lines.Length && !quit; i++)
        {
            List<string> t = Tokenize(lines[i]);
            if (t.Count == 0) continue;
            where = "line " + (i + 1) + ": " + label;
            try { Run(t[0], t.Skip(1).ToList()); }
            catch (HostError e) { Error(e.Message); }
            catch (TargetInvocationException e) { EngineLoop.LogException(e.InnerException); }
            catch (Exception e) { Error(e.GetType().Name + ": " + e.Message); }
            where = outer;
        }
    }

    /// <summary>
    /// Every error goes to standard output with the current line prefix and adds one to errors.
    /// </summary>
    static void Error(string message) { errors++; Console.WriteLine("error: " + where + message); }

    // The game loads scene NAME: its old objects are gone; NAME.scene lays out the new ones.
    static void BuildScene(string name)
    {
        // Cleared even when the scene file is missing, so paths from the old scene never resolve
        // into the new one.
        paths.Clear();
        string file = Path.Combine(baseDir, name + ".scene");
        // A missing scene file is reported and the scene is left with nothing built.
        if (!File.Exists(file)) { Error("no scene file " + name + ".scene beside the play file"); return; }
        // try/finally brings building back down even when an exception escapes the scene file.
        building++;
        try { RunFile(file, name + ".scene: "); } finally { building--; }
    }

    static void Run(string cmd, List<string> a)
    {
        switch (cmd)
        {
            // Replaces the whole build list with the names in the order given; with no names it
            // empties the list.
            case "build": SceneManager.buildScenes.Clear(); SceneManager.buildScenes.AddRange(a.Select(Unquote)); break;
            case "load":
                Need(a, 1, "load NAME");
                // A scene file cannot start another load while it is itself being run.
                if (building > 0) throw new HostError("load: not while a scene is being built");
                SceneManager.LoadNow(Unquote(a[0]));
                break;
            // N is read as a number and truncated: "3.7" gives layer 3.
            case "layer": Need(a, 2, "layer NAME N"); LayerMask.SetLayer(Unquote(a[0]), (int)Num(a[1])); break;
            // Only the exact word inactive after PATH marks the new object inactive; any other
            // extra word is ignored.
            case "go": Need(a, 1, "go PATH [inactive]"); MakeObject(Unquote(a[0]), a.Count > 1 && a[1] == "inactive"); break;
            case "tag": Need(a, 2, "tag PATH TAG"); Find(a[0]).tag = Unquote(a[1]); break;
            // Xyz joins every token after PATH with commas, so "pos A 1 2 3" and "pos A 1,2,3"
            // both give (1,2,3), and two numbers give z = 0.
            case "pos": Need(a, 2, "pos PATH x y z"); Find(a[0]).transform.position = Xyz(a); break;
            // The three numbers are Euler angles in degrees.
            case "rot": Need(a, 2, "rot PATH x y z"); Find(a[0]).transform.rotation = Quaternion.Euler(Xyz(a)); break;
            case "scale": Need(a, 2, "scale PATH x y z"); Find(a[0]).transform.localScale = Xyz(a); break;
            case "add":
            {
                Need(a, 2, "add PATH TYPE …");
                GameObject g = Find(a[0]);
                // Each further token names one component type, added in order; an unknown name
                // throws after the earlier ones were already added.
                foreach (string n in a.Skip(1)) g.AddComponent(ComponentType(n));
                break;
            }
            case "set":
            {
                Need(a, 3, "set PATH TYPE.member VALUE");
                // The value is the rest of the line rejoined with single spaces, then read as the
                // member's declared type by Parse.
                var (owner, name) = Split(Find(a[0]), a[1]);
                MemberInfo m = Member(owner.GetType(), name);
                SetValue(m, owner, Parse(string.Join(" ", a.Skip(2)), TypeOf(m)));
                break;
            }
            case "listen": Listen(a); break;
            case "click": Click(a); break;
            case "call": Call(a); break;
            case "key": Need(a, 2, "key NAME down|up"); Input.SetKey(Key(a[0]), Down(a[1])); break;
            case "axis": Need(a, 2, "axis NAME VALUE"); Input.SetAxis(Unquote(a[0]), (float)Num(a[1])); break;
            case "button": Need(a, 2, "button N down|up"); Input.SetJoystickButton((int)Num(a[0]), Down(a[1])); break;
            case "touch":
            {
                // OTHER is the second object of the contact; trigger picks trigger messages,
                // collision picks collision ones.
                Need(a, 4, "touch PATH OTHER trigger|collision enter|stay|exit");
                if (a[2] != "trigger" && a[2] != "collision") throw new HostError("touch: expected trigger or collision, got " + a[2]);
                if (a[3] != "enter" && a[3] != "stay" && a[3] != "exit") throw new HostError("touch: expected enter, stay or exit, got " + a[3]);
                Physics.Touch(Find(a[0]), Find(a[1]), a[2] == "trigger", a[3]);
                break;
            }
            case "pointer": Pointer(a); break;
            case "finger":
            {
                Need(a, 2, "finger began|moved|stationary|ended x,y");
                var phase = (TouchPhase)Parse(a[0], typeof(TouchPhase));
                var at = (Vector2)Parse(a[1], typeof(Vector2));
                // Delta is measured from the current finger unless this is a new press: at 10,10
                // then "finger moved 15,10" gives delta 5,0; "finger began 15,10" gives 0,0.
                Vector2 from = Input.touchCount > 0 && phase != TouchPhase.Began ? Input.GetTouch(0).position : at;
                Input.SetTouches(new Touch { phase = phase, position = at, deltaPosition = at - from });
                break;
            }
            // DT defaults to 0.02 seconds per frame.
            case "frames": Need(a, 1, "frames N [DT]"); Frames((int)Num(a[0]), a.Count > 1 ? (float)Num(a[1]) : 0.02f); break;
            // Seconds become 0.02 s frames, rounded up: 0.03 s gives 1.5 then 2 frames; the 1e-4
            // keeps floating error in S / 0.02 from adding a frame to a whole count such as 1 s =
            // 50.
            case "seconds": Need(a, 1, "seconds S"); Frames((int)Math.Ceiling(Num(a[0]) / 0.02 - 1e-4), 0.02f); break;
            case "print": Print(a); break;
            case "scene":
            {
                Scene s = SceneManager.GetActiveScene();
                Console.WriteLine("scene: " + s.name + " (index " + s.buildIndex + ")");
                break;
            }
            case "quit": Application.Quit(); break;
            case "pad": Need(a, 1, "pad NAME"); InControl.InputManager.AttachDevice(Unquote(a[0])); break;
            case "unpad": InControl.InputManager.DetachAll(); break;
            default: throw new HostError("unknown command " + cmd);
        }
    }

    /// <summary>
    /// Checks only the minimum count; most commands ignore extra arguments.
    /// </summary>
    static void Need(List<string> a, int n, string usage) { if (a.Count < n) throw new HostError("usage: " + usage); }

    static void Frames(int n, float dt)
    {
        // Frames cannot run from inside a scene file.
        if (building > 0) throw new HostError("frames: not while a scene is being built");
        for (int i = 0; i < n && !quit; i++)
        {
            EngineLoop.RunFrame(dt);
            // A finger's phase lasts one frame, as on a screen: then it is still, or lifted.
            if (Input.touchCount == 0) continue;
            Touch f = Input.GetTouch(0);
            // Ended and Canceled follow the other phases in TouchPhase, so >= Ended lifts the
            // finger; any other phase becomes Stationary at the same spot for the next frame.
            if (f.phase >= TouchPhase.Ended) Input.SetTouches();
            else Input.SetTouches(new Touch { phase = TouchPhase.Stationary, position = f.position });
        }
    }

    // ---- objects ----
    static GameObject MakeObject(string path, bool inactive)
    {
        // Leading and trailing slashes are dropped: "/A/B/" gives A then B.
        string[] parts = path.Trim('/').Split('/');
        Transform parent = null;
        string sofar = null;
        for (int i = 0; i < parts.Length; i++)
        {
            sofar = sofar == null ? parts[i] : sofar + "/" + parts[i];
            bool leaf = i == parts.Length - 1;
            // Parents along the path are reused when found; the last part is always made new, so
            // "go A/B" twice gives two B children and the second one takes over paths["A/B"].
            GameObject g = leaf ? null : Existing(sofar, parent, parts[i]);
            if (g == null)
            {
                g = new GameObject(parts[i]);
                // worldPositionStays false keeps the new child's local transform as it is instead
                // of adjusting it to hold its world position.
                if (parent != null) g.transform.SetParent(parent, false);
                if (leaf && inactive) g.SetActive(false);
                paths[sofar] = g;
            }
            parent = g.transform;
        }
        return parent.gameObject;
    }

    static GameObject Existing(string path, Transform parent, string name)
    {
        // Host paths first; otherwise a direct child with that name, or a root of the active scene
        // when there is no parent.
        if (paths.TryGetValue(path, out GameObject g) && g != null) return g;
        Transform t = parent != null ? parent.Find(name) : SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(r => r.name == name)?.transform;
        return t != null ? t.gameObject : null;
    }

    // An existing object: the host's paths, then GameObject.Find, then every object (inactive and DontDestroyOnLoad too) by path or name.
    static GameObject Find(string raw)
    {
        // Quotes and outer slashes are removed before matching.
        string path = Unquote(raw).Trim('/');
        if (paths.TryGetValue(path, out GameObject g) && g != null) return g;
        // GameObject.Find only sees active objects, so inactive ones fall through to the full scan
        // below.
        g = GameObject.Find(path);
        if (g != null) return g;
        Scene active = SceneManager.GetActiveScene();
        // FindObjectsOfTypeAll includes inactive objects; ordering the active scene first makes
        // its match win over an object of another scene with the same path.
        Transform[] all = UnityEngine.Object.FindObjectsOfTypeAll<Transform>().Where(t => t != null)
            .OrderBy(t => t.gameObject.scene == active ? 0 : 1).ToArray();
        // An exact full path wins, then a suffix at a slash boundary: "Panel/Button" matches
        // "Canvas/Panel/Button" but not "Canvas/MyPanel/Button".
        Transform hit = all.FirstOrDefault(t => FullPath(t) == path) ?? all.FirstOrDefault(t => FullPath(t).EndsWith("/" + path));
        if (hit == null) throw new HostError("no object " + path);
        return hit.gameObject;
    }

    /// <summary>
    /// Builds the slash path from the root down, with no leading slash.
    /// </summary>
    static string FullPath(Transform t) { return t.parent == null ? t.name : FullPath(t.parent) + "/" + t.name; }

    // The game's and the stand-ins' types of that kind named NAME (full name, else short name).
    static Type[] Types(string name, Func<Type, bool> kind)
    {
        if (allTypes == null)
        {
            Assembly stubs = typeof(Component).Assembly;
            // Only the engine assembly and assemblies that reference it by name are scanned.
            allTypes = AppDomain.CurrentDomain.GetAssemblies()
                .Where(x => x == stubs || x.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name))
                .SelectMany(x => { try { return x.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(y => y != null).ToArray(); } }).ToList();
        }
        // Nested types have '+' in FullName; replacing it lets "Outer.Inner" match. The short name
        // is tried only when no full name matches.
        Type[] hits = allTypes.Where(t => kind(t) && t.FullName.Replace('+', '.') == name).ToArray();
        if (hits.Length == 0) hits = allTypes.Where(t => kind(t) && t.Name == name).ToArray();
        // More than one hit is an error, so the result holds zero or one type.
        if (hits.Length > 1) throw new HostError("ambiguous type " + name + ": " + string.Join(", ", hits.Select(t => t.FullName)));
        return hits;
    }

    static Type ComponentType(string name)
    {
        // Only concrete, non-generic component types can be added.
        return Types(name, t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters).FirstOrDefault()
            ?? throw new HostError("unknown component type " + name);
    }

    // The component on g named by TYPE (or a base class or interface of it); "GameObject" names g itself.
    static object Owner(GameObject g, string typeName, bool need = true)
    {
        // "GameObject" names the object itself, so its own properties such as activeSelf can be
        // set or read.
        if (typeName == "GameObject" || typeName == "UnityEngine.GameObject") return g;
        Component[] comps = g.GetComponents<Component>();
        // A class or base-class name match on any component is tried before any interface match;
        // within each pass the first component in order wins.
        foreach (Component c in comps)
            for (Type t = c.GetType(); t != null; t = t.BaseType)
                if (t.Name == typeName || t.FullName == typeName) return c;
        foreach (Component c in comps)
            if (c.GetType().GetInterfaces().Any(i => i.Name == typeName || i.FullName == typeName)) return c;
        // With need false a missing component returns null; Read uses this to try a shorter type
        // name.
        if (need) throw new HostError(FullPath(g.transform) + " has no " + typeName);
        return null;
    }

    static (object, string) Split(GameObject g, string spec)
    {
        // The last dot separates type from member, so "UnityEngine.Transform.position" gives type
        // UnityEngine.Transform and member position; a spec with no dot, or starting or ending
        // with one, is rejected.
        int dot = spec.LastIndexOf('.');
        if (dot <= 0 || dot == spec.Length - 1) throw new HostError("expected TYPE.member, got " + spec);
        return (Owner(g, spec.Substring(0, dot)), spec.Substring(dot + 1));
    }

    // ---- members ----
    static MemberInfo Lookup(Type type, string name)
    {
        // At each level, most derived first, a field is preferred over a property of the same
        // name.
        for (Type t = type; t != null; t = t.BaseType)
        {
            MemberInfo m = (MemberInfo)t.GetField(name, All) ?? t.GetProperty(name, All);
            if (m != null) return m;
        }
        return null;
    }
    static MemberInfo Member(Type type, string name) { return Lookup(type, name) ?? throw new HostError(type.Name + " has no field or property " + name); }
    static Type TypeOf(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }
    static object GetValue(MemberInfo m, object o) { return m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o); }
    static void SetValue(MemberInfo m, object o, object v)
    {
        // Fields are set directly; a property without a setter is reported as read-only.
        if (m is FieldInfo f) { f.SetValue(o, v); return; }
        var p = (PropertyInfo)m;
        if (!p.CanWrite) throw new HostError(m.Name + " is read-only");
        p.SetValue(o, v);
    }
    static IEnumerable<MethodInfo> Methods(Type type, string name)
    {
        // Overloads come out derived type first; generic method definitions are skipped since they
        // cannot be invoked without type arguments.
        for (Type t = type; t != null; t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(All))
                if (m.Name == name && !m.IsGenericMethodDefinition) yield return m;
    }
    static void Invoke(MethodInfo m, object owner, object[] args)
    {
        // Static methods get a null target. An exception inside the method is logged and the
        // caller goes on as if the call returned.
        try { m.Invoke(m.IsStatic ? null : owner, args); }
        catch (TargetInvocationException e) { EngineLoop.LogException(e.InnerException); }
    }

    static void Call(List<string> a)
    {
        Need(a, 2, "call PATH TYPE.method [ARG …]");
        var (owner, name) = Split(Find(a[0]), a[1]);
        string[] args = a.Skip(2).ToArray();
        HostError failure = null;
        // Every method with the right argument count is tried in the order Methods yields them;
        // the first whose arguments all parse is invoked. With Foo(int) and Foo(string), "abc"
        // fails as int and runs Foo(string).
        foreach (MethodInfo m in Methods(owner.GetType(), name).Where(x => x.GetParameters().Length == args.Length))
        {
            object[] values;
            try { values = m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray(); }
            catch (HostError e) { failure = e; continue; }
            Invoke(m, owner, values);
            return;
        }
        // When no overload parsed, the last parse error is thrown, telling why the value was
        // rejected.
        throw failure ?? new HostError(owner.GetType().Name + " has no method " + name + " taking " + args.Length + " argument(s)");
    }

    // ---- events ----
    static bool IsEvent(Type t)
    {
        // A type counts as an event when any type in its chain is named UnityEventBase or starts
        // with UnityEvent.
        for (; t != null; t = t.BaseType) if (t.Name == "UnityEventBase" || t.Name.StartsWith("UnityEvent")) return true;
        return false;
    }

    // The Button's onClick, else the first UnityEvent of g's components.
    static (object, MemberInfo) FindEvent(GameObject g)
    {
        // An onClick member on any component wins over every other event.
        Component[] comps = g.GetComponents<Component>();
        foreach (Component c in comps)
        {
            MemberInfo m = Lookup(c.GetType(), "onClick");
            if (m != null) return (c, m);
        }
        foreach (Component c in comps)
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (MemberInfo m in t.GetFields(All).Cast<MemberInfo>().Concat(t.GetProperties(All)))
                    if (IsEvent(TypeOf(m))) return (c, m);
        throw new HostError(FullPath(g.transform) + " has no onClick or UnityEvent");
    }

    // A delegate of type d that hands its arguments to act.
    static Delegate Handler(Type d, Action<object[]> act)
    {
        // One parameter expression per parameter of the delegate's Invoke method.
        ParameterExpression[] ps = d.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
        // Each parameter is boxed into an object array: for a one-float delegate the body is
        // act(new object[] { (object)p }).
        Expression body = Expression.Invoke(Expression.Constant(act), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
        return Expression.Lambda(d, body, ps).Compile();
    }

    static void Listen(List<string> a)
    {
        Need(a, 3, "listen PATH TARGETPATH TYPE.method [ARG]");
        GameObject source = Find(a[0]);
        var (target, name) = Split(Find(a[1]), a[2]);
        bool hasArg = a.Count > 3;
        // With ARG a one-parameter method is required; without it a method with no parameters is
        // preferred, else a one-parameter method that receives the event's own argument.
        MethodInfo m = Methods(target.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0))
            ?? (hasArg ? null : Methods(target.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 1))
            ?? throw new HostError(target.GetType().Name + " has no method " + name + " taking " + (hasArg ? "1 argument" : "0 or 1 argument"));
        ParameterInfo[] ps = m.GetParameters();
        // The fixed argument is parsed once, when the listener is added, not on each event.
        object fixedArg = hasArg ? Parse(string.Join(" ", a.Skip(3)), ps[0].ParameterType) : null;
        Action<object[]> act = dynamic =>
        {
            // Once the target object is destroyed, the handler does nothing.
            if (target is UnityEngine.Object u && u == null) return;
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                // The value passed is the fixed argument, else the event's first argument, else
                // the parameter type's default (0 for a value type, null otherwise).
                object v = hasArg ? fixedArg : dynamic.Length > 0 ? dynamic[0] : pt.IsValueType ? Activator.CreateInstance(pt) : null;
                // A value of another type is converted: a float 2.6 passed to an int parameter
                // becomes 3, as Convert rounds.
                args = new[] { v == null || pt.IsInstanceOfType(v) ? v : Convert.ChangeType(v, pt, Inv) };
            }
            Invoke(m, target, args);
        };
        var (owner, member) = FindEvent(source);
        Type mt = TypeOf(member);
        object ev = GetValue(member, owner);
        bool isDelegate = typeof(Delegate).IsAssignableFrom(mt);
        // A null event that is not a plain delegate is created with its possibly non-public
        // constructor and stored back before a listener is added.
        if (ev == null && !isDelegate) { ev = Activator.CreateInstance(mt, true); SetValue(member, owner, ev); }
        // The listener type comes from the AddListener parameter of the event's runtime type, so
        // generic UnityEvents get a handler of their matching action type.
        MethodInfo add = ev?.GetType().GetMethods().FirstOrDefault(x => x.Name == "AddListener" && x.GetParameters().Length == 1
            && typeof(Delegate).IsAssignableFrom(x.GetParameters()[0].ParameterType));
        if (add != null) add.Invoke(ev, new object[] { Handler(add.GetParameters()[0].ParameterType, act) });
        else if (isDelegate) SetValue(member, owner, Delegate.Combine((Delegate)ev, Handler(mt, act)));
        else throw new HostError(mt.Name + " has no AddListener");
    }

    // A pointer (mouse or finger) at x,y: down, drag or up on PATH, handed to the handlers of PATH or its nearest parent that has one.
    static void Pointer(List<string> a)
    {
        Need(a, 3, "pointer PATH down|drag|up x,y");
        GameObject g = Find(a[0]);
        if (!g.activeInHierarchy) throw new HostError(Unquote(a[0]) + " is inactive: it takes no pointer");
        // Each verb maps to one handler interface; any other verb is an error.
        Type h = a[1] == "down" ? typeof(IPointerDownHandler) : a[1] == "drag" ? typeof(IDragHandler) : a[1] == "up" ? typeof(IPointerUpHandler)
            : throw new HostError("pointer: expected down, drag or up, got " + a[1]);
        var at = (Vector2)Parse(a[2], typeof(Vector2));
        // A down, or the first pointer command, starts a new press at x,y; drag and up reuse it,
        // so pressPosition stays where the press began.
        if (a[1] == "down" || pointer == null) pointer = new PointerEventData(EventSystem.current) { position = at, pressPosition = at };
        // Delta is the move since the last pointer command: down at 10,10 then drag 14,13 gives
        // 4,3; on a new press it is 0,0.
        pointer.delta = at - pointer.position;
        pointer.position = at;
        // The walk goes up from PATH; at the first object with an enabled handler, every such
        // handler there gets the event and the walk stops.
        for (Transform t = g.transform; t != null; t = t.parent)
        {
            Component[] hs = t.GetComponents<Component>().Where(c => h.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)).ToArray();
            // Each of these interfaces declares a single method, so GetMethods()[0] is
            // OnPointerDown, OnDrag or OnPointerUp.
            foreach (Component c in hs) Invoke(h.GetMethods()[0], c, new object[] { pointer });
            if (hs.Length > 0) return;
        }
        throw new HostError(Unquote(a[0]) + " has no " + h.Name);
    }

    static void Click(List<string> a)
    {
        Need(a, 1, "click PATH");
        GameObject g = Find(a[0]);
        if (!g.activeInHierarchy) throw new HostError(Unquote(a[0]) + " is inactive: it cannot be clicked");
        // The object becomes the selected one before its onClick runs.
        EventSystem.current.SetSelectedGameObject(g);
        foreach (Component c in g.GetComponents<Component>())
        {
            MemberInfo m = Lookup(c.GetType(), "onClick");
            if (m == null) continue;
            MemberInfo interactable = Lookup(c.GetType(), "interactable");
            // Equals is true only for a boolean false, so a component with no interactable member,
            // or a non-bool one, counts as interactable; a disabled Behaviour does not.
            if ((c is Behaviour b && !b.enabled) || (interactable != null && Equals(GetValue(interactable, c), false)))
                throw new HostError(Unquote(a[0]) + " is not interactable");
            object ev = GetValue(m, c);
            // Only the first component with onClick is clicked: a delegate is invoked with no
            // arguments, otherwise the event's parameterless Invoke.
            if (ev is Delegate d) d.DynamicInvoke();
            else ev?.GetType().GetMethod("Invoke", Type.EmptyTypes)?.Invoke(ev, null);
            return;
        }
        throw new HostError(Unquote(a[0]) + " has no onClick");
    }

    // ---- print ----
    static void Print(List<string> a)
    {
        Need(a, 1, "print PATH [TYPE.member…] | print TYPE.member…");
        GameObject g = null;
        // A lone argument with a dot that names no object is read as a static TYPE.member; in
        // every other case the Find error stands.
        try { g = Find(a[0]); } catch (HostError) when (a.Count == 1 && a[0].Contains('.')) { }
        string value;
        // With a member the value is read and formatted; a bare PATH prints a summary such as
        // "Player: activeSelf=true position=(0.00, 1.00, 0.00) components=[Transform, Rigidbody]".
        if (g == null || a.Count > 1) value = Format(Read(g, g == null ? a[0] : a[1]));
        else value = "activeSelf=" + Format(g.activeSelf) + " position=" + g.transform.position
            + " components=" + Format(g.GetComponents<Component>().Select(c => c.GetType().Name));
        Console.WriteLine(Unquote(a[0]) + ": " + value);
    }

    // TYPE.member.member…: g's component TYPE (with g null, a static member of TYPE), then each member (or N, an item) in turn; an Animator's parameters by name too.
    static object Read(GameObject g, string spec)
    {
        string[] p = spec.Split('.');
        // The longest type prefix is tried first: "A.B.c.d" tries type "A.B.c", then "A.B", then
        // "A", so a namespaced type name wins over a shorter one.
        for (int n = p.Length - 1; n > 0; n--)
        {
            string type = string.Join(".", p.Take(n));
            Type[] statics = g == null ? Types(type, t => true) : null;
            // Without an object the type must exist and p[n] is a static member read with no
            // instance; the remaining names then start after it.
            object o = g != null ? Owner(g, type, false) : statics.Length > 0 ? GetValue(Member(statics[0], p[n]), null) : null;
            if (o == null && (g != null || statics.Length == 0)) continue;
            foreach (string name in p.Skip(g != null ? n : n + 1))
            {
                if (o == null || o is UnityEngine.Object u && u == null) throw new HostError("null has no " + name);
                // A number applied to a list or array is an index: "Inventory.items.0" reads the
                // first item; out of range is an error.
                if (o is IList l && int.TryParse(name, out int i)) { o = i >= 0 && i < l.Count ? l[i] : throw new HostError(name + " is past the end of " + Format(o)); continue; }
                MemberInfo m = Lookup(o.GetType(), name);
                // An Animator parameter is read by name only when no field or property has that
                // name.
                AnimatorControllerParameter parameter = m == null && o is Animator an ? an.parameters.FirstOrDefault(x => x.name == name) : null;
                // Float and Int parameters use their getters; every other type, triggers included,
                // is read as a bool.
                o = parameter == null ? GetValue(m ?? Member(o.GetType(), name), o) : parameter.type == AnimatorControllerParameterType.Float ? ((Animator)o).GetFloat(name)
                    : parameter.type == AnimatorControllerParameterType.Int ? ((Animator)o).GetInteger(name) : (object)((Animator)o).GetBool(name);
            }
            return o;
        }
        // A spec with no dot at all is reported as malformed rather than as missing.
        if (p.Length < 2) throw new HostError("expected TYPE.member, got " + spec);
        throw new HostError(g != null ? FullPath(g.transform) + " has no " + p[0] : "no object or static member " + spec);
    }

    static string Format(object v)
    {
        // Unity objects are checked first, with Unity's destroyed check, and shown by name.
        if (v is UnityEngine.Object o) return o == null ? "null" : o.name;
        if (v == null) return "null";
        if (v is string s) return s;
        if (v is bool b) return b ? "true" : "false";
        // Strings are handled before IEnumerable because a string is also IEnumerable of char.
        if (v is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
        // Numbers and vectors use the invariant culture, giving '.' decimals.
        if (v is IFormattable f) return f.ToString(null, Inv);
        return v.ToString();
    }

    // ---- text ----
    static List<string> Tokenize(string line)
    {
        var tokens = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (char.IsWhiteSpace(line[i])) { i++; continue; }
            // A '#' at the start of a token ends the line.
            if (line[i] == '#') break;
            int start = i, depth = 0;
            bool quoted = false;
            for (; i < line.Length; i++)
            {
                char c = line[i];
                // Inside quotes a backslash skips the next character, so \" does not close the
                // quote; the quotes stay in the token for Unquote.
                if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; continue; }
                if (c == '"') quoted = true;
                else if (c == '#') break;
                else if (c == '[' || c == '{') depth++;
                else if (c == ']' || c == '}') depth--;
                else if (depth <= 0 && char.IsWhiteSpace(c)) break;
            }
            // A backslash at the very end can leave i past the end, so the length is clamped.
            tokens.Add(line.Substring(start, Math.Min(i, line.Length) - start));
        }
        return tokens;
    }

    static string Unquote(string s)
    {
        // Only a token quoted at both ends is unquoted; \" and \\ are then unescaped.
        if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
        return s.Substring(1, s.Length - 2).Replace("\\\"", "\"").Replace("\\\\", "\\");
    }

    static double Num(string s)
    {
        // The invariant culture is used, so "1.5" reads and "1,5" does not.
        if (double.TryParse(Unquote(s), NumberStyles.Float, Inv, out double d)) return d;
        throw new HostError("not a number: " + s);
    }

    static bool Down(string s)
    {
        if (s == "down" || s == "up") return s == "down";
        throw new HostError("expected down or up, got " + s);
    }

    static KeyCode Key(string s)
    {
        s = Unquote(s).Replace(" ", "");
        // A single digit names the number-row key: "5" gives Alpha5; spaces are dropped and case
        // ignored, so "left shift" gives LeftShift.
        if (s.Length == 1 && char.IsDigit(s[0])) s = "Alpha" + s;
        // Requiring a letter first stops a bare number such as "97" being taken as a raw enum
        // value.
        if (s.Length > 0 && char.IsLetter(s[0]) && Enum.TryParse(s, true, out KeyCode k)) return k;
        throw new HostError("unknown key " + s);
    }

    static Vector3 Xyz(List<string> a) { return (Vector3)Parse(string.Join(",", a.Skip(1)), typeof(Vector3)); }

    // VALUE as the type t: number, true/false, "text", enum name, x,y,z, @PATH, @PATH:TYPE, [v v …], {field=v …}, null.
    static object Parse(string s, Type t)
    {
        // Nullable types are read as their underlying type, so int? reads like int.
        t = Nullable.GetUnderlyingType(t) ?? t;
        if (s == "null")
        {
            // null is accepted only for reference types.
            if (t.IsValueType) throw new HostError("null is not a " + t.Name);
            return null;
        }
        // Lists and @ references are recognised before unquoting, so quoted text never becomes
        // one.
        if (s.StartsWith("[")) return ParseList(s, t);
        if (s.StartsWith("@")) return Ref(s.Substring(1), t);
        string x = Unquote(s);
        if (t == typeof(string)) return x;
        // An object-typed target gets whatever type Infer guesses.
        if (t == typeof(object)) return Infer(s);
        try
        {
            // Braces build a plain object, but never a component or GameObject, which can only be
            // referred to with @.
            if (s.StartsWith("{") && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) return Row(s, t);
            if (t == typeof(bool)) return bool.Parse(x);
            if (t == typeof(LayerMask))
                return (LayerMask)(double.TryParse(x, NumberStyles.Float, Inv, out double number) ? (int)number
                    : x.Split(',').Aggregate(0, (mask, n) => mask | 1 << (LayerMask.NameToLayer(n) is int l && l >= 0 ? l : throw new HostError("no layer " + n))));
            // Enums take a number or a case-insensitive name.
            if (t.IsEnum) return double.TryParse(x, NumberStyles.Float, Inv, out double number) ? Enum.ToObject(t, (long)number) : Enum.Parse(t, x, true);
            // Primitives go through Num then Convert, which rounds: "3.7" read as int gives 4.
            if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(Num(x), t, Inv);
            if (typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) return Asset(x, t);
            float[] v = x.Split(',').Select(p => (float)Num(p)).ToArray();
            int n = v.Length;
            if (t == typeof(Vector2) && n == 2) return new Vector2(v[0], v[1]);
            // Two numbers make a Vector3 with z = 0; a Color with three numbers gets alpha 1.
            if (t == typeof(Vector3) && (n == 2 || n == 3)) return new Vector3(v[0], v[1], n == 3 ? v[2] : 0f);
            if (t == typeof(Vector4) && (n == 3 || n == 4)) return new Vector4(v[0], v[1], v[2], n == 4 ? v[3] : 0f);
            if (t == typeof(Color) && (n == 3 || n == 4)) return new Color(v[0], v[1], v[2], n == 4 ? v[3] : 1f);
            if (t == typeof(Quaternion) && n == 4) return new Quaternion(v[0], v[1], v[2], v[3]);
            // Three numbers for a Quaternion are Euler angles in degrees; four are its raw x, y,
            // z, w.
            if (t == typeof(Quaternion) && n == 3) return Quaternion.Euler(v[0], v[1], v[2]);
        }
        catch (Exception e) when (!(e is HostError)) { }
        throw new HostError("cannot read " + s + " as " + t.Name);
    }

    // An asset (clip, material, sprite…) is not in the scene: a new one stands for it. NAME, NAME:a,b… or a,b…: its name, its constructor's arguments (a clip's: its length in seconds).
    static UnityEngine.Object Asset(string x, Type t)
    {
        // The last colon splits name from arguments: "Hit:0.5" gives name Hit and args [0.5],
        // "1,2" gives an empty name and args [1,2], "Hit" gives a name and no args.
        int colon = x.LastIndexOf(':');
        string name = colon >= 0 ? x.Substring(0, colon) : x.Contains(',') ? "" : x;
        string[] args = colon >= 0 ? x.Substring(colon + 1).Split(',') : x.Contains(',') ? x.Split(',') : new string[0];
        UnityEngine.Object asset = null;
        // An AudioClip with one argument is that many seconds of mono at 44100 Hz: 0.5 gives 22050
        // samples.
        if (t == typeof(AudioClip) && args.Length == 1) asset = AudioClip.Create(name, (int)Math.Round(Num(args[0]) * 44100), 1, 44100, false);
        else if (args.Length == 0) asset = (UnityEngine.Object)Activator.CreateInstance(t, true);
        else foreach (ConstructorInfo c in t.GetConstructors().Where(c => c.GetParameters().Length == args.Length))
            {
                try { asset = (UnityEngine.Object)c.Invoke(c.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray()); break; }
                catch (HostError) { }
            }
        if (asset == null) throw new HostError(t.Name + " has no constructor taking " + string.Join(",", args));
        asset.name = name;
        return asset;
    }

    // {field=VALUE …}: a new plain object (a [Serializable] row or struct) with those fields, each read as set reads it.
    static object Row(string s, Type t)
    {
        if (!s.EndsWith("}")) throw new HostError("no closing } in " + s);
        // The object is boxed, so for a struct the fields set below land on the box that is
        // returned.
        object o = Activator.CreateInstance(t, true);
        // Fields are split like a command line, so a field value with spaces inside [..] or quotes
        // stays whole.
        foreach (string f in Tokenize(s.Substring(1, s.Length - 2)))
        {
            // The first '=' splits name from value, so the value may itself hold '='.
            int eq = f.IndexOf('=');
            if (eq <= 0) throw new HostError("expected field=VALUE, got " + f);
            MemberInfo m = Member(t, f.Substring(0, eq));
            SetValue(m, o, Parse(f.Substring(eq + 1), TypeOf(m)));
        }
        return o;
    }

    static object Infer(string s)
    {
        if (s.StartsWith("\"")) return Unquote(s);
        if (s == "true" || s == "false") return s == "true";
        // Whole numbers become int before float is tried: "3" gives 3, "3.5" gives 3.5f.
        if (int.TryParse(s, NumberStyles.Integer, Inv, out int i)) return i;
        if (double.TryParse(s, NumberStyles.Float, Inv, out double d)) return (float)d;
        string[] parts = s.Split(',');
        // Two to four comma numbers become a Vector2, Vector3 or Vector4; anything else stays as
        // its raw text.
        if (parts.Length >= 2 && parts.Length <= 4 && parts.All(p => double.TryParse(p, NumberStyles.Float, Inv, out d)))
            return Parse(s, parts.Length == 2 ? typeof(Vector2) : parts.Length == 3 ? typeof(Vector3) : typeof(Vector4));
        return s;
    }

    static object ParseList(string s, Type t)
    {
        if (!s.EndsWith("]")) throw new HostError("no closing ] in " + s);
        // The element type is the array's, or the first generic argument of the list type.
        Type e = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
        if (e == null) throw new HostError(t.Name + " is not an array or list");
        object[] items = Tokenize(s.Substring(1, s.Length - 2)).Select(x => Parse(x, e)).ToArray();
        if (t.IsArray)
        {
            Array arr = Array.CreateInstance(e, items.Length);
            for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
            return arr;
        }
        // An interface such as IList<T> gets a new List<T>; any other type is created itself and
        // must implement IList.
        var list = (IList)Activator.CreateInstance(t.IsInterface ? typeof(List<>).MakeGenericType(e) : t);
        foreach (object o in items) list.Add(o);
        return list;
    }

    // @PATH: the object, or its component when t is a component type; @PATH:TYPE: that component.
    static object Ref(string s, Type t)
    {
        int colon = s.LastIndexOf(':');
        GameObject g = Find(colon < 0 ? s : s.Substring(0, colon));
        // Without TYPE, t decides: the object itself when t accepts a GameObject, otherwise its
        // component of type t.
        object v = colon >= 0 ? Owner(g, s.Substring(colon + 1)) : t.IsInstanceOfType(g) ? g : (object)g.GetComponent(t);
        // A missing component, or a named one that is not a t, is rejected.
        if (v == null || !t.IsInstanceOfType(v)) throw new HostError("@" + s + " is not a " + t.Name);
        return v;
    }
}
