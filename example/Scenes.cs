// The scenes and prefabs of the game, built as the engine's scene files would hold them: only the
// objects that the scripts look up or hold, with the components and field values they need. No
// art: materials and textures stay blank. The lane runs from the player toward -z; the pins stand
// 1800 units down it.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    // The lane bed holds the player's whole shuffle range (x up to 75) and the ball's radius of 10
    // clear of the gutters.
    public const float LaneTop = -35, PinsZ = -1830, LaneHalfWidth = 90;

    /// <summary>The keys of a data file of Resources, one a line, in order.</summary>
    public static string[] Keys(string data) =>
        ((TextAsset)Resources.Load(data, typeof(TextAsset))).text.Split('\n').Select(l => l.Split(':')[0]).ToArray();

    /// <summary>
    /// Each foreach iteration has its own loop variable, so every lambda builds its own lane or
    /// ball key.
    /// </summary>
    public static void Register()
    {
        World.RegisterScene("Menu", Menu);
        World.RegisterScene("Game", Game);
        foreach (var lane in Keys("Levels")) World.RegisterScene(lane, () => Lane(lane));
        foreach (var ball in Keys("BowlingBalls")) World.RegisterPrefab("BowlingBalls/" + ball, () => Ball(ball));
        // Effect prefabs get only a renderer with a blank material.
        foreach (var name in new[] { "WheelAttachment", "SplitterAttachment", "FX_Slice_Flash", "Firework_01", "Firework_02", "Firework_03" })
            World.RegisterPrefab("Prefabs/" + name, () => Shown(name));
    }

    // ---- helpers ----

    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        // The parent is set before localPosition, so x, y and z are relative to the parent; with
        // no parent they are world coordinates.
        if (parent) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>An object with a renderer, so that fades and colours have a material to work on.</summary>
    public static GameObject Shown(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = Obj(name, parent, x, y, z);
        // A blank material lets code that reads or tints renderer materials find one.
        g.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        return g;
    }

    static T Add<T>(string name, GameObject parent, float x = 0, float y = 0, float z = 0) where T : Component =>
        Shown(name, parent, x, y, z).AddComponent<T>();

    static BoxCollider Box(string name, GameObject parent, Vector3 center, Vector3 size, bool trigger)
    {
        var box = Obj(name, parent).AddComponent<BoxCollider>();
        box.center = center; box.size = size; box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Gives each empty public object field of the component an object of its own under the parent,
    /// named after the field, with the component the field's type asks for.
    /// </summary>
    static void Fill(Component c, GameObject parent, int arrayLength = 1)
    {
        // Only public instance fields are considered. A field is kept when it already holds a live
        // engine object or a non-empty array; the implicit bool check counts a destroyed object as
        // empty. A GameObject[] field gets arrayLength objects named after the field plus 1, 2 and
        // so on, each with an Animation. Component fields are filled only when their type comes
        // from the engine assembly. Fields of any other type are left alone.
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) is UnityEngine.Object o && o) continue;
            if (f.GetValue(c) is Array a && a.Length > 0) continue;
            if (f.FieldType == typeof(Material)) f.SetValue(c, new Material((Shader)null));
            else if (f.FieldType == typeof(AudioClip)) f.SetValue(c, new AudioClip(f.Name, 1));
            else if (f.FieldType == typeof(GameObject)) f.SetValue(c, Shown(f.Name, parent));
            else if (f.FieldType == typeof(GameObject[]))
                f.SetValue(c, Enumerable.Range(1, arrayLength).Select(i => { var g = Shown(f.Name + i, parent); g.AddComponent<Animation>(); return g; }).ToArray());
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == typeof(Camera).Assembly)
                f.SetValue(c, Shown(f.Name, parent).AddComponent(f.FieldType));
        }
    }

    /// <summary>
    /// A card has ten frames, ScoreFrame_1 to ScoreFrame_10, placed 40 units apart along x. Each
    /// frame has Set_1 and Set_2, and the tenth also has Set_3 for its third ball.
    /// </summary>
    static void Card(GameObject card)
    {
        Add<SpriteText>("ScoreCardName", card);
        Add<SpriteText>("GoldPinTotal", card);
        for (int i = 1; i <= 10; i++)
        {
            var frame = Add<SpriteText>("ScoreFrame_" + i, card, i * 40).gameObject;
            for (int s = 1; s <= (i == 10 ? 3 : 2); s++) Add<SpriteText>("Set_" + s, frame, s * 12, 20);
        }
    }

    /// <summary>
    /// The ball shop and its Confirm_NoGP, panels of the given panel manager, in the menu and in the
    /// game's pause menu; its pin total is the scene's GoldpinTotal_Text.
    /// </summary>
    static BallSelection Shop(GameObject panels)
    {
        // GoldpinTotal_Text is found by name, so the caller must have created it before calling
        // this. Game and Menu both create it before they call Shop.
        var shop = Obj("BallSelect_Panel", panels);
        shop.AddComponent<UIPanel>();
        Obj("Confirm_NoGP", panels).AddComponent<UIPanel>();
        Obj("BallIndicators", shop);
        Obj("PageIndicators", shop, 0, -150);
        Shown("SelectBtn", shop); Shown("UnlockBtn", shop);
        shop.AddComponent<AudioSource>();
        var bs = shop.AddComponent<BallSelection>();
        // The reference objects sit unparented at x 5000, away from the visible panels.
        bs.PageIndicatorRef = Shown("PageIndicatorRef", null, 5000);
        bs.PageIndicatorRef.AddComponent<UIStateToggleBtn>();
        bs.PageIndicatorRef.AddComponent<IndSelectPage>();
        bs.BallIconRef = Shown("BallIconRef", null, 5000);
        bs.BallIconRef.AddComponent<ba>();
        bs.SpeedStars = Enumerable.Range(1, 5).Select(i => Add<UIStateToggleBtn>("SpeedStar" + i, shop)).ToArray();
        bs.SpinStars = Enumerable.Range(1, 5).Select(i => Add<UIStateToggleBtn>("SpinStar" + i, shop)).ToArray();
        bs.PlayerNameText = Add<DynamicFontSizeSpriteText>("PlayerNameText", shop);
        bs.BallPages = Obj("BallPages", shop);
        bs.GoldpinTotal = GameObject.Find("GoldpinTotal_Text").GetComponent<SpriteText>();
        // Fill runs last, so it only creates what the lines above left empty.
        Fill(bs, shop);
        return bs;
    }

    // ---- prefabs ----

    public static GameObject Ball(string key)
    {
        // The default sphere collider has a radius of 0.5; scaled by 20, that gives the ball's
        // radius of 10.
        var ball = Shown(key);
        ball.transform.localScale = new Vector3(20, 20, 20);
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<Rigidbody>().mass = 7;
        ball.AddComponent<BallController>();
        ball.AddComponent<TransformRecord>();
        ball.AddComponent<ChangeCubemap>();
        var fx = Obj("Particles", ball);
        fx.AddComponent<ParticleEmitter>();
        // The scaler gets the emitter that was just added on the same object.
        fx.AddComponent<ParticleScaler>().MeshEmitter = fx.particleEmitter;
        return ball;
    }

    // ---- Game ----

    public static void Game()
    {
        var lcObj = Obj("LevelController");
        var lc = lcObj.AddComponent<LevelController>();
        var panels = Obj("Panels");
        lc.PanelMgr = panels.AddComponent<UIPanelManager>();
        foreach (var p in new[] { "Left_Panel", "Options_Panel", "PreGameOver_Panel", "Confirm_Tutorial", "GameOver_Panel", "Score_Panel", "Replay_Panel" })
            Obj(p, panels).AddComponent<UIPanel>();
        // transform.Find gets the Score_Panel that the loop above just created.
        lc.ScorePanel = panels.transform.Find("Score_Panel").gameObject;
        Card(lc.ScorePanel);
        // The four end-of-game cards are unparented and stacked at y 100, 40, -20 and -80.
        lc.EndScoreCards = Enumerable.Range(1, 4).Select(i => { var c = Obj("Player" + i + "_Scorecard", null, 0, 160 - 60 * i); Card(c); return c; }).ToArray();

        var options = panels.transform.Find("Options_Panel").gameObject;
        lc.OptionsPanelMgr = options.AddComponent<UIPanelManager>();
        var powerPanel = Obj("PowerUp_Panel", options);
        powerPanel.AddComponent<UIPanel>();
        lc.PowerUpMgr = powerPanel.AddComponent<PowerBallMgr>();
        lc.PowerUpMgr.LevelControl = lc;
        Fill(lc.PowerUpMgr, powerPanel);
        // This text has to exist before Shop runs its GameObject.Find for it.
        lc.GoldpinTotal = Add<SpriteText>("GoldpinTotal_Text", options);
        Obj("GUI_Camera", null, 0, 0, -300).AddComponent<Camera>();
        lc.BallSelectionMgr = Shop(options);
        lc.BallSelectionMgr.LevelControl = lc;

        lc.AchievementMgr = Obj("Achievements", lcObj).AddComponent<Achievements>();
        Fill(lc.AchievementMgr, lc.AchievementMgr.gameObject);
        lc.HighScoresMgr = Obj("HighScores", lcObj).AddComponent<High_Scores>();
        lc.GPBtn = Shown("GPBtn", lcObj);
        lc.GPBtn.AddComponent<BoxCollider>();
        lc.OptionsButtons = Enumerable.Range(1, 4).Select(i => Shown("OptionsButton" + i, lcObj, 0, -40 * i)).ToArray();
        var rolling = Obj("Rolling_SND", lcObj);
        rolling.AddComponent<AudioSource>().clip = new AudioClip("Rolling_SND", 3);
        lc.Rolling_SND = rolling.AddComponent<playState>();
        // Music is tagged Music and the other sounds are tagged Sound.
        foreach (var snd in new[] { "ThumbPop_SND", "Gutter_SND", "Perfect_SND", "Music" })
        {
            var s = Obj(snd, lcObj);
            s.tag = snd == "Music" ? "Music" : "Sound";
            s.AddComponent<AudioSource>().clip = new AudioClip(snd, 2);
            s.AddComponent<TriggerState>();
        }
        // Fill comes after the explicit assignments, so it only creates the controller fields that
        // are still empty.
        Fill(lc, lcObj);
        lc.PinIndicatorName = Add<DynamicFontSizeSpriteText>("PinIndicatorName", lcObj);
        lc.EndGameName = Add<DynamicFontSizeSpriteText>("EndGameName", lcObj);

        var player = Obj("Player");
        var pc = player.AddComponent<PlayerController>();
        lc.Player = pc;
        // The view sits 50 above and 275 behind the player. It is turned 180 degrees about y to
        // look down the lane toward -z, pitched 5 degrees down.
        var view = Obj("Player_View", player, 0, 50, 275);
        view.tag = "MainCamera";
        view.transform.rotation = Quaternion.Euler(5, 180, 0);
        view.AddComponent<Camera>();
        view.AddComponent<SmoothFollowLocked>();
        pc.TrailEffect = Obj("Trail", player).AddComponent<TrailRenderer>();
        // BallClick is at y -25, the same height as the drag plane's centre.
        pc.BallClick = Obj("BallClick", player, 0, -25, 0);
        pc.BallClick.AddComponent<SphereCollider>().radius = 20;
        pc.PowerUpBtn = Add<UIBtnChangePanel>("PowerUpBtn", player, 150, 100, 0);
        Shown("Parent_Aim", player);
        Shown("Player_Dir_Arrow", player);
        var tut = Obj("Tutorial", player).AddComponent<Tutorial>();
        tut.Hand = Shown("Hand", tut.gameObject);
        tut.TutText = Add<SpriteText>("TutText", tut.gameObject);
        tut.PowerBtn = pc.PowerUpBtn.gameObject;
        tut.LevelControl = lc;
        pc.TutorialObj = tut;
        // The ball is dragged on this plane at its height; a pointer above the plane's far edge
        // has left the lane, which is how a swipe throws.
        Box("BallDragPlane", null, new Vector3(0, -25, -25), new Vector3(400, 1, 250), true);
        // BallStopPlane is an empty marker 600 units down the lane.
        Obj("BallStopPlane", null, 0, -25, -600);
    }

    // ---- lanes ----

    public static void Lane(string key)
    {
        var settings = Obj("LevelSettings").AddComponent<LevelSettings>();
        settings.SphereMap = new Texture2D { name = key + "_sphere" };
        settings.GameCenterID = "lane_" + key;
        var lane = Obj("Lane");
        // The bed is 240 wide (2 × 90 + 60). It is 10 thick and centred 5 below LaneTop, so its
        // top surface is at LaneTop. It is 2000 long and centred at z -950, so it spans z 50 to
        // -1950 and runs past the back pin row.
        Box("LaneBed", lane, new Vector3(0, LaneTop - 5, -950), new Vector3(2 * LaneHalfWidth + 60, 10, 2000), false);
        // Each gutter trigger is 30 wide and starts at the bed's edge, x 90 to 120 on each side.
        // The left one is at +x because the player faces -z.
        Box("Gutter_Left", lane, new Vector3(LaneHalfWidth + 15, LaneTop, -950), new Vector3(30, 20, 2000), true);
        Box("Gutter_Right", lane, new Vector3(-LaneHalfWidth - 15, LaneTop, -950), new Vector3(30, 20, 2000), true);
        // PinArea is a trigger 160 deep, centred at z -1870, so it spans z -1790 to -1950 and
        // covers all four pin rows.
        Box("PinArea", lane, new Vector3(0, LaneTop, PinsZ - 40), new Vector3(2 * LaneHalfWidth, 40, 160), true);

        var pins = Obj("PinSetup");
        pins.AddComponent<PinController>();
        // Pin 1 is the head pin; 7 is the back corner on the player's left (+x), 10 on the right.
        float[][] rows = { new[] { 0f }, new[] { 15f, -15f }, new[] { 30f, 0f, -30f }, new[] { 45f, 15f, -15f, -45f } };
        int n = 1;
        for (int r = 0; r < 4; r++)
            foreach (float x in rows[r])
            {
                // Pins are numbered row by row. Row r stands at z PinsZ - 26r, giving -1830,
                // -1856, -1882 and -1908. Pins in a row are 30 apart. A height of 38 on a unit box
                // centred at LaneTop + 19 puts each pin's base on the lane top.
                var pin = Shown("Pin_" + n++, pins, x, LaneTop + 19, PinsZ - 26 * r);
                pin.transform.localScale = new Vector3(12, 38, 12);
                pin.AddComponent<BoxCollider>();
                pin.AddComponent<Rigidbody>().useGravity = false;
            }

        foreach (var path in new[] { "Intro", "Replay1", "Replay2", "Transition", "EndGame", "Menu" })
        {
            var p = Obj(path);
            // Intro lasts 4 seconds; every other path lasts 2.
            p.AddComponent<CamController>().PathTime = path == "Intro" ? 4 : 2;
            // Each path's camera starts disabled and is first in the children, ahead of the From
            // and To waypoints.
            Obj("Camera", p).AddComponent<Camera>().enabled = false;
            // From is at z -1230. To is at z 300 for Menu and Intro, and at z -1630 for the other
            // paths.
            Obj("From", p, 0, 200, PinsZ + 600);
            Obj("To", p, 0, 60, path == "Menu" || path == "Intro" ? 300 : PinsZ + 200);
        }

        var comm = Obj("Commentators");
        comm.tag = "Commentators";
        comm.AddComponent<AudioSource>();
        var cm = comm.AddComponent<CommentatorMgr>();
        // Every AudioClip[] field gets two clips named after the field without "Clips": MissClips
        // gets Miss_1 and Miss_2.
        foreach (var f in typeof(CommentatorMgr).GetFields().Where(f => f.FieldType == typeof(AudioClip[])))
            f.SetValue(cm, new[] { new AudioClip(f.Name.Replace("Clips", "") + "_1", 2), new AudioClip(f.Name.Replace("Clips", "") + "_2", 2) });

        var ambience = settings.gameObject;
        // The ambience is picked from the lane key; the first match wins, in the order Vegas,
        // Mine, Barnyard.
        if (key.Contains("Vegas"))
        {
            var vegas = Obj("Vegas", ambience).AddComponent<VegasLevel>();
            vegas.Lights = Enumerable.Range(1, 6).Select(i => Shown("Light" + i, vegas.gameObject)).ToArray();
            vegas.Lights2 = Enumerable.Range(1, 6).Select(i => Shown("Light2_" + i, vegas.gameObject)).ToArray();
        }
        else if (key.Contains("Mine"))
        {
            var mine = Obj("Mineshaft", ambience).AddComponent<Mineshaftevel>();
            mine.Cart = Shown("Cart", mine.gameObject);
            mine.ShakeMe = Obj("Shaft", mine.gameObject);
        }
        else if (key.Contains("Barnyard"))
        {
            // The sheep stands 300 to the side of the lane, level with the head pin.
            var sheep = Shown("Sheep", ambience, 300, 0, PinsZ);
            sheep.AddComponent<PackedSprite>();
            sheep.AddComponent<Sheep>();
        }
    }

    // ---- Menu ----

    public static void Menu()
    {
        // The GUI camera is near enough for a drag on the shop's ball (RotateDrag casts 500 units).
        var menuCam = Obj("GUI_Camera", null, 0, 0, -300);
        // The tag makes this the scene's main camera.
        menuCam.tag = "MainCamera";
        menuCam.AddComponent<Camera>();
        var system = Obj("Menu System");
        system.AddComponent<UIPanelManager>();
        foreach (var p in new[] { "Main_Menu", "Options_Panel", "Achievements_Panel", "Stats_Panel", "Settings_Panel" })
            Obj(p, system).AddComponent<UIPanel>();
        var options = system.transform.Find("Options_Panel").gameObject;
        Obj("LevelSelectPanel", options);
        Add<SpriteText>("LevelCost_Text", options);
        Shown("NextLevelButtonBtn", options, 300); Shown("PrevLevelButtonBtn", options, -300);
        Obj("LevelIndicators", options, 0, -150);
        Shown("BowlBtn", options); Shown("UnlockBtn", options);
        Add<SpriteText>("GoldpinTotal_Text", options);
        for (int i = 1; i <= 4; i++)
        {
            // Player slots sit at x -150, 0, 150 and 300; only players 2 to 4 get a remove button.
            Shown(i + "PlayerEdit", options, -300 + 150 * i, 100);
            Shown(i + "UP_Ball", options, -300 + 150 * i, 150);
            if (i > 1) Shown("RemovePlayer" + i + "Btn", options, -250 + 150 * i, 120);
        }
        // The shop comes after GoldpinTotal_Text, which it looks up by name.
        Shop(system);

        system.AddComponent<AudioSource>();
        var mm = system.AddComponent<Main_Menu>();
        mm.LevelIndicatorRef = Shown("LevelIndicatorRef", null, 5000);
        mm.LevelIndicatorRef.AddComponent<UIStateToggleBtn>();
        mm.LevelIndicatorRef.AddComponent<IndSelectLevel>();
        // Every DynamicFontSizeSpriteText field of Main_Menu gets its own text under the options
        // panel, named after the field.
        foreach (var f in typeof(Main_Menu).GetFields().Where(f => f.FieldType == typeof(DynamicFontSizeSpriteText)))
            f.SetValue(mm, Add<DynamicFontSizeSpriteText>(f.Name, options));
        Fill(mm, system.transform.Find("Main_Menu").gameObject);
        // GPBtn is there by now, either set earlier or created by Fill, and gets a collider.
        mm.GPBtn.AddComponent<BoxCollider>();

        var ach = system.AddComponent<Achievements>();
        Fill(ach, system);
        var settings = Obj("Settings", system.transform.Find("Settings_Panel").gameObject).AddComponent<ToggleSettings>();
        Fill(settings, settings.gameObject);
        // The sounds parent is tagged GUI. Inside it, IntroSong is tagged Music and has a
        // 30-length clip; Click and Button are tagged Sound.
        var sounds = Obj("Sounds", system);
        sounds.tag = "GUI";
        foreach (var snd in new[] { "Click", "Button", "IntroSong" })
        {
            var g = Obj(snd, sounds);
            g.tag = snd == "IntroSong" ? "Music" : "Sound";
            g.AddComponent<AudioSource>().clip = new AudioClip(snd, snd == "IntroSong" ? 30 : 1);
            g.AddComponent<TriggerState>();
        }
    }
}
