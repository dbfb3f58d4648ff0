// Stand-in for the app's Unity scene and prefabs: builds in code what the scene file would hold, every
// view with its ViewIndex and serialized fields, the item prefabs, the managers, the two databases and
// the start component, with the Inspector's event wiring. Not Unity: a plain tree of stand-in objects.
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SimpleSQL;

public class SceneBuilder
{
    /// <summary>TextExtra labels of each view, named by their static-database keys.</summary>
    static readonly Dictionary<string, string[]> labels = new Dictionary<string, string[]>
    {
        { "Home", new[] { "1101", "1102", "1103", "1104", "1107", "1108", "1109", "1110", "1111", "1112", "1113" } },
        { "LoginPrompt", new[] { "1302", "1301" } },
        { "ChallengePrompt", new[] { "1906" } },
        { "Prompt", new[] { "1907", "1308" } },
        { "Login", new[] { "1301", "1303", "1304", "1306" } },
        { "Register", new[] { "1303", "1307", "1406", "1407" } },
        { "Password", new[] { "1304", "1307", "1308" } },
        { "BindPhone", new[] { "1305", "1307", "1308" } },
        { "Service", new[] { "1406" } },
        { "Policy", new[] { "1407" } },
        { "Course", new[] { "1114" } },
        { "WorldChallenge", new[] { "1101", "1108", "1109", "1110", "1111", "1112", "1113" } },
        { "Act1", new[] { "1901", "1905" } },
        { "Act2", new[] { "1902", "1905" } },
        { "Act3", new[] { "1903", "1905" } },
        { "Act4", new[] { "1904", "1905" } },
        { "FontLib", new[] { "1102", "1205", "1206" } },
        { "FontDetail", new[] { "1202", "1203", "1204" } },
        { "WXShare", new[] { "1701", "1702", "1703", "1206" } },
        { "Message", new[] { "1104", "1601", "1602" } },
        { "MessageDetail", new[] { "1104" } },
        { "Setting", new[] { "1107", "1501", "1502" } },
        { "PersonalCenter", new[] { "1401", "1409", "1406", "1405", "1408" } },
        { "PersonalInfo", new[] { "1402" } },
        { "PersonalAvatar", new[] { "1403", "1308" } },
        { "Phone", new[] { "1409", "1308", "1206" } },
        { "AboutUs", new[] { "1405" } },
    };

    /// <summary>The single TextExtra fields: a format string filled by the script.</summary>
    static readonly Dictionary<string, string> formats = new Dictionary<string, string> { { "playTimes", "1201" }, { "phone", "1404" } };

    static readonly Dictionary<ViewIndex, Type> views = new Dictionary<ViewIndex, Type>
    {
        { ViewIndex.Start, typeof(StartView) }, { ViewIndex.Home, typeof(HomeView) }, { ViewIndex.Course, typeof(CourseView) },
        { ViewIndex.Vedio, typeof(VedioView) }, { ViewIndex.WorldChallenge, typeof(WorldChallengeView) }, { ViewIndex.MiniGame, typeof(MiniGameView) },
        { ViewIndex.Act1, typeof(Act1View) }, { ViewIndex.Act2, typeof(Act2View) }, { ViewIndex.Act3, typeof(Act3View) }, { ViewIndex.Act4, typeof(Act4View) },
        { ViewIndex.FontLib, typeof(FontLibView) }, { ViewIndex.FontDetail, typeof(FontDetailView) }, { ViewIndex.WXShare, typeof(WXShareView) },
        { ViewIndex.Mall, typeof(MallView) }, { ViewIndex.Message, typeof(MessageView) }, { ViewIndex.MessageDetail, typeof(MessageDetailView) },
        { ViewIndex.Setting, typeof(SettingView) }, { ViewIndex.PersonalCenter, typeof(PersonalCenterView) }, { ViewIndex.PersonalInfo, typeof(PersonalInfo) },
        { ViewIndex.PersonalAvatar, typeof(PersonalAvatarView) }, { ViewIndex.Phone, typeof(PhoneView) }, { ViewIndex.AboutUs, typeof(AboutUsView) },
        { ViewIndex.Login, typeof(LoginView) }, { ViewIndex.Register, typeof(RegisterView) }, { ViewIndex.Password, typeof(PasswordView) },
        { ViewIndex.BindPhone, typeof(BindPhoneView) }, { ViewIndex.Service, typeof(ServiceView) }, { ViewIndex.Policy, typeof(PolicyView) },
        { ViewIndex.LoginPrompt, typeof(LoginPromptView) }, { ViewIndex.ChallengePrompt, typeof(ChallengePromptView) },
        { ViewIndex.Prompt, typeof(PromptView) }, { ViewIndex.FadePrompt, typeof(FadePromptView) }, { ViewIndex.Wait, typeof(WaitView) },
    };

    readonly Font[] fonts = { new Font("SourceHanSansSC"), new Font("Arial"), new Font("SourceHanSansTC") };
    readonly Dictionary<string, object> shared = new Dictionary<string, object>();

    /// <summary>Slider drags wired in the Inspector: pointer down and up.</summary>
    public Dictionary<ValueControl, (UnityAction down, UnityAction up)> Drags { get; } = new Dictionary<ValueControl, (UnityAction, UnityAction)>();

    /// <summary>Builds the app's scene, inactive; EngineHost.Load runs its Awake.</summary>
    public GameObject Build(string workingFolder)
    {
        var scene = new GameObject("Scene");
        scene.SetActive(false);
        string dir = AppContext.BaseDirectory;
        Database(scene, "StaticDb", Path.Combine(dir, "StaticDb.sql"), workingFolder);
        Database(scene, "DynamicDb", Path.Combine(dir, "DynamicDb.sql"), workingFolder);

        var managers = Child(scene, "Managers");
        Child(managers, "WXManager").AddComponent<WXManager>();
        Child(managers, "PayManager").AddComponent<PayManager>();
        Child(managers, "AndroidManager").AddComponent<AndroidManager>();
        var audio = Child(managers, "AudioManager");
        var audioManager = audio.AddComponent<AudioManager>();
        audioManager.bgAudioSource = audio.AddComponent<AudioSource>();
        audioManager.bgAudioSource.clip = Clip("bg", 120);
        audioManager.bgAudioSource.loop = true;
        audioManager.act1Aside = Clip("act1Aside", 14);
        audioManager.act2Aside = Clip("act2Aside", 14);
        audioManager.act3Aside = Clip("act3Aside", 27);
        audioManager.act4Aside = Clip("act4Aside", 8);
        audioManager.paopao = Clip("paopao", 2);
        audioManager.guoguo = Clip("guoguo", 2);
        audioManager.xiaobai = Clip("xiaobai", 2);
        audioManager.tangtang = Clip("tangtang", 2);

        var prefabs = Child(scene, "Prefabs");
        prefabs.SetActive(false);
        shared["courseItem"] = Prefab<CourseItem>(prefabs, "CourseItem", false).gameObject;
        shared["challengeItem"] = Prefab<CourseItem>(prefabs, "ChallengeItem", true).gameObject;
        shared["messageItem"] = Prefab<MessageItem>(prefabs, "MessageItem", false).gameObject;
        shared["characterItem"] = Prefab<CharacterItem>(prefabs, "CharacterItem", false);

        var canvas = Child(scene, "Canvas");
        shared["webControl"] = shared["webController"] = Child(canvas, "WebControl").AddComponent<WebControl>();
        foreach (var view in views)
        {
            var go = Child(canvas, view.Key.ToString());
            if (view.Value == typeof(CourseView)) go.AddComponent<CourseAsset>();
            if (view.Value == typeof(WorldChallengeView) || view.Value == typeof(PersonalAvatarView)) go.AddComponent<ToggleGroup>();
            var component = go.AddComponent(view.Value);
            Fill(component, view.Key.ToString());
            Wire(component);
        }
        Child(scene, "Launcher").AddComponent<Launcher>();
        return scene;
    }

    /// <summary>The Entry demo scene: one object with the three-button menu.</summary>
    public static GameObject BuildEntry()
    {
        var scene = new GameObject("Scene");
        scene.SetActive(false);
        Child(scene, "Entry").AddComponent<Entry>();
        return scene;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static AudioClip Clip(string name, int seconds) { return AudioClip.Create(name, seconds * 44100, 1, 44100, false); }

    static void Database(GameObject scene, string tag, string sqlFile, string workingFolder)
    {
        var go = Child(scene, tag);
        go.tag = tag;
        var db = go.AddComponent<SimpleSQLManager>();
        db.databaseFile = sqlFile;
        db.workingFolder = workingFolder;
    }

    T Prefab<T>(GameObject holder, string name, bool isChallenge) where T : MonoBehaviour, new()
    {
        var item = Child(holder, name).AddComponent<T>();
        Fill(item, name);
        if (isChallenge) typeof(T).GetField("isChallenge", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(item, true);
        if (item is CourseItem)
        {
            var template = item.transform.children().First(t => t.name == "wordBtn").gameObject;
            template.AddComponent<Text>();
            template.SetActive(false);
        }
        return item;
    }

    /// <summary>Fills every serialized field the way the scene file would.</summary>
    void Fill(Component component, string owner)
    {
        var go = component.gameObject;
        for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Public fields marked NonSerialized are filled here too, unlike Unity's
                // serializer, which skips them.
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                object value = Make(field, go, owner);
                if (value != null) field.SetValue(component, value);
            }
        }
    }

    object Make(FieldInfo field, GameObject go, string owner)
    {
        var type = field.FieldType;
        string name = field.Name;
        if (shared.TryGetValue(name, out var found) && type.IsInstanceOfType(found)) return found;
        if (type == typeof(ViewIndex)) return Enum.Parse<ViewIndex>(owner);
        if (owner == "vedioControl" && name == "closeBtn") return null; // the detail page's player has no close button
        if (type == typeof(Font[])) return fonts;
        if (type == typeof(int) && name == "itemSize") return 100;
        if (type == typeof(TextExtra[]))
            return (labels.TryGetValue(owner, out var keys) ? keys : new string[0]).Select(k => Label(go, k)).ToArray();
        if (type == typeof(TextExtra)) return Label(go, formats[name]);
        if (type == typeof(GameObject[])) return new[] { "CN", "EN", "TW" }.Select(l => Child(go, name + "_" + l)).ToArray();
        if (type == typeof(GameObject))
        {
            var child = Child(Parent(go, name), name);
            if (name.EndsWith("Btn")) child.AddComponent<Button>();
            if (name == "prompt") child.AddComponent<Text>().text = "暂无课程 / No courses yet";
            if (name == "waiting") child.AddComponent<Image>();
            return child;
        }
        if (type == typeof(Transform) || type == typeof(RectTransform)) return Child(go, name).transform;
        if (!typeof(Component).IsAssignableFrom(type)) return null;
        var made = Child(Parent(go, name), name).AddComponent(type);
        if (made is Scrollbar scrollbar) scrollbar.value = 1;
        if (type.Assembly == typeof(View).Assembly) Fill(made, name);
        if (made is Toggle toggle) toggle.group = go.GetComponent<ToggleGroup>();
        return made;
    }

    /// <summary>A prompt's text sits inside the prompt, so it hides with it.</summary>
    static GameObject Parent(GameObject go, string name)
    {
        return name == "promptText" ? go.transform.children().First(t => t.name == "curPrompt").gameObject : go;
    }

    TextExtra Label(GameObject go, string key)
    {
        var text = Child(go, key).AddComponent<Text>();
        text.font = fonts[0];
        return new TextExtra { text = text, fontSize = new[] { 30, 26, 30 } };
    }

    /// <summary>The event wiring set in the Inspector.</summary>
    void Wire(Component component)
    {
        if (component is FontLibView fontLib) Field<Scrollbar>(fontLib, "scrollbar").onValueChanged.AddListener(fontLib.RestartRefresh);
        if (component is VedioView vedio) WireVideo(Field<Slider>(vedio, "process"), vedio.OnVideoSeekSlider, vedio.OnVideoSliderDown, vedio.OnVideoSliderUp);
        if (component is FontDetailView detail)
        {
            var control = Field<VedioControl>(detail, "vedioControl");
            WireVideo(Field<Slider>(control, "process"), control.OnVideoSeekSlider, control.OnVideoSliderDown, control.OnVideoSliderUp);
        }
    }

    void WireVideo(Slider process, UnityAction seek, UnityAction down, UnityAction up)
    {
        process.onValueChanged.AddListener(v => seek());
        Drags[process] = (down, up);
    }

    static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }
}

static class TransformExtensions
{
    public static IEnumerable<Transform> children(this Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }
}
