// Plays the lobby scene's part: builds its objects with the names that the scripts look up, wires them
// as the scene does, runs the scene's buttons and prints what the screen shows. Sprites and clips are
// blank placeholders.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LobbyScene
{
    public readonly MenuManager menu;
    public readonly GameObject shop;
    public readonly ScrollRect ballList;
    public readonly AudioSource music;
    public readonly Text message;
    /// <summary>
    /// Null until Do first sees level 1 loaded; then it holds the play scene's ring, so the ring is
    /// built only once.
    /// </summary>
    public GameObject ring;

    public LobbyScene()
    {
        // Clears every object, script, Invoke, coroutine and pending load the engine holds and
        // marks level 0 loaded, so the lobby starts in an empty level.
        Engine.Load(0);
        GameObject root = new GameObject("Lobby");
        // An inactive root keeps AddComponent from waking any script, so Awake and OnEnable wait
        // until the root is activated, after every field they read has been set.
        root.SetActive(false);

        GameObject sound = Make("SoundManage", root);
        music = sound.AddComponent<AudioSource>();
        SoundManage soundManage = sound.AddComponent<SoundManage>();
        // Each public AudioClip field gets a blank clip named after it, so the screen's BGM line
        // names the one playing, e.g. lobbyBGM.
        foreach (FieldInfo clip in typeof(SoundManage).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            clip.SetValue(soundManage, new AudioClip { name = clip.Name });
        Make("FunctionInterface", root).AddComponent<FunctionInterface>();
        Make("ProductConfig", root).AddComponent<ProductConfig>()._balls = Enumerable.Range(0, 12).ToList();
        Make("TimeManage", root).AddComponent<TimeManage>();

        menu = Make("MenuManager", root).AddComponent<MenuManager>();
        menu.playerIconImages = Enumerable.Range(1, 6).Select(i => new Sprite { name = "icon" + i }).ToArray();
        menu.defaultIcon = new Sprite { name = "default icon" };
        menu.title = Make("title", root, false);
        menu.whistleCount = Make("whistleCount", root).AddComponent<Text>();
        menu.freeGift = Make("freeGift", Make("freeGiftEntry", root)).AddComponent<Button>();
        menu.freeGiftTime = Make("Text", menu.freeGift.gameObject).AddComponent<Text>();

        menu.selectPlayer = Panel("selectPlayer", root);
        menu.playerIcons = Enumerable.Range(1, 6).Select(i => Make("Icon" + i, menu.selectPlayer).transform).ToArray();
        menu.iconChoose = (RectTransform)Make("iconChoose", menu.playerIcons[0].gameObject).transform;
        menu.playerName = Make("playerName", menu.selectPlayer).AddComponent<InputField>();

        menu.matchPlayer = Panel("matchPlayer", root);
        foreach (string name in new[] { "Playe1", "Playe2" })
        {
            GameObject player = Make(name, menu.matchPlayer);
            player.AddComponent<Image>();
            Make("Text", player).AddComponent<Text>();
        }
        menu.matchPlay = Make("matchPlay", menu.matchPlayer).AddComponent<Button>();
        menu.changeInfo = Make("changeInfo", menu.matchPlayer).AddComponent<Button>();
        menu.battleStart = Make("battleStart", root, false);
        Make("Text", menu.battleStart).AddComponent<Text>();

        shop = Make("shop", root, false);
        GameObject list = Make("ballList", shop);
        ballList = list.AddComponent<ScrollRect>();
        ballList.content = (RectTransform)Make("content", list).transform;
        Make("page1", ballList.content.gameObject);
        Make("page2", ballList.content.gameObject);
        // UUICenterOnChild reads the ScrollRect of its own object, so both sit on the list.
        menu.ballList = list.AddComponent<UUICenterOnChild>();
        menu.leftButton = Make("leftArrow", shop).transform;
        menu.rightButton = Make("rightArrow", shop).transform;

        menu.freeGiftPanel = Panel("freeGiftPanel", root);
        menu.videoGets = Enumerable.Range(1, 3).Select(i => Make("video" + i, menu.freeGiftPanel).AddComponent<Button>()).ToArray();
        menu.freeGiftDoneBtns = Enumerable.Range(1, 3).Select(i => Make("done" + i, menu.freeGiftPanel)).ToArray();

        menu.loading = Make("loading", root, false);
        menu.loading.AddComponent<Loading>().progressText = Make("Text", menu.loading).AddComponent<Text>();

        message = Make("message", root).AddComponent<Text>();
        message.gameObject.AddComponent<MessageManage>();

        // Wakes each active object's scripts depth first in creation order, Awake then OnEnable
        // per script; objects made inactive, such as the panels and the shop, stay asleep until
        // shown.
        root.SetActive(true);
        // 0.1 s is six frames at 60 a second, enough for each awake script's Start before the
        // first screen.
        Engine.Run(0.1f);
    }

    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent.transform);
        made.SetActive(active);
        return made;
    }

    static GameObject Panel(string name, GameObject parent)
    {
        GameObject panel = Make(name, parent, false);
        panel.AddComponent<DOTweenAnimation>();
        return panel;
    }

    /// <summary>
    /// Runs one user action, then a few frames, and returns the screen.
    /// </summary>
    public string Do(string action)
    {
        // 'type Big Ben' gives the action 'type' and the arg 'Big Ben'; with no space the arg
        // stays null.
        string[] words = action.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : null;
        string answer = "";
        if (words[0] == "type")
        {
            menu.playerName.text = arg ?? string.Empty;
            menu.NameEditComplted();
        }
        else if (words[0] == "swipe")
        {
            // A page number becomes a normalized position: with two pages, 'swipe 1' gives 1 / (2
            // - 1) = 1.0, which GetCurrentPageIndex rounds back to 1.
            ballList.horizontalNormalizedPosition = int.Parse(arg) / (float)(ballList.content.childCount - 1);
            menu.TouchMove();
        }
        else if (words[0] == "key") Input.Press(Enum.Parse<KeyCode>(arg));
        else if (words[0] == "wait") Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
        else if (words[0].StartsWith("FunctionInterface.")) answer = Bridge(words[0].Substring("FunctionInterface.".Length), arg);
        else if (typeof(MenuManager).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) == null)
            return "unknown action: " + action;
        else
        {
            // The scene's buttons that open a panel open it before they call the lobby.
            if (words[0] == "ShowGift") menu.freeGiftPanel.GetComponent<DOTweenAnimation>().DOPlayForward();
            if (words[0] == "ShowShop") shop.SetActive(true);
            bool flag;
            // 'true' or 'false' in any case becomes a bool, no argument gives null, and any other
            // word gives the Transform of the first active object with that name, or null.
            object value = bool.TryParse(arg, out flag) ? flag : arg == null ? null : GameObject.Find(arg)?.transform;
            // Scripts on the MenuManager object that lack the method ignore it, a method without a
            // parameter is called without the value, and an exception is printed rather than
            // ending Do.
            menu.gameObject.SendMessage(words[0], value);
        }
        Engine.Run(0.1f);
        // Level 1 counts as loaded only once LoadLevelAsync(1) completes, and that load has
        // destroyed every lobby object, so from then on the screen shows the ring alone.
        if (ring == null && Application.loadedLevel == 1)
        {
            // The play scene's ring.
            ring = new GameObject("ring");
            // The ring is active, so AddComponent wakes a script at once: the SpriteRenderer
            // exists before RingImage wakes, and the sprites are set after that but before its
            // Start.
            ring.AddComponent<SpriteRenderer>();
            RingImage ringImage = ring.AddComponent<RingImage>();
            ringImage.greenRing = new Sprite { name = "green ring" };
            ringImage.redRing = new Sprite { name = "red ring" };
            Engine.Run(0.1f);
        }
        return answer + Screen();
    }

    static string Bridge(string name, string arg)
    {
        MethodInfo method = typeof(FunctionInterface).GetMethod(name, BindingFlags.Public | BindingFlags.Static);
        if (method == null) return "unknown bridge call: " + name + "\n";
        string[] args = arg == null ? new string[0] : arg.Split(' ');
        // Words map to parameters in order through Convert.ChangeType, e.g. '3' for an int
        // parameter gives 3; extra words are ignored.
        object result = method.Invoke(null, method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray());
        // E.g. 'name called' for a void method, otherwise 'name returned' followed by the result.
        return name + (method.ReturnType == typeof(void) ? " called" : " returned " + result) + "\n";
    }

    /// <summary>
    /// Each shown object, indented under its parent, with its text, sprite and whether a button can be pressed.
    /// </summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null)) Show(root.transform, "", screen);
        return screen.Append("BGM: ").Append(music.isPlaying ? music.clip.name : "off").ToString();
    }

    static void Show(Transform shown, string indent, StringBuilder screen)
    {
        // Leaving out an inactive object or one with x scale 0 also leaves out its subtree, since
        // only shown objects recurse, as activeInHierarchy does for inactive parents.
        if (!shown.gameObject.activeSelf || shown.localScale.x == 0) return;
        screen.Append(indent).Append(shown.name);
        Text text = shown.GetComponent<Text>();
        InputField field = shown.GetComponent<InputField>();
        // An Image's sprite wins; a SpriteRenderer's sprite is used when there is no Image or the
        // Image has no sprite.
        Sprite sprite = shown.GetComponent<Image>()?.sprite ?? shown.GetComponent<SpriteRenderer>()?.sprite;
        Button button = shown.GetComponent<Button>();
        if (text != null) screen.Append(" \"" + text.text + "\"");
        if (field != null) screen.Append(" [" + field.text + "]");
        if (sprite != null) screen.Append(" (" + sprite.name + ")");
        if (button != null) screen.Append(button.interactable ? " can be pressed" : " can't be pressed");
        screen.AppendLine();
        for (int i = 0; i < shown.childCount; i++) Show(shown.GetChild(i), indent + "  ", screen);
    }
}
