/*
 * Stands in for the engine's own start: LoadScene builds every object inactive, wires its fields
 * and then wakes it, and Main reads commands from standard input. Command turns each accepted
 * command into either a mouse click on a tile or a direct call of a button's action. RunFrames
 * then steps the engine until its coroutines finish, and PrintScreen writes the board, texts,
 * buttons, open panels and banners. The static lists filled in LoadScene are the shared state:
 * s_controls holds the presses that exist, s_objects what gets woken, and s_panels what can be
 * listed as open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start, in the engine's place: loads the scene as the scene file would, runs the frames, turns
/// typed commands into taps and button presses, and prints the screen after each command.
/// </summary>
public class Program {

    /// <summary>
    /// PrintScreen reads exactly 5 × 8 = 40 grid children with these sizes, and Command turns tile
    /// coordinates into pixels with them.
    /// </summary>
    const int c_columns = 5;
    const int c_rows = 8;
    // One tile is 100 pixels and one world unit, so the board fills the screen.
    const int c_tilePixels = 100;
    /// <summary>
    /// Length in seconds given to every sound clip made in LoadScene.
    /// </summary>
    const float c_clipLength = 0.5f;
    /// <summary>
    /// The most game seconds RunFrames waits: at 1/30 s a frame that is 300 frames, so a coroutine
    /// that never ends cannot hold up a command forever.
    /// </summary>
    const float c_waitLimit = 10;
    const string c_commands = "Commands: play, tap C R (from 0, bottom left), undo, hint, leaderboards, sound, buy N (0 to 3), restore, video, rate, close, quit";

    /// <summary>
    /// A button on the screen: what it does, and the panel it sits on (null: the game screen).
    /// </summary>
    class Control {
        /// <summary>
        /// The command text that presses this button; several controls may share one, as the close
        /// buttons do.
        /// </summary>
        public string m_name;
        public Button m_button;
        public BasePanel m_panel;
        /// <summary>
        /// Run directly on a press, not through the Button itself.
        /// </summary>
        public Action m_press;
    }

    /// <summary>
    /// Creation order matters: Command lets a later shown control of a name win over an earlier
    /// one, and PrintScreen lists buttons in this order.
    /// </summary>
    static List<Control> s_controls = new List<Control>();
    static List<BasePanel> s_panels = new List<BasePanel>();
    /// <summary>
    /// Everything made through Make; the end of LoadScene wakes all of it except the popup panels.
    /// </summary>
    static List<GameObject> s_objects = new List<GameObject>();
    static GameController s_game;
    static Text s_bestText;

    static void Main() {
        PlayerPrefs.Open("PlayerPrefs.txt");
        LoadScene();
        // Lets the woken objects run Start and their opening coroutines before the first screen is
        // printed.
        RunFrames();
        PrintScreen();
        string line;
        // Stops at the end of input or at a line that is quit once trimmed, so quit never reaches
        // Command.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            Console.WriteLine("> " + line.Trim());
            // Empty words are dropped, so extra spaces between words still match a button name.
            if (!Command(line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))) {
                Console.WriteLine(c_commands);
                // An unknown command runs no frames and prints no screen.
                continue;
            }
            RunFrames();
            PrintScreen();
        }
        // Preferences are saved only when the loop ends, not after each command.
        PlayerPrefs.Save();
    }

    static GameObject Make(string name, GameObject parent) {
        GameObject obj = new GameObject(name);
        // Inactive at once, so the components added next get no Awake or OnEnable until LoadScene
        // has set all their fields and wakes the object.
        obj.SetActive(false);
        if (parent != null) { obj.transform.SetParent(parent.transform, false); }
        s_objects.Add(obj);
        return obj;
    }

    /// <summary>
    /// Only the name is used: PrintScreen shows a button's sprite by name, as in sound(on).
    /// </summary>
    static Sprite MakeSprite(string name) {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    static T MakePanel<T>(string name) where T : BasePanel {
        T panel = Make(name, null).AddComponent<T>();
        s_panels.Add(panel);
        return panel;
    }

    static Button MakeButton(string name, BasePanel panel, Action press) {
        Control control = new Control();
        control.m_name = name;
        // A button on a panel becomes the panel's child; Shown still checks the panel's own state
        // to decide whether the button counts.
        control.m_button = Make(name, panel != null ? panel.gameObject : null).AddComponent<Button>();
        control.m_panel = panel;
        control.m_press = press;
        s_controls.Add(control);
        return control.m_button;
    }

    static Text MakeText(string name) {
        return Make(name, null).AddComponent<Text>();
    }

    static Image MakeBanner(string name) {
        Image banner = Make(name, null).AddComponent<Image>();
        // Zero scale is the hidden state; PrintScreen reports a banner once its x scale is above
        // 0.
        banner.transform.localScale = Vector3.zero;
        return banner;
    }

    /// <summary>
    /// Creates and wires every object while they are inactive, then wakes them all but the popups.
    /// </summary>
    static void LoadScene() {
        // Objects wake in the order they are made, so these managers run Awake, where PanelManager
        // and UIManager set Instance, before the panels, grid and game controller that come after.
        Make("UIManager", null).AddComponent<UIManager>();
        PanelManager panels = Make("PanelManager", null).AddComponent<PanelManager>();
        Make("ScoreManager", null).AddComponent<ScoreManager>();
        SoundManager sound = Make("SoundManager", null).AddComponent<SoundManager>();
        // Fills every slot of the sound manager's clip array, naming slot i after SFX value i;
        // slot 0, for example, gets the name of the enum's first value.
        for (int i = 0; i < sound.m_clips.Length; ++i) {
            sound.m_clips[i] = new SoundManager.tAudioElement();
            sound.m_clips[i].m_clip = new AudioClip(((MelriLio_Enums.SFX)i).ToString(), c_clipLength);
        }
        IAPManager iap = Make("IAPManager", null).AddComponent<IAPManager>();
        iap.m_purchaseSuccessSFX = MelriLio_Enums.SFX.PURCHASE_SUCCESSFUL;

        BasePanel menu = MakePanel<BasePanel>("menu");
        StorePanel store = MakePanel<StorePanel>("store");
        RateTheApp_Panel rate = MakePanel<RateTheApp_Panel>("rate prompt");
        BasePanel noVideo = MakePanel<BasePanel>("no video");
        // Group 0 is the menu and group 1 the popups; Shown treats an open panel in either group
        // as covering the game screen, and the final wake loop leaves group 1 closed.
        panels.m_panelGroups = new PanelGroup[] { new PanelGroup(), new PanelGroup() };
        panels.m_panelGroups[0].m_panels = new BasePanel[] { menu };
        panels.m_panelGroups[1].m_panels = new BasePanel[] { store, rate, noVideo };

        AdManager ads = Make("AdManager", null).AddComponent<AdManager>();
        ads.m_noVidPopup = noVideo;

        Camera camera = Make("Camera", null).AddComponent<Camera>();
        // This is half the view height in world units: 8 rows / 2 = 4, so the view is 8 units, or
        // 800 pixels, tall and 500 pixels wide, at 100 pixels a tile as Command's taps assume.
        camera.orthographicSize = c_rows / 2f;
        camera.pixelWidth = c_columns * c_tilePixels;
        camera.pixelHeight = c_rows * c_tilePixels;

        // The tile prefab is an asset: it is never woken itself, only its clones are.
        LightBlock tile = new GameObject("LightBlock").AddComponent<LightBlock>();
        // While inactive, the prefab gets no Start or Update from the frame loop.
        tile.gameObject.SetActive(false);
        tile.m_onColor = new Color(1, 0.9f, 0.4f);
        tile.m_flipTween = Tweener.Type.Exponential_EaseOut;
        // PrintScreen calls a tile lit when its Image colour equals m_onColor, so a tile in this
        // dark colour prints as a dot.
        tile.GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f);
        LightGrid grid = Make("LightGrid", null).AddComponent<LightGrid>();
        grid.m_lightPrefab = tile;
        grid.m_colors = new Color[] { new Color(0.2f, 0.3f, 0.6f), new Color(0.6f, 0.2f, 0.3f), new Color(0.2f, 0.5f, 0.3f), new Color(0.5f, 0.3f, 0.6f) };

        s_game = Make("GameController", null).AddComponent<GameController>();
        s_game.m_gameCamera = camera;
        s_game.m_lightGrid = grid;
        s_game.m_movesText = MakeText("moves");
        s_game.m_levelText = MakeText("level");
        s_game.m_undoCount = MakeText("undo count");
        s_game.m_rateItPanel = rate;
        s_game.m_store = store;
        s_game.m_wellDoneBanner = MakeBanner("WELL DONE");
        s_game.m_levelFailedBanner = MakeBanner("OUT OF MOVES");
        s_game.m_wellDonePopType = Tweener.Type.Exponential_EaseOut;
        s_game.m_undoButton = MakeButton("undo", null, s_game.Undo);
        s_game.m_hsButton = MakeButton("hint", null, s_game.Hint);
        MakeButton("leaderboards", null, s_game.ShowLeaderboards);

        // Play starts the game and closes the menu; with no panel open, Shown lets the game-screen
        // buttons through.
        MakeButton("play", menu, () => { s_game.StartGame(); menu.BringOut(); });
        s_bestText = Make("best", menu.gameObject).AddComponent<ScoreDisplay>().GetComponent<Text>();
        // The lambda below reads toggle when the button is pressed, not when the lambda is made,
        // so assigning toggle just after is enough.
        SoundToggleButton toggle = null;
        Button soundButton = MakeButton("sound", menu, () => toggle.Pressed());
        toggle = soundButton.gameObject.AddComponent<SoundToggleButton>();
        // Because the button has an Image, PrintScreen lists it with its sprite name, such as
        // sound(off).
        toggle.m_buttonImage = soundButton.gameObject.AddComponent<Image>();
        toggle.m_onSprite = MakeSprite("on");
        toggle.m_offSprite = MakeSprite("off");

        for (int i = 0; i < 4; ++i) {
            // A fresh copy on each pass is needed because the lambdas would otherwise all share i,
            // and after the loop every buy button would call Buy(4).
            int index = i;
            MakeButton("buy " + i, store, () => store.Buy(index));
        }
        // StorePanel.Update shows or hides this object each frame, and Shown skips it while it is
        // inactive.
        store.m_restoreButton = MakeButton("restore", store, store.Restore).gameObject;
        MakeButton("video", store, store.WatchVideo);
        MakeButton("rate", rate, rate.Rate);
        // Each popup gets one close button, all named close; Command sends the word to the one
        // whose panel is open.
        foreach (BasePanel popup in panels.m_panelGroups[1].m_panels) {
            MakeButton("close", popup, popup.BringOut);
        }

        // GetComponent gives null for an object that is not a panel, and null is not in the popup
        // array, so only the three popups stay closed; their buttons, as separate objects, are
        // still set active.
        foreach (GameObject obj in s_objects) {
            if (Array.IndexOf(panels.m_panelGroups[1].m_panels, obj.GetComponent<BasePanel>()) < 0) { obj.SetActive(true); }
        }
    }

    static void RunFrames() {
        float start = Time.time;
        // Steps at least once, then keeps stepping while any coroutine remains and under 10 game
        // seconds have passed since the call.
        while (Engine.Step() && Time.time - start < c_waitLimit) { }
    }

    /// <summary>
    /// Interactable and in sight: on its open panel, or on the game screen while no panel covers it.
    /// </summary>
    static bool Shown(Control control) {
        bool covered = PanelManager.Instance.m_panelGroups[0].IsPanelActive() || PanelManager.Instance.m_panelGroups[1].IsPanelActive();
        return control.m_button.IsInteractable() && control.m_button.gameObject.activeSelf && (control.m_panel == null ? !covered : control.m_panel.IsActive());
    }

    /// <summary>
    /// A tap goes to the game through the mouse; a press goes to the shown button of that name, and
    /// is dropped as a real screen drops it.
    /// </summary>
    static bool Command(string[] words) {
        int column, row;
        // This needs exactly three words with two integers. For example, column 2, row 3 clicks
        // pixel (250, 350), the centre of that tile counted from the bottom left. Numbers off the
        // board are still clicked.
        if (words.Length == 3 && words[0] == "tap" && int.TryParse(words[1], out column) && int.TryParse(words[2], out row)) {
            Input.Click(new Vector3((column + 0.5f) * c_tilePixels, (row + 0.5f) * c_tilePixels, 0));
            return true;
        }
        Control pressed = null;
        foreach (Control control in s_controls) {
            // The first control of the name is kept unless a later one is shown, so the last shown
            // match wins. With the rate prompt open, close passes over the store's button and
            // settles on the rate prompt's.
            if (control.m_name == string.Join(" ", words) && (pressed == null || Shown(control))) { pressed = control; }
        }
        // False only for text that names no command at all, which makes Main print the command
        // list.
        if (pressed == null) { return false; }
        // A press that is dropped still counts as a command, so frames run and the screen is
        // printed.
        if (UIManager.Instance.InputLocked() || !Shown(pressed)) {
            Console.WriteLine("(the press is dropped)");
        } else {
            pressed.m_press();
        }
        return true;
    }

    /// <summary>
    /// The board, top row first (# lit, . dark, H hinted), then the texts, the buttons that take a
    /// press, the open panels and a banner that shows.
    /// </summary>
    static void PrintScreen() {
        Transform tiles = s_game.m_lightGrid.transform;
        // Top row first: y runs from 7 down to 0.
        for (int y = c_rows - 1; y >= 0; --y) {
            string line = " ";
            for (int x = 0; x < c_columns; ++x) {
                // Children are read column by column, 8 per column, so column 2, row 3 is child 2
                // × 8 + 3 = 19.
                LightBlock block = tiles.GetChild(x * c_rows + y).GetComponent<LightBlock>();
                // The highlight is checked first, so a hinted tile prints H whether it is lit or
                // not.
                line += block.IsHighlighted() ? " H" : block.GetComponent<Image>().color == block.m_onColor ? " #" : " .";
            }
            Console.WriteLine(line);
        }
        Console.WriteLine("level " + s_game.m_levelText.text + " | moves " + s_game.m_movesText.text + " | undo " + s_game.m_undoCount.text + " | best " + s_bestText.text);
        string buttons = "buttons:";
        foreach (Control control in s_controls) {
            Image image = control.m_button.GetComponent<Image>();
            // A name the list already ends with is skipped, so shown buttons of one name made one
            // after another print once.
            if (Shown(control) && !buttons.EndsWith(" " + control.m_name)) { buttons += " " + control.m_name + (image != null ? "(" + image.sprite.name + ")" : ""); }
        }
        Console.WriteLine(buttons);
        string open = "open:";
        foreach (BasePanel panel in s_panels) {
            if (panel.IsActive()) { open += " " + panel.name; }
        }
        Console.WriteLine(open);
        foreach (Image banner in new Image[] { s_game.m_wellDoneBanner, s_game.m_levelFailedBanner }) {
            if (banner.transform.localScale.x > 0) { Console.WriteLine("banner: " + banner.name); }
        }
    }
}
