// Stand-in for the Unity player that runs the app: builds the scene (SceneBuilder), runs frames on the
// game clock and takes typed commands from standard input. Not Unity. Settings: HANZI_SERVER and
// WX_API_HOST (the server stand-in), HANZI_DATA (folder of the working databases, default ./.data),
// WX_OPENID (the WeChat identity the plugin stand-in logs in as). Options: --lang cn|en|tw, --entry.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every frame moves the game clock on by a fixed 0.05 s, whereas Unity's frame time varies
    /// from frame to frame.
    /// </summary>
    const float FrameTime = 0.05f;
    static SceneBuilder builder;

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;
        int lang = Array.IndexOf(args, "--lang");
        if (lang >= 0)
        {
            Application.systemLanguage = args[lang + 1] switch
            {
                "en" => SystemLanguage.English,
                "tw" => SystemLanguage.ChineseTraditional,
                _ => SystemLanguage.ChineseSimplified,
            };
        }
        string data = Environment.GetEnvironmentVariable("HANZI_DATA") ?? Path.Combine(Environment.CurrentDirectory, ".data");
        builder = new SceneBuilder();
        EngineHost.Load(args.Contains("--entry") ? SceneBuilder.BuildEntry() : builder.Build(data));
        EngineHost.Tick(FrameTime);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    static void Run(string line)
    {
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1] : null;
        switch (parts[0])
        {
            case "click":
                var target = Find(arg);
                var button = target.GetComponent<Button>();
                // The listeners run even when the button is not interactable. Unity's Button
                // ignores clicks on a button that is not interactable.
                if (button != null) button.onClick.Invoke();
                else Toggle(target.GetComponent<Toggle>() ?? throw new Exception(arg + " is not a button"));
                break;
            case "toggle":
                Toggle(Find(arg).GetComponent<Toggle>() ?? throw new Exception(arg + " is not a toggle"));
                break;
            case "type":
                var input = Find(arg).GetComponent<InputField>() ?? throw new Exception(arg + " is not an input field");
                input.text = parts.Length > 2 ? parts[2] : "";
                input.onEndEdit.Invoke(input.text);
                break;
            case "slide":
                var bar = Find(arg).GetComponent<ValueControl>() ?? throw new Exception(arg + " is not a slider");
                builder.Drags.TryGetValue(bar, out var drag);
                drag.down?.Invoke();
                bar.value = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
                drag.up?.Invoke();
                break;
            case "wait":
                float until = EngineHost.Time + float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
                while (EngineHost.Time < until - 1e-4f) EngineHost.Tick(FrameTime);
                return;
            case "back":
                var shownWeb = ShownWebView();
                if (shownWeb != null) shownWeb.PressBack();
                else EngineHost.PressBack();
                break;
            case "web":
                (ShownWebView() ?? throw new Exception("no web view is shown")).ReceiveMessage(arg);
                break;
            case "tap":
                EngineHost.Tap(float.Parse(arg), float.Parse(parts[2]));
                break;
            case "show":
                Show();
                return;
            default:
                throw new Exception("unknown command " + parts[0] + " (click, type, toggle, slide, wait, back, web, tap, show, quit)");
        }
        EngineHost.Tick(FrameTime);
    }

    static void Toggle(Toggle toggle)
    {
        // A toggle in a group is always set on, as a Unity click does when the group does not
        // allow switching off. The group's allow-switch-off setting is not read here.
        toggle.isOn = toggle.group != null || !toggle.isOn;
    }

    static UniWebView ShownWebView()
    {
        return EngineHost.AllObjects().Select(g => g.GetComponent<UniWebView>()).LastOrDefault(w => w != null && w.Shown);
    }

    /// <summary>PATH names objects by name from the view down; NAME#N takes the Nth of that name.</summary>
    static GameObject Find(string path)
    {
        if (path == null) throw new Exception("a path is needed");
        GameObject current = null;
        foreach (var segment in path.Split('/'))
        {
            int hash = segment.LastIndexOf('#');
            string name = hash > 0 ? segment.Substring(0, hash) : segment;
            int index = hash > 0 ? int.Parse(segment.Substring(hash + 1)) : 0;
            var candidates = current == null
                ? EngineHost.AllObjects().Where(g => g.activeInHierarchy && g.name == name).ToList()
                : Children(current).Where(g => g.activeInHierarchy && g.name == name).ToList();
            if (current != null && candidates.Count == 0)
                candidates = Descendants(current).Where(g => g.activeInHierarchy && g.name == name).ToList();
            if (index >= candidates.Count) throw new Exception("no active object " + path);
            current = candidates[index];
        }
        return current;
    }

    static IEnumerable<GameObject> Children(GameObject go) { return go.transform.children().Select(t => t.gameObject); }

    static IEnumerable<GameObject> Descendants(GameObject go) { return Children(go).SelectMany(c => new[] { c }.Concat(Descendants(c))); }

    /// <summary>Prints the active screens with their texts, inputs, toggles, images and set heights, then web views and audio.</summary>
    static void Show()
    {
        foreach (var view in EngineHost.AllObjects().Where(g => g.activeInHierarchy && g.GetComponent<View>() != null))
        {
            Console.WriteLine("[screen] " + view.name);
            Describe(view, view.name);
        }
        foreach (var web in EngineHost.AllObjects().Select(g => g.GetComponent<UniWebView>()).Where(w => w != null))
            Console.WriteLine("[web] " + web.Url + (web.Shown ? " shown" : " hidden") + " x=" + web.Frame.x);
        var music = AudioManager.Instance?.bgAudioSource;
        if (music != null) Console.WriteLine("[music] " + (music.isPlaying ? "playing" : "stopped") + " volume=" + music.volume + " mute=" + music.mute);
        foreach (var shot in EngineHost.AllObjects().Where(g => g.name == "One shot audio"))
            Console.WriteLine("[audio] " + shot.GetComponent<AudioSource>().clip.name);
        if (Application.loadedLevelName != null) Console.WriteLine("[level] " + Application.loadedLevelName);
    }

    static void Describe(GameObject parent, string path)
    {
        var children = Children(parent).Where(c => c.activeSelf).ToList();
        foreach (var child in children)
        {
            if (child.GetComponent<View>() != null) continue;
            string name = child.name;
            int same = children.Count(c => c.name == name);
            if (same > 1) name += "#" + children.Where(c => c.name == child.name).ToList().IndexOf(child);
            string childPath = path + "/" + name;
            string what = What(child);
            Console.WriteLine("  " + childPath + (what.Length > 0 ? ": " + what : ""));
            Describe(child, childPath);
        }
    }

    static string What(GameObject go)
    {
        var parts = new List<string>();
        if (go.GetComponent<Text>() is Text text) parts.Add("\"" + text.text + "\"");
        if (go.GetComponent<InputField>() is InputField input) parts.Add("[" + input.text + "]");
        if (go.GetComponent<Toggle>() is Toggle toggle) parts.Add(toggle.isOn ? "(on)" : "(off)");
        if (go.GetComponent<ValueControl>() is ValueControl bar) parts.Add("=" + bar.value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
        if (go.GetComponent<Button>() != null) parts.Add("<button>");
        if (go.transform.sizeDelta.y != 0) parts.Add("height=" + go.transform.sizeDelta.y);
        if (go.GetComponent<Image>() is Image image)
            parts.Add(image.sprite == null ? "<no image>" : "<image " + image.sprite.name + " " + image.sprite.texture.width + "x" + image.sprite.texture.height + ">");
        if (go.GetComponent<Spine.Unity.SkeletonGraphic>() is Spine.Unity.SkeletonGraphic spine && spine.AnimationState.Current != null)
            parts.Add("animation " + spine.AnimationState.Current.Animation);
        if (go.GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>() is RenderHeads.Media.AVProVideo.MediaPlayer player && player.VideoPath != null)
            parts.Add("video " + player.VideoPath + " " + (player.GetCurrentTimeMs() / 1000).ToString("0.0") + "s/" + (player.GetDurationMs() / 1000) + "s" + (player.IsPlaying() ? " playing" : " paused"));
        return string.Join(" ", parts);
    }
}
