/*
 * Drives the Menu scene through host commands and checks its panels, pref keys and indicator rows.
 * The helpers read the Main_Menu and UIPanelManager on the "Menu System" object, and test whether
 * a path exists through GameObject.Find, which returns null for inactive or absent objects. Dots
 * collects the state numbers of a row of toggle buttons; in every row asserted here, the single 0
 * marks the selected lane or page. Tests set PlayerPrefs before loading the menu because the menu
 * reads them when it starts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuSceneTests : GameTest
{
    static Main_Menu Menu => GameObject.Find("Menu System").GetComponent<Main_Menu>();
    static string Panel => GameObject.Find("Menu System").GetComponent<UIPanelManager>().CurrentPanel.name;
    static bool Shown(string path) => GameObject.Find(path) != null;
    /// <summary>
    /// Entries come in GetComponentsInChildren order, so each index matches a lane or page
    /// position.
    /// </summary>
    static int[] Dots(string parent) =>
        GameObject.Find(parent).GetComponentsInChildren<UIStateToggleBtn>().Select(d => d.StateNum).ToArray();

    /// <summary>The menu as the host starts it, on its lane page (the Bowl panel's button).</summary>
    static void LanePage() =>
        Play("load Menu", "wait 3", "press Menu_System BringIn Options_Panel", "press Menu_System InitPlayerScreen");

    [Fact]
    public void MenuStartStoresTheDataKeepsUnlocksBuildsTheLaneIconsAndStatsAndPlaysTheIntroOnceAtTheMusicVolume()
    {
        // These prefs are set before the load so that menu start reads them.
        PlayerPrefs.SetInt("PlayIntro", 1);
        PlayerPrefs.SetInt("stHighScore", 180);
        PlayerPrefs.SetInt("stSplitTotal", 9);
        PlayerPrefs.SetInt("stSplitPicksTotal", 7);
        PlayerPrefs.SetInt("gb_double_1", 1);
        string log = Log(() => Play("load Menu", "wait 3"));
        // Menu start stores lane costs and achievement texts in prefs, and keeps the
        // already-earned gb_double_1 at 1.
        Assert.Equal(("300", "Bowl your first strike", "First Strike", 1),
            (PlayerPrefs.GetString("04_Vegas_LaneCost"), PlayerPrefs.GetString("lang_gb_strike_1"), PlayerPrefs.GetString("name_gb_strike_1"), PlayerPrefs.GetInt("gb_double_1")));
        Assert.Equal(5, GameObject.Find("LevelSelectPanel").transform.childCount);
        // Only the locked lane shows its lock child.
        Assert.True(Shown("LevelSelectPanel/04_Vegas_Lane/04_Vegas_Lanelock"));
        Assert.False(Shown("LevelSelectPanel/01_Classic_Lane/01_Classic_Lanelock"));
        Assert.Equal(new[] { 0, 1, 1, 1, 1 }, Dots("LevelIndicators"));
        // 7 of 9 is 77.8%, shown as 77%, so the percentage is cut down rather than rounded.
        Assert.Equal(("Highest Score: 180", "Split Pickups: 77%  (7/9)"), (Menu.HighScore.Text, Menu.SplitPickups.Text));
        Assert.Equal("lane_01_Classic_Lane", GameObject.Find("LevelSettings").GetComponent<LevelSettings>().GameCenterID);
        Assert.Contains("Camera path Menu", log);
        Assert.False(Shown("PinSetup"));
        Assert.Equal("Main_Menu", Panel);
        Assert.Contains("play IntroSong", log);
        var song = GameObject.Find("Sounds/IntroSong").audio;
        // The intro starts at volume 0 until music is toggled on, when it takes the music volume
        // of 0.4.
        Assert.Equal(0, song.volume);
        Play("press Settings ToggleMusic");
        Assert.Equal(0.4f, song.volume);

        // On the second load the intro is not played again. A split total of 0 shows 0% rather
        // than dividing by zero.
        PlayerPrefs.SetInt("stSplitTotal", 0);
        log = Log(() => Play("load Menu", "wait 3"));
        Assert.DoesNotContain("play IntroSong", log);
        Assert.Equal("Split Pickups: 0%  (0/0)", Menu.SplitPickups.Text);
        Assert.Equal(new[] { 0, 1, 1, 1, 1 }, Dots("LevelIndicators"));
    }

    [Fact]
    public void ALaneIsChosenByButtonsAndSwipesAndUnlockedOnlyWithEnoughGoldenPins()
    {
        LanePage();
        Play("press Menu_System NextLevel", "wait 1");
        // NextLevel moves to index 1, stores its lane name, and moves the 0 in the dots to the
        // second place.
        Assert.Equal((1, "04_Vegas_Lane"), (PlayerPrefs.GetInt("CurrentSelectedLevel"), PlayerPrefs.GetString("SelectedLevel")));
        Assert.Equal(new[] { 1, 0, 1, 1, 1 }, Dots("LevelIndicators"));
        Assert.Equal("300", Text("LevelCost_Text"));
        Assert.True(Shown("Options_Panel/UnlockBtn") && !Shown("Options_Panel/BowlBtn"));
        // With no golden pins, Unlock opens Confirm_NoGP and stores no purchase key.
        Play("press Menu_System Unlock");
        Assert.Equal("Confirm_NoGP", Panel);
        Assert.False(PlayerPrefs.HasKey("04_Vegas_LanePurchased"));

        Play("press Menu_System CancelReturn");
        PlayerPrefs.SetInt("skPinsEarned", 350);
        Play("press Menu_System Unlock");
        // With 350 earned, the purchase stores "1", counts 300 as spent, and shows 350 − 300 = 50
        // pins left.
        Assert.Equal(("Options_Panel", "1", 300, "50"), (Panel, PlayerPrefs.GetString("04_Vegas_LanePurchased"), PlayerPrefs.GetInt("skPinsSpent"), Text("GoldpinTotal_Text")));
        Assert.True(Shown("Options_Panel/BowlBtn") && !Shown("Options_Panel/UnlockBtn"));

        // A 500-pixel leftward swipe in 0.3 s advances one lane to index 2.
        Play("swipe 700 600 200 600 0.3", "wait 1");
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentSelectedLevel"));
        // A 250-pixel swipe over a full second changes nothing. The 400-pixel one steps back to 1,
        // and PrevLevel then reaches 0.
        Play("swipe 200 600 450 600 1", "wait 1");
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentSelectedLevel"));
        Play("swipe 200 600 600 600 1", "press Menu_System PrevLevel", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentSelectedLevel"));
    }

    [Fact]
    public void TheFreeBuildShowsTheUpsellPastTheThirdLaneAndFallsBackToTheMineLane()
    {
        // The free build is started on lane index 1, where its Unlock button is still shown.
        PlayerPrefs.SetInt("gameFree", 1);
        PlayerPrefs.SetInt("CurrentSelectedLevel", 1);
        LanePage();
        Assert.True(Shown("Options_Panel/UnlockBtn"));
        // In the free build, one 700-pixel fast swipe from index 1 ends on index 4. There the
        // upsell replaces the Unlock button.
        Play("swipe 800 600 100 600 0.2", "wait 1");
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentSelectedLevel"));
        Assert.True(Menu.UpsellObject.active);
        Assert.False(Shown("Options_Panel/UnlockBtn"));
        // Pressing Upsell is expected to log the opening of a URL.
        Assert.Contains("Opening URL: http://www.example-games.example/", Log(() => Play("press Menu_System Upsell")));
        // Two PrevLevel presses go back to index 2, which hides the upsell.
        Play("press Menu_System PrevLevel", "press Menu_System PrevLevel");
        Assert.False(Menu.UpsellObject.active);

        // Reloading with stored index 3 in the free build is expected to select the Mine lane's
        // settings.
        PlayerPrefs.SetInt("CurrentSelectedLevel", 3);
        Play("load Menu", "wait 3");
        Assert.Equal("lane_05_Mine_Lane", GameObject.Find("LevelSettings").GetComponent<LevelSettings>().GameCenterID);
    }

    [Fact]
    public void PlayersAreAddedAndARemovedPlayerShiftsTheLaterOnesDownOfThreeOrFour()
    {
        // Names are stored for all four slots beforehand, so an added player takes the stored
        // name.
        foreach (var (i, name) in new[] { (1, "Ann"), (2, "Bob"), (3, "Cy"), (4, "Dee") }) PlayerPrefs.SetString("Player" + i + "Name", name);
        LanePage();
        Assert.Equal("Add Player", Menu.NameText2.Text);
        // Each pass adds player n through edit, ball select, back to options and PlayerSelect.
        // Three passes bring the count from 1 to 4.
        foreach (var n in new[] { 2, 3, 4 })
            Play("press Menu_System EditPlayer" + n, "press Menu_System BringIn BallSelect_Panel",
                "press Menu_System BringIn Options_Panel", "press Menu_System PlayerSelect");
        Assert.Equal((4, "Dee"), (PlayerPrefs.GetInt("NumberPlayers"), Menu.NameText4.Text));
        Assert.True(Shown("4UP_DisplayBall"));

        // Deleting slot 2 shifts the later players down one slot. Doing it again leaves two
        // players, with slot 3 back to "Add Player" and the 3UP ball display gone.
        Play("press Menu_System DeletePlayer2", "wait 0.1");
        Assert.Equal((3, "Cy", "Dee"), (PlayerPrefs.GetInt("NumberPlayers"), Menu.NameText2.Text, Menu.NameText3.Text));
        Play("press Menu_System DeletePlayer2", "wait 0.1");
        Assert.Equal((2, "Dee", "Add Player"), (PlayerPrefs.GetInt("NumberPlayers"), Menu.NameText2.Text, Menu.NameText3.Text));
        Assert.False(Shown("3UP_DisplayBall"));
    }

    [Fact]
    public void TheBallShopPagesShowsABallUnlocksItWithEnoughPinsAndGivesItToThePlayer()
    {
        PlayerPrefs.SetInt("skPinsEarned", 120);
        Play("load Menu", "wait 3", "press Menu_System EditPlayer1", "press Menu_System BringIn BallSelect_Panel");
        // The 0 marks the shown page: page 0 first, page 1 after NextBallPage.
        Assert.Equal(new[] { 0, 1 }, Dots("PageIndicators"));
        Play("press BallSelect_Panel NextBallPage", "wait 1");
        Assert.Equal(new[] { 1, 0 }, Dots("PageIndicators"));
        // A quick 400-pixel rightward swipe returns to Page_0. A 570-pixel leftward swipe still
        // turns the page even though it takes 2 seconds.
        Play("swipe 300 300 700 300 0.3", "wait 1");
        Assert.Equal("Page_0", PlayerPrefs.GetString("SelectedPage"));
        Assert.Equal(new[] { 0, 1 }, Dots("PageIndicators"));
        Play("swipe 750 300 180 300 2", "wait 1");
        Assert.Equal("Page_1", PlayerPrefs.GetString("SelectedPage"));

        var shop = GameObject.Find("BallSelect_Panel").GetComponent<BallSelection>();
        Play("press BowlingBall_2 SelectBall");
        Assert.Equal(("Ruby", "TYPE: Power", "100"), (shop.BallNameText.Text, shop.BallTypeText.Text, shop.BallCostText.Text));
        Assert.Equal(new[] { 0, 0, 0, 1, 1 }, shop.SpeedStars.Select(s => s.StateNum));
        Assert.Equal(new[] { 0, 0, 1, 1, 1 }, shop.SpinStars.Select(s => s.StateNum));
        Assert.True(Shown("BallSelect_Panel/UnlockBtn") && !Shown("BallSelect_Panel/SelectBtn"));

        // Ball 3 cannot be bought with 120 pins and leads to Confirm_NoGP. Ball 2 costs 100,
        // leaving 120 − 100 = 20.
        Play("press BowlingBall_3 SelectBall", "press BallSelect_Panel Unlock");
        Assert.Equal("Confirm_NoGP", Panel);
        Assert.False(PlayerPrefs.HasKey("BowlingBall_3Purchased"));
        Play("press Menu_System CloseGPPanel", "press BowlingBall_2 SelectBall", "press BallSelect_Panel Unlock");
        Assert.Equal(("BallSelect_Panel", 100, "20"), (Panel, PlayerPrefs.GetInt("skPinsSpent"), shop.GoldpinTotal.Text));
        Assert.True(Shown("BallSelect_Panel/SelectBtn"));

        var ball = GameObject.Find("DisplayBallParent/BowlingBall_2").transform;
        var turn = ball.localRotation;
        // Dragging across the screen turns the displayed ball.
        Play("down 512 384", "move 560 384", "move 620 384", "up 620 384", "wait 0.5");
        Assert.NotEqual(turn, ball.localRotation);

        // PlayerSelect gives the player the ball chosen in the shop.
        Play("press Menu_System BringIn Options_Panel", "press Menu_System PlayerSelect");
        Assert.Equal("BowlingBall_2", PlayerPrefs.GetString("Player1Ball"));
    }

    [Fact]
    public void ClickAndPurchaseSoundsPlayOnlyWithSoundOnAtItsVolumeAndExitQuits()
    {
        Play("load Menu", "wait 3");
        var click = GameObject.Find("Sounds/Click").audio;
        // No SOUND pref is set here, so click and purchase sounds stay silent at volume 0 until
        // ToggleSound turns them on at volume 1.
        Play("press Menu_System PlayClickSound", "press Menu_System PlayKaching");
        Assert.False(click.isPlaying || Menu.audio.isPlaying);
        Assert.Equal(0, click.volume);
        Play("press Settings ToggleSound", "press Menu_System PlayClickSound", "press Menu_System PlayKaching");
        Assert.True(click.isPlaying && Menu.audio.isPlaying);
        Assert.Equal(1, click.volume);
        Assert.Contains("Application.Quit", Log(() => Play("press Menu_System ExitGame")));
    }
}
