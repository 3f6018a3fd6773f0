// The start: does the engine's part. Builds the scene and the level-block prefabs as the inspector
// and the asset folder would, then reads typed commands from standard input and prints the screen
// after each.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

    /// <summary>Seconds per frame.</summary>
    const float Step = 0.02f;

    /// <summary>
    /// Builds the scene and prints the first screen, then handles one command per input line and
    /// prints again after each, until input ends or Application.Quit sets Engine.quit.
    /// </summary>
    public static void Main() {
        Build();
        Print();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Command(line);
            Print();
        }
    }

    /// <summary>
    /// Each call makes a fresh GameObject, which already carries its Transform, parents it under
    /// the given component's object when one is given, and returns the one component added, so
    /// fields wired from it reach that object.
    /// </summary>
    static T Make<T>(string name, Component parent = null) where T : Component, new() {
        var go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Windows start inactive, so activeSelf stays false until something calls SetActive(true), as
    /// ShowContinue or OpenShop(true) do; Click and Print read that flag.
    /// </summary>
    static GameObject Window(string name, Component parent) {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.SetActive(false);
        return go;
    }

    /// <summary>A level block, 10 units tall from its base: side walls, a crystal and, but for the
    /// start block, a ledge from one side.</summary>
    static GameObject Block(int index) {
        // Only block 0 is the start block and has no ledge.
        var block = Make<LevelBlock>("level_block_" + index);
        block.isStartBlock = index == 0;
        // Walls are centred 5 up and 10 tall, so they span the block's base to 10 units above it;
        // at x ±2.75, each wall is 0.5 wide and reaches from 2.5 to 3 out from the centre.
        Part(block, "background", -2.75f, 5f, 0.5f, 10f);
        Part(block, "background", 2.75f, 5f, 0.5f, 10f);
        Part(block, "cristal", 1f, 5f, 0.5f, 0.5f);
        if (index > 0) {
            // Even blocks get the ledge on the right and odd blocks on the left. For example,
            // block 3 sits at x -1.5, 2 wide, spanning -2.5 to -0.5, and so touches the left
            // wall's inner edge.
            Part(block, "background", index % 2 == 0 ? 1.5f : -1.5f, 7f, 2f, 0.5f);
        }
        return block.gameObject;
    }

    /// <summary>
    /// The part is named and tagged alike, and its position is local to the block, so moving the
    /// block's base moves every part with it.
    /// </summary>
    static void Part(Component block, string tag, float x, float y, float width, float height) {
        var box = Make<BoxCollider2D>(tag, block);
        box.gameObject.tag = tag;
        box.transform.localPosition = new Vector3(x, y, 0f);
        box.size = new Vector2(width, height);
    }

    public static void Build() {
        // Clearing first lets Build run again on an empty scene and asset table.
        Engine.Clear();
        for (int i = 0; i <= 10; i++) {
            // Blocks 0 to 10 become 11 prefabs out of the scene, found by Resources.Load under
            // these paths, so neither probes nor Update see them.
            Engine.Asset(Block(i), "LevelPrefabs/level_block_" + i);
        }

        var user = Make<User>("user");
        // Layer 8 is what Print shows as @.
        user.gameObject.layer = 8;
        user.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        user.anim = user.gameObject.AddComponent<Animator>();
        user.effect_expl_cristal = Make<ParticleSystem>("effect", user);
        // Without a path the player prefab is not loadable by name; the generator holds it through
        // UserInstantiate, and its effect child becomes an asset too.
        Engine.Asset(user.gameObject);

        // The tag is what Camera.main looks for; Touch and Print both depend on it.
        Make<Camera>("camera").gameObject.tag = "MainCamera";
        Make<GameCore>("game_core");
        var generator = Make<GeneratorLevel>("generator_level");
        generator.UserInstantiate = user.gameObject;
        generator.current_user_skin = Make<ItemSkin>("skin");

        var gui = Make<GUIManager>("gui");
        var play = gui.gui_playgame = Make<PlayGameGUI>("play", gui);
        play.gui_play_score = Make<Text>("score", play);
        play.gui_play_scistals = Make<Text>("cristals", play);
        play.gui_play_scistals.text = "0";
        play.left_panel_anim = Make<Animator>("left_panel", play);
        play.right_panel_anim = Make<Animator>("right_panel", play);
        play.center_panel_anim = Make<Animator>("center_panel", play);
        play.ad_game_view = Make<Image>("ad_game", play);
        // Change_ad_game advances the index modulo the list count, so two sprites alternate 1, 0,
        // 1.
        play.listAdGames.AddRange(new[] { new Sprite(), new Sprite() });
        gui.continue_window = Window("continue", gui);
        gui.shop_window = Window("shop", gui);

        var over = gui.gui_gameover = Make<GameOverGUI>("gameover", gui);
        over.best_score_txt = Make<Text>("best", over);
        over.total_score_txt = Make<Text>("total", over);
        over.cristal_price_txt = Make<Text>("price", over);
        over.new_segment_txt = Window("new_segment", over);
        over.finish_levels_txt = Window("finish_levels", over);
        // Each ArrowAlphaEffect sits on the same object as its Image, because its Update looks the
        // Image up on its own object.
        over.circle_finish = Make<Image>("circle_finish", over).gameObject.AddComponent<ArrowAlphaEffect>();
        over.circle_unlock = Make<Image>("circle_unlock", over).gameObject.AddComponent<ArrowAlphaEffect>();
        over.line_tr = Make<RectTransform>("line", over);
        over.maska_tr = Make<Image>("mask", over);
        over.next_level_view = Make<Image>("next_level", over);
        over.listTracs.AddRange(new[] { new Sprite(), new Sprite() });
        // While this panel is inactive, neither it nor its children get Awake, Start or Update.
        over.gameObject.SetActive(false);

        Make<SaveGameManager>("save_game");
        var sound = Make<SoundController>("sound");
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        // One clip per SingleType, indexed by the enum's integer value.
        sound.clips = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
        Make<BackgroundEffect>("background");
        Make<GoogleAdMobManager>("ads");

        // 0.5 s is 25 frames. The first frame runs every Awake and Start, so the first Print sees
        // a started game.
        Wait(0.5f);
    }

    static void Wait(float seconds) {
        // The count is rounded to the nearest frame, with halves going to even. Wait 0.5 runs 25
        // frames, while wait 0.01 gives 0.5, which rounds to 0 frames.
        for (int i = 0; i < Math.Round(seconds / Step); i++) {
            Engine.Frame(Step);
        }
    }

    /// <summary>One typed command; all but wait are followed by one frame.</summary>
    public static void Command(string line) {
        // Removing empty entries lets repeated spaces through.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers use a dot whatever the locale. A missing or malformed argument throws, and Main
        // does not catch it.
        float Number(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        // An empty line shows the help and runs no frame.
        switch (a.Length == 0 ? "" : a[0]) {
            // X and Y are screen pixels, with 600 by 1000 as the camera's default.
            case "touch": Engine.Touch(Number(1), Number(2)); break;
            case "move": Engine.Move(Number(1), Number(2)); break;
            case "up": Engine.Lift(); break;
            case "esc": Engine.Press(KeyCode.Escape); break;
            case "click": Click(a[1]); break;
            case "wait": Wait(Number(1)); return;
            default:
                Console.WriteLine("commands: touch X Y, move X Y, up, wait S, click continue|no|restart|cristal|video|shop-close, esc");
                return;
        }
        // The frame lets Update see the new touch or key. Engine clears the key at the end of the
        // frame, so a press lasts exactly one frame.
        Engine.Frame(Step);
    }

    /// <summary>A button does what its OnClick list does, when its window is open.</summary>
    static void Click(string name) {
        GUIManager gui = GUIManager.GetInstance();
        // continue and no belong to the continue window and shop-close to the shop. Every other
        // name, unknown ones too, is checked against the game-over panel and then matches no case.
        GameObject window = name == "continue" || name == "no" ? gui.continue_window : name == "shop-close" ? gui.shop_window : gui.gui_gameover.gameObject;
        if (!window.activeSelf) {
            Console.WriteLine("no such button on the screen");
            return;
        }
        switch (name) {
            case "continue":
                // The window is hidden before the game goes on.
                gui.continue_window.SetActive(false);
                GeneratorLevel.GetInstance().ContinueGame();
                break;
            case "no": gui.ShowFaderToGameOver(); break;
            case "restart":
                gui.gui_gameover.gameObject.SetActive(false);
                GeneratorLevel.GetInstance().RestartGame();
                break;
            case "cristal": gui.gui_gameover.MapOpenCristal(); break;
            case "video": gui.gui_gameover.MapOpenVideo(); break;
            case "shop-close": gui.OpenShop(false); break;
        }
    }

    /// <summary>The texts on the screen, the open window, and the visible field in cells of half a
    /// unit (50 pixels): # wall, * crystal, @ player.</summary>
    static void Print() {
        GUIManager gui = GUIManager.GetInstance();
        PlayGameGUI play = gui.gui_playgame;
        GameOverGUI over = gui.gui_gameover;
        // When several windows are open, shop is shown over continue, and continue over game over.
        string window = gui.shop_window.activeSelf ? "shop" : gui.continue_window.activeSelf ? "continue" : over.gameObject.activeSelf ? "game over" : "none";
        Console.WriteLine($"score {play.gui_play_score.text} | crystals {play.gui_play_scistals.text} | panels {(play.left_panel_anim.trigger == "hide" ? "hidden" : "shown")} | window {window}");
        if (over.gameObject.activeSelf) {
            Console.WriteLine($"best {over.best_score_txt.text} | total {over.total_score_txt.text} | price {over.cristal_price_txt.text} | map {GameCore.GetInstance().progress_open_block}%"
                + (over.new_segment_txt.activeSelf ? " | new segment!" : "") + (over.finish_levels_txt.activeSelf ? " | all segments open" : ""));
        }
        // The camera shows 5 units above and below its centre. Row centres are half a unit apart,
        // the first 0.25 below the top edge, so 20 rows cover 10 units. Column 0 at x -2.75 lands
        // in the left wall.
        float top = Camera.main.transform.position.y + 4.75f;
        for (int row = 0; row < 20; row++) {
            var cells = new char[12];
            for (int col = 0; col < 12; col++) {
                // The all-layers mask lets the player show. The hit is the first collider in
                // creation order that holds the point.
                Collider2D c = Physics2D.Raycast(new Vector2(-2.75f + col * 0.5f, top - row * 0.5f), Vector2.zero, 0f, ~0).collider;
                // The layer is checked before the tag, so the player wins. Any other collider,
                // wall or ledge, prints as #.
                cells[col] = c == null ? '.' : c.gameObject.layer == 8 ? '@' : c.CompareTag("cristal") ? '*' : '#';
            }
            Console.WriteLine(new string(cells));
        }
    }
}
