/*
 * Drives the game's scripts from text commands. The constructor loads the data files into an asset
 * table keyed by field name and builds the Loading scene. Run then reads one command per line,
 * runs it through Execute and steps the engine for the number of frames that command asks for.
 * Scenes are built from the indented specs in Scenes: BuildLines expands repeated lines, Create
 * makes each object with its components, and Wire fills each game script's inspector fields from
 * the asset table or from objects found by name through Lookup and Nearest. Engine calls Build
 * back at the end of any frame in which a script loads a scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using StbImageSharp;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The example host: it plays the engine's part. It loads the game data, builds each scene the
/// scripts load, wires the scripts' fields, runs frames and turns command lines into input.
/// </summary>
public class Host
{
    /// <summary>
    /// Each stepped frame moves the clock forward by one thirtieth of a second, and wait turns
    /// seconds into frames with this value, so wait 1 runs 30 frames.
    /// </summary>
    const float FrameTime = 1f / 30f;
    readonly TextWriter output;
    /// <summary>
    /// Keys are field names: Wire gives an entry to any inspector field with the same name before
    /// it tries any scene lookup, so these keys must match the scripts' field names exactly.
    /// </summary>
    readonly Dictionary<string, object> assets = new Dictionary<string, object>();
    /// <summary>
    /// Public types of the game assembly and of the engine assembly, keyed by short name, resolve
    /// the component words in scene specs; ToDictionary throws while the type initializes if two
    /// public types share a name.
    /// </summary>
    static readonly Dictionary<string, Type> types = typeof(GameManager).Assembly.GetTypes()
        .Concat(typeof(GameObject).Assembly.GetTypes()).Where(t => t.IsPublic).ToDictionary(t => t.Name);

    public Host(string dataDir, string prefsFile, TextWriter output)
    {
        this.output = output;
        // Engine state is static, so objects, timers, clock and input left by an earlier Host are
        // cleared before this one registers itself.
        Engine.Reset();
        Engine.Output = output;
        // Registering Build here means a scene load requested by any script reaches this host once
        // the requesting frame has finished.
        Engine.SceneBuilder = Build;
        // Setting the path reloads the preferences from that file, or starts them empty when the
        // path is null or the file does not exist.
        PlayerPrefs.FilePath = prefsFile;
        for (int i = 1; i <= 3; i++)
        {
            // The three XML files map in order to txtAsset1, txtAsset2 and txtAsset3; a missing
            // file makes the constructor throw.
            string file = Path.Combine(dataDir, new[] { "normal.xml", "story.xml", "storymap.xml" }[i - 1]);
            assets["txtAsset" + i] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(file) };
        }
        assets["texNormal"] = LoadPng(Path.Combine(dataDir, "normal.png"));
        Texture2D story = LoadPng(Path.Combine(dataDir, "story.png"));
        // All four list entries are the same texture object, so any change to one entry's pixels
        // shows in all of them.
        assets["texStoryList"] = new List<Texture2D> { story, story, story, story };
        foreach (string clip in new[] { "clipButton", "clipBlockTouch", "clipHint", "clipWrong", "clipGameFail", "clipGameSuccess" })
            assets[clip] = new AudioClip { name = clip };
        // The field receives an array of twelve elements that are all null.
        assets["bgList"] = new Sprite[12];
        // Blank placeholders for the art that does not ship, in the sizes the scripts read.
        foreach ((string name, int size) in new[] { ("texAlpha", 80), ("q5", 80), ("q6", 67), ("q8", 50), ("q9", 45),
            ("gameXIcon101", 45), ("gameXIcon102", 45), ("gameXIcon151", 30), ("gameXIcon152", 30), ("gameXIcon201", 22), ("gameXIcon202", 22) })
            assets[name] = new Texture2D(size, size) { name = name };
        // Building Loading activates its roots, which runs their Awake now; their Start waits for
        // the first stepped frame.
        Build("Loading");
    }

    static Texture2D LoadPng(string file)
    {
        // Decoding always yields four bytes per pixel in red, green, blue, alpha order, which the
        // index arithmetic below relies on.
        ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
        var colors = new Color[image.Width * image.Height];
        for (int y = 0; y < image.Height; y++)
            for (int x = 0; x < image.Width; x++)
            {
                // Byte offset of pixel (x, y) in the top-down decoded data: in a 10-pixel-wide
                // image, pixel (3, 2) starts at 4 * 23 = 92.
                int i = 4 * (y * image.Width + x);
                // Rows are flipped so that row 0 is the bottom, as in the engine.
                colors[(image.Height - 1 - y) * image.Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
            }
        var tex = new Texture2D(image.Width, image.Height) { name = Path.GetFileName(file) };
        tex.SetPixels(colors);
        return tex;
    }

    /// <summary>Reads commands until quit, the end of input or the game quitting; one frame runs after each.</summary>
    public void Run(TextReader input)
    {
        // The quit flag is checked before each read, so a quit requested by the game stops the
        // loop without consuming more input.
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "quit") break;
            if (line.Length == 0) continue;
            // The screen is read once its frame has run, so it shows what that frame drew.
            if (line == "screen") Engine.Step(FrameTime);
            // This count applies only when Execute throws: one frame for ordinary commands, none
            // for screen, because its frame has already run.
            int frames = line == "screen" ? 0 : 1;
            try { frames = Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { output.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
            // A quit raised partway through a wait stops the remaining frames.
            for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Step(FrameTime);
        }
    }

    /// <summary>
    /// Runs one command and returns how many frames Run should step afterwards; a missing argument
    /// throws an index exception, which Run reports as an error.
    /// </summary>
    int Execute(string[] a)
    {
        switch (a[0])
        {
            case "call":
                GameObject target = Find(a[1]);
                // An optional fourth token becomes the single argument: true or false becomes a
                // bool, and any other word becomes the object found by that name, which throws if
                // no such object exists.
                object[] args = a.Length < 4 ? new object[0] : new object[] { a[3] == "true" || a[3] == "false" ? (object)(a[3] == "true") : Find(a[3]) };
                MethodInfo method = null;
                // The first script with a public instance method of that name and parameter count
                // wins; method is assigned inside the predicate, so after the search it holds the
                // match for that script.
                MonoBehaviour script = target.GetComponents<MonoBehaviour>().FirstOrDefault(b =>
                    (method = b.GetType().GetMethod(a[2], BindingFlags.Public | BindingFlags.Instance)) != null && method.GetParameters().Length == args.Length);
                if (script == null) throw new Exception($"no method {a[2]} on {a[1]}");
                method.Invoke(script, args);
                return 1;
            case "pointer":
                // Parsing with the invariant culture makes 12.5 read the same on every locale.
                Input.mousePosition = new Vector3(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture), 0);
                return 1;
            case "mouse":
                // down, drag and up choose the mouse message sent to every script on the named
                // object; any other word throws KeyNotFoundException.
                Find(a[2]).SendMessage(new Dictionary<string, string> { ["down"] = "OnMouseDown", ["drag"] = "OnMouseDrag", ["up"] = "OnMouseUp" }[a[1]]);
                return 1;
            case "drag":
                var data = new PointerEventData();
                // Climbs from the named object through its parents and gives the event only to the
                // first object that has a handler of the requested kind; each command passes a
                // new, empty PointerEventData.
                for (Transform t = Find(a[2]).transform; t != null; t = t.parent)
                {
                    if (a[1] == "begin" && t.GetComponents<IBeginDragHandler>().FirstOrDefault() is IBeginDragHandler b) { b.OnBeginDrag(data); break; }
                    if (a[1] == "move" && t.GetComponents<IDragHandler>().FirstOrDefault() is IDragHandler d) { d.OnDrag(data); break; }
                    if (a[1] == "end" && t.GetComponents<IEndDragHandler>().FirstOrDefault() is IEndDragHandler e) { e.OnEndDrag(data); break; }
                }
                return 1;
            case "touch":
                // The touch sits at the object's world position; any phase word other than began
                // makes an ending touch, which AddTouch pairs with a held finger at that same
                // position.
                Input.AddTouch(new Touch { position = Find(a[2]).transform.position, phase = a[1] == "began" ? TouchPhase.Began : TouchPhase.Ended });
                return 1;
            case "key":
                // The key name must match a KeyCode member exactly, as in key Escape, because this
                // Enum.Parse overload is case sensitive.
                Input.PressKey(Enum.Parse<KeyCode>(a[1]));
                return 1;
            case "wait":
                // Seconds become frames rounded to the nearest whole number: wait 0.5 gives 0.5 /
                // (1/30) = 15 frames, and wait 0.01 gives 0.3, which rounds to no frames.
                return (int)Math.Round(double.Parse(a[1], CultureInfo.InvariantCulture) / FrameTime);
            case "screen":
                // Prints every enabled Text on an active object, depth first from each root in
                // root order, as path = text with newlines escaped; no frame follows, because Run
                // stepped one before this command.
                foreach (GameObject root in Engine.Roots)
                    foreach (GameObject go in Engine.Tree(root).Where(g => g.activeInHierarchy))
                        foreach (Text text in go.GetComponents<Text>().Where(t => t.enabled))
                            output.WriteLine(PathOf(go) + " = " + text.text.Replace("\n", "\\n"));
                return 0;
            default:
                throw new Exception("unknown command " + a[0]);
        }
    }

    /// <summary>
    /// Slash-joined names from the root down, a form that Find accepts back.
    /// </summary>
    static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    /// <summary>An object by name (the nearest to the first root) or by a path whose first part is such a name.</summary>
    public static GameObject Find(string path) => Lookup(null, path, Engine.Roots) ?? throw new Exception("no object " + path);

    /// <summary>The first part of the path nearest to from (then to the first root), and the rest below it.</summary>
    static GameObject Lookup(GameObject from, string path, IEnumerable<GameObject> roots)
    {
        string[] parts = path.Split('/', 2);
        GameObject go = null;
        // Climbs from the starting object through its ancestors and searches each ancestor's
        // subtree breadth first, so a match inside a closer subtree wins over a more distant one.
        for (Transform t = from?.transform; t != null && go == null; t = t.parent) go = Nearest(t.gameObject, parts[0]);
        // Falls back to the roots, in order, when nothing near the start matched or no start was
        // given.
        go ??= roots.Select(r => Nearest(r, parts[0])).FirstOrDefault(g => g != null);
        // The rest of the path must match child by child below the found object, with no searching
        // at deeper levels.
        if (go != null && parts.Length > 1) go = go.transform.Find(parts[1])?.gameObject;
        return go;
    }

    /// <summary>Breadth first below (and at) from, so the nearest object of that name wins.</summary>
    static GameObject Nearest(GameObject from, string name)
    {
        // Breadth first means a name found at depth 1 wins over a name found at depth 3, even when
        // the deeper one comes first in child order.
        var queue = new Queue<Transform>(new[] { from.transform });
        while (queue.Count > 0)
        {
            Transform t = queue.Dequeue();
            if (t.name == name) return t.gameObject;
            for (int i = 0; i < t.childCount; i++) queue.Enqueue(t.GetChild(i));
        }
        return null;
    }

    /// <summary>
    /// An unknown name is reported and nothing is built; when Engine calls this method, the
    /// non-persistent roots are already destroyed, so only persistent objects remain.
    /// </summary>
    void Build(string scene)
    {
        if (!Scenes.Specs.TryGetValue(scene, out string spec))
        {
            output.WriteLine("error: no scene " + scene);
            return;
        }
        var roots = new List<GameObject>();
        // Each non-blank line becomes (depth, text), where depth is the number of leading spaces
        // divided by two, so an indent of three spaces also counts as depth 1.
        var lines = spec.Split('\n').Where(l => l.Trim().Length > 0).Select(l => (depth: (l.Length - l.TrimStart().Length) / 2, text: l.Trim())).ToList();
        BuildLines(lines, 0, lines.Count, null, roots);
        // Wiring covers the whole new tree while its roots are still inactive, so every script's
        // fields are set before any Awake runs.
        foreach (GameObject go in roots.SelectMany(Engine.Tree))
        {
            // Only scripts from the game's assembly are wired; engine components such as Animator
            // keep their own fields.
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>().Where(s => s.GetType().Assembly == typeof(GameManager).Assembly))
                Wire(script, roots);
            if (go.GetComponent<Animator>() is Animator animator)
                animator.clipEvents["start_t"] = new List<(string, float)> { ("HintAniEnd", 0.5f) };
            // Each AudioSource in the scene gets its own new clip named bgm.
            if (go.GetComponent<AudioSource>() is AudioSource audio) audio.clip = new AudioClip { name = "bgm" };
        }
        output.WriteLine("[scene] " + scene);
        // Roots were created inactive, so no Awake ran while building or wiring; activating them
        // here awakes each whole tree.
        foreach (GameObject root in roots) root.SetActive(true);
    }

    /// <summary>
    /// Builds the lines from index from up to, but not including, index to under parent; the lines
    /// after a line that are deeper than it are its children, and they are built again under each
    /// repeat copy.
    /// </summary>
    void BuildLines(List<(int depth, string text)> lines, int from, int to, Transform parent, List<GameObject> roots)
    {
        for (int i = from; i < to; i++)
        {
            int end = i + 1;
            while (end < to && lines[end].depth > lines[i].depth) end++;
            string text = lines[i].text;
            // Only a brace in the first token, the object name, makes the line repeat.
            Match repeat = Regex.Match(text.Split(' ')[0], @"\{([^}]*)\}");
            Match range = Regex.Match(repeat.Groups[1].Value, @"^(\d+)-(\d+)$");
            // A range a-b gives b - a + 1 numbers, so {1-4} yields 1, 2, 3 and 4; any other brace
            // splits on the bar, so {U|D|L|R} yields four copies; a line with no brace yields one
            // copy with an empty value.
            string[] values = !repeat.Success ? new[] { "" } : !range.Success ? repeat.Groups[1].Value.Split('|')
                : Enumerable.Range(int.Parse(range.Groups[1].Value), int.Parse(range.Groups[2].Value) - int.Parse(range.Groups[1].Value) + 1).Select(n => n.ToString()).ToArray();
            for (int n = 0; n < values.Length; n++)
            {
                string line = repeat.Success ? text.Remove(repeat.Index, repeat.Length).Insert(repeat.Index, values[n]) : text;
                // Every remaining brace picks the alternative at the copy's index: in
                // Btn_{U|D|L|R} ... @{0|0|-60|60},{60|-60|0|0}, copy 2 is Btn_L at @-60,0; a brace
                // with fewer alternatives than there are copies throws.
                line = Regex.Replace(line, @"\{([^}]*)\}", m => m.Groups[1].Value.Split('|')[n]);
                GameObject go = Create(line.Split(' '), parent);
                if (parent == null) roots.Add(go);
                // Children are built under every copy, so list_{1-2} with ListOne_{1-15} below it
                // makes 30 ListOne objects.
                BuildLines(lines, i + 1, end, go.transform, roots);
            }
            // Skips past the children that the recursive call has already built.
            i = end - 1;
        }
    }

    static GameObject Create(string[] tokens, Transform parent)
    {
        var go = new GameObject(tokens[0]);
        // Roots start inactive so that no Awake runs before Build has wired and activated them;
        // children are parented and stay active unless marked with a minus sign.
        if (parent == null) go.SetActive(false);
        else go.transform.SetParent(parent);
        foreach (string token in tokens.Skip(1))
        {
            // Parses the numbers after the first character, and any part that fails to parse
            // becomes 0: @600,40 gives [600, 40].
            float[] v = token.Length > 1 ? token.Substring(1).Split(',').Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray() : null;
            if (token == "-") go.SetActive(false);
            else if (token[0] == '@') go.transform.localPosition = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            else if (token[0] == '#') ((RectTransform)go.transform).sizeDelta = new Vector2(v[0], v[1]);
            else typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(types[token]).Invoke(go, null);
        }
        return go;
    }

    /// <summary>
    /// Sets a script's inspector fields: data by field name, objects named after the field (the
    /// nearest one), list elements named field_1, field_2, ...; a script reference with no such
    /// object takes the scene's one script of that type.
    /// </summary>
    void Wire(MonoBehaviour script, List<GameObject> roots)
    {
        // Walks the script's class chain down to MonoBehaviour and takes the fields each level
        // declares, so inherited private serialized fields are wired too.
        for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields the inspector would show are wired: public fields or fields marked
                // SerializeField, excluding any marked HideInInspector.
                if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<HideInInspector>() != null) continue;
                // When an asset's key matches the field name, the asset wins over any scene
                // object.
                if (assets.TryGetValue(f.Name, out object asset)) { f.SetValue(script, asset); continue; }
                // The alias for the declaring type and field is tried first, then the one for
                // *.field, and the field name is used when neither exists; Sub11Manager.objList
                // therefore looks for Set_1, Set_2 and so on.
                if (!Scenes.Aliases.TryGetValue(type.Name + "." + f.Name, out string name) && !Scenes.Aliases.TryGetValue("*." + f.Name, out name))
                    name = f.Name;
                // Element type of an array or of a List<T>, and null for any other field type.
                Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : null;
                if (element != null && (element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element)))
                {
                    var items = new List<object>();
                    // Collects name_1, name_2 and so on until the first number that finds nothing;
                    // with no name_1 the field gets an empty collection, not null.
                    for (object item; (item = Resolve(script.gameObject, name + "_" + (items.Count + 1), element, roots)) != null;) items.Add(item);
                    IList list = f.FieldType.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < items.Count; i++)
                        if (list is Array array) array.SetValue(items[i], i); else list.Add(items[i]);
                    f.SetValue(script, list);
                }
                else if (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    object value = Resolve(script.gameObject, name, f.FieldType, roots);
                    // A missing reference to one of the game's own script types falls back to the
                    // single instance in the new scene; SingleOrDefault throws if there are two.
                    if (value == null && f.FieldType.Assembly == typeof(GameManager).Assembly)
                        value = roots.SelectMany(Engine.Tree).Select(g => g.GetComponent(f.FieldType)).SingleOrDefault(c => c != null);
                    // Unresolved fields are reported and then set to null.
                    if (value == null) output.WriteLine($"error: nothing for {type.Name}.{f.Name}");
                    f.SetValue(script, value);
                }
            }
    }

    static object Resolve(GameObject from, string path, Type type, List<GameObject> roots)
    {
        GameObject go = Lookup(from, path, roots);
        // A found object that lacks the requested component gives null, the same result as an
        // object that was not found.
        return go == null || type == typeof(GameObject) ? go : go.GetComponent(type);
    }
}
