/*
 * Checks menu and scene components whose fields are wired inside World.Build. Achievements are
 * stored in PlayerPrefs and shown one badge at a time. Settings toggles drive prefs, tagged audio
 * volumes and checkbox states, and NameEntry shows a stored name. Tutorial tips move and fade a
 * hand, and the follow camera tracks then coasts. PlayerPrefs values are set before the call that
 * reads them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneComponentTests : WorldTest
{
    /// <summary>
    /// The material starts white with alpha 1, so a later change to renderer colour or alpha shows
    /// the component under test changed it.
    /// </summary>
    static GameObject Shown(string name, GameObject parent = null)
    {
        var g = Obj(name, parent);
        g.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { color = Color.white };
        return g;
    }

    [Fact]
    public void AchievementsStoreUnlocksShowOneBadgeAtATimeAndOpenThePanel()
    {
        var menu = Obj("MenuSystem");
        var panel = Obj("Achievements_Panel", menu);
        panel.AddComponent<UIPanel>();
        // The panel starts inactive so LaunchAchievements can be seen to switch it on.
        panel.active = false;
        var badge = Obj("Badge");
        var text = Obj("BadgeText", badge).AddComponent<SpriteText>();
        Achievements ach = null;
        World.Build(() =>
        {
            ach = menu.AddComponent<Achievements>();
            menu.AddComponent<UIPanelManager>();
            ach.Badge = badge; ach.BadgeText = text; ach.BadgeIcon = Shown("Icon", badge);
        });
        // Badge text is read from the pref "lang_" plus the achievement id.
        PlayerPrefs.SetString("lang_gb_strike_1", "First strike");
        PlayerPrefs.SetString("lang_game_score_250", "250 game");
        World.Step();
        // A one-strike streak stores 1 under gb_strike_1 but leaves gb_10_strikes at 0. By 0.3 the
        // badge shows its text and sits at y 100.
        ach.StrikeAchievement(1);
        World.Run(0.3f);
        Assert.Equal(1, PlayerPrefs.GetInt("gb_strike_1"));
        Assert.Equal(0, PlayerPrefs.GetInt("gb_10_strikes"));
        Assert.Equal("First strike", text.Text);
        Assert.Equal(100, badge.transform.position.y, 1);
        // A 260 game unlocks game_score_250 but not game_score_200. Its badge waits behind the
        // first: the first text is still shown at 4.3 and replaced by 6.5.
        ach.GameScoreAchievement(260);
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("game_score_250"), PlayerPrefs.GetInt("game_score_200")));
        World.Run(4f);
        Assert.Equal("First strike", text.Text);
        World.Run(2.2f);
        Assert.Equal("250 game", text.Text);

        // With stSparesTotal at 19, one SpareAchievement unlocks career_20_spares. A three-strike
        // streak unlocks gb_turkey_1 while gb_10_strikes stays 0, 500 gold pins unlock earn_gp_2
        // but not earn_gp_5, and a Cincinnati split unlocks split_2.
        PlayerPrefs.SetInt("stStrikesTotal", 5);
        PlayerPrefs.SetInt("stSparesTotal", 19);
        ach.StrikeAchievement(3);
        ach.SpareAchievement();
        ach.GoldPinsAchievement(500);
        ach.SplitAchievement("Cincinnati");
        foreach (var id in new[] { "gb_turkey_1", "career_20_spares", "earn_gp_2", "split_2" })
            Assert.Equal(1, PlayerPrefs.GetInt(id));
        Assert.Equal(0, PlayerPrefs.GetInt("gb_10_strikes") + PlayerPrefs.GetInt("earn_gp_5"));

        // On the default platform LaunchAchievements activates Achievements_Panel and makes it the
        // UIPanelManager's current panel. On IPhonePlayer it calls
        // GameCenterBinding.showAchievements, which Log captures.
        ach.LaunchAchievements();
        Assert.True(panel.active);
        Assert.Equal("Achievements_Panel", menu.GetComponent<UIPanelManager>().CurrentPanel.name);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("GameCenterBinding.showAchievements", Log(ach.LaunchAchievements));
    }

    [Fact]
    public void ToggleSettingsFlipPrefsSetTaggedVolumesAndShowStoredValues()
    {
        var music = Obj("Song"); music.tag = "Music"; music.AddComponent<AudioSource>();
        var sound = Obj("Pins"); sound.tag = "Sound"; sound.AddComponent<AudioSource>();
        var boxes = new UIStateToggleBtn[5];
        ToggleSettings t = null;
        World.Build(() =>
        {
            for (int i = 0; i < 5; i++) boxes[i] = Obj("Box" + i).AddComponent<UIStateToggleBtn>();
            t = Obj("Settings").AddComponent<ToggleSettings>();
            (t.CheckBox_Music, t.CheckBox_Sound, t.CheckBox_Commentary, t.CheckBox_FollowMode, t.CheckBox_Tutorial) =
                (boxes[0], boxes[1], boxes[2], boxes[3], boxes[4]);
        });
        // From MUSIC 1, ToggleMusic stores 0 and sets the Music-tagged source to volume 0, and
        // toggling again restores 1 and volume 0.4. One ToggleSound gives SOUND 1 and the
        // Sound-tagged source volume 1.
        PlayerPrefs.SetInt("MUSIC", 1);
        t.ToggleMusic();
        Assert.Equal((0, 0f), (PlayerPrefs.GetInt("MUSIC"), music.audio.volume));
        t.ToggleMusic();
        Assert.Equal((1, 0.4f), (PlayerPrefs.GetInt("MUSIC"), music.audio.volume));
        t.ToggleSound();
        Assert.Equal((1, 1f), (PlayerPrefs.GetInt("SOUND"), sound.audio.volume));
        t.ToggleCommentary(); t.ToggleTut();
        t.ToggleFollowMode(); t.ToggleFollowMode();
        // SetToggleMenu copies the stored prefs to the boxes in the order music, sound,
        // commentary, follow mode, tutorial. Follow mode, toggled twice, shows 0 and the rest show
        // 1.
        t.SetToggleMenu();
        Assert.Equal(new[] { 1, 1, 1, 0, 1 }, boxes.Select(b => b.StateNum));
    }

    [Fact]
    public void NameEntryShowsTheCurrentPlayersStoredName()
    {
        NameEntry entry = null;
        DynamicFontSizeSpriteText field = null;
        World.Build(() =>
        {
            field = Obj("Name").AddComponent<DynamicFontSizeSpriteText>();
            entry = Obj("Entry").AddComponent<NameEntry>();
            entry.NameTextField = field;
        });
        // The name is read from "Player" + CurrentPlayer + "Name", so player 3 reads Player3Name.
        PlayerPrefs.SetString("Player3Name", "Ann");
        PlayerPrefs.SetInt("CurrentPlayer", 3);
        entry.StartNameEntry();
        Assert.Equal("Ann", field.Text);
    }

    [Fact]
    public void TutorialShowsEachTipMovesTheHandAndHidesWhenHintsAreOff()
    {
        // The controller is disabled and handed a one-player PlayerData array by reflection,
        // because the field is not public.
        var lc = Obj("LevelController").AddComponent<LevelController>();
        lc.enabled = false;
        typeof(LevelController).GetField("PlayerData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(lc, new[] { new PlayerCard() });
        var hand = Shown("Hand");
        var text = Shown("TutText");
        Tutorial tut = null;
        World.Build(() =>
        {
            tut = Obj("Tutorial").AddComponent<Tutorial>();
            tut.Hand = hand; tut.TutText = text.AddComponent<SpriteText>(); tut.LevelControl = lc; tut.PowerBtn = Obj("Power");
        });
        Assert.False(hand.active || text.active);
        PlayerPrefs.SetInt("TUTORIAL", 1);
        var texts = new System.Collections.Generic.HashSet<string>();
        // For each of six tips, IncreaseCounter then PlayTutorial shows the hand and text, moves
        // the hand and leaves its alpha at 1 by 1.6. Disable then hides the hand and removes its
        // iTween components by the next step.
        for (int tip = 1; tip <= 6; tip++)
        {
            tut.IncreaseCounter();
            tut.PlayTutorial();
            Vector3 start = hand.transform.localPosition;
            World.Run(1.6f);
            Assert.True(hand.active && text.active);
            Assert.NotEqual(start, hand.transform.localPosition);
            Assert.Equal(1, hand.renderer.material.color.a, 2);
            texts.Add(tut.TutText.Text);
            tut.Disable();
            World.Step();
            Assert.False(hand.active);
            Assert.Empty(hand.GetComponents<iTween>());
        }
        // Six different texts show each counter value has its own tip.
        Assert.Equal(6, texts.Count);
        tut.PlayTutorial();
        World.Step();
        // With TUTORIAL set to 0, PlayTutorial hides both the hand and the text within 0.4.
        PlayerPrefs.SetInt("TUTORIAL", 0);
        tut.PlayTutorial();
        World.Run(0.4f);
        Assert.False(hand.active || text.active);
    }

    [Fact]
    public void SmoothFollowLocksOnAtItsDistanceRidesAlongThenCoastsAndSlows()
    {
        // The camera starts 300 in z from the ball, which moves 6 per step. The camera holds z 500
        // for the first 10 steps, and by step 40 it rides at ball z + 400, lower, at smaller x and
        // with a field of view under 60.
        var cam = Obj("View", position: new Vector3(20, 150, 500));
        var ball = Obj("Ball", position: new Vector3(0, 0, 200));
        SmoothFollowLocked follow = null;
        World.Build(() => { cam.AddComponent<Camera>(); follow = cam.AddComponent<SmoothFollowLocked>(); });
        World.Step();
        follow.SetTarget(ball.transform);
        void Roll(int frames) { for (int i = 0; i < frames; i++) { ball.transform.position += new Vector3(0, 0, -6); World.Step(); } }
        Roll(10);
        Assert.Equal(500, cam.transform.position.z, 1);
        Roll(30);
        Assert.Equal(ball.transform.position.z + 400, cam.transform.position.z, 1);
        Assert.True(cam.transform.position.y < 150 && cam.transform.position.x < 20);
        Assert.True(cam.camera.fieldOfView < 60);
        // StopFollow(false) lets the camera coast. The first step moves it 5 to 7 in z, each later
        // step is 0.95 of the one before, and after 2 more it moves under 0.05 per step with the
        // target cleared.
        follow.StopFollow(false);
        float z0 = cam.transform.position.z;
        World.Step();
        float step1 = z0 - cam.transform.position.z;
        float z1 = cam.transform.position.z;
        World.Step();
        Assert.Equal(step1 * 0.95f, z1 - cam.transform.position.z, 1);
        World.Run(2f);
        Assert.InRange(step1, 5, 7);
        Assert.InRange(z1 - cam.transform.position.z, 0, step1 * 60 / 2);
        z1 = cam.transform.position.z;
        World.Step();
        Assert.InRange(z1 - cam.transform.position.z, 0, 0.05f);
        Assert.True(follow.GetTarget() == null);
    }
}
