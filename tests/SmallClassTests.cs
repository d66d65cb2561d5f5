using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SmallClassTests : WorldTest
{
    [Fact]
    public void ShippedDataParsesThroughTheGamesParsersWithEveryKeyStored()
    {
        var holder = Obj("Menu");
        // An inactive holder keeps Awake from running on the added components, so only the parsers
        // called here fill PlayerPrefs.
        holder.active = false;
        var menu = holder.AddComponent<Main_Menu>();
        var shop = holder.AddComponent<BallSelection>();
        menu.ParseData(Data("Levels"));
        shop.ParseData(Data("BowlingBalls"));
        // The language and achievement-name parsers are private and are called by reflection.
        foreach (string name in new[] { "ParseLanguage", "ParseAchievementNames" })
            typeof(Main_Menu).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null);

        var lanes = Scenes.Keys("Levels");
        Assert.Equal(5, lanes.Length);
        Assert.All(lanes, l => Assert.NotEqual("", PlayerPrefs.GetString(l + "Cost")));
        // 05_Mine_Lane is among the first three lanes, and Cosmic and Barnyard are the last two in
        // either order.
        Assert.Contains("05_Mine_Lane", lanes.Take(3));
        Assert.Equal(new[] { "02_Cosmic_Alley", "03_Barnyard_Lane" }, lanes.Skip(3).OrderBy(l => l));
        // The first lane and the first ball are marked purchased from the start.
        Assert.Equal("1", PlayerPrefs.GetString(lanes[0] + "Purchased"));

        Assert.Equal("BowlingBall_1", shop.BallKeys[0]);
        Assert.True(shop.BallKeys.Length > 6);
        Assert.Equal("1", PlayerPrefs.GetString("BowlingBall_1Purchased"));
        Assert.All(shop.BallKeys, b =>
        {
            Assert.InRange(int.Parse(PlayerPrefs.GetString(b + "Spin")), 0, 5);
            Assert.InRange(int.Parse(PlayerPrefs.GetString(b + "Speed")), 0, 5);
            Assert.NotEqual("", PlayerPrefs.GetString(b + "Name"));
            Assert.NotEqual("", PlayerPrefs.GetString(b + "Type"));
        });
        // A trailing newline yields an empty last key, so blank lines are kept, not skipped.
        shop.ParseData(Data("BowlingBalls") + "\n");
        Assert.Equal("", shop.BallKeys.Last());

        // Scans the game's sources, four folders above the test binary, for every
        // AwardAchievement("id") literal. Each id must have stored text and a name.
        var awarded = System.IO.Directory.GetFiles(System.IO.Path.Combine(System.AppContext.BaseDirectory, "../../../../src"), "*.cs")
            .SelectMany(f => System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(f), "AwardAchievement\\(\"(\\w+)\"").Select(m => m.Groups[1].Value))
            .Distinct().ToList();
        Assert.True(awarded.Count > 30);
        Assert.All(awarded, id => Assert.True(PlayerPrefs.GetString("lang_" + id) != "" && PlayerPrefs.GetString("name_" + id) != "", id));
    }

    [Fact]
    public void LaneDotsLightOnlyTheStoredLane()
    {
        // LevelInd is static and is shared across tests, so it is cleared first.
        IndSelectLevel.LevelInd.Clear();
        var dots = Enumerable.Range(0, 4).Select(i => Obj("Dot" + i).AddComponent<UIStateToggleBtn>()).ToList();
        IndSelectLevel.LevelInd.AddRange(dots);
        PlayerPrefs.SetInt("CurrentSelectedLevel", 2);
        dots[0].gameObject.AddComponent<IndSelectLevel>().UpdateSelection();
        // Only the stored lane, index 2, gets state 0.
        Assert.Equal(new[] { 1, 1, 0, 1 }, dots.Select(d => d.StateNum));
    }

    [Fact]
    public void CommentatorSpeaksOnlyWhileCommentaryIsOn()
    {
        var g = Obj("Commentators");
        g.AddComponent<AudioSource>();
        var c = g.AddComponent<CommentatorMgr>();
        c.StrikeClips = new[] { new AudioClip("strike", 2) };
        PlayerPrefs.SetInt("COMM", 0);
        // Init rereads COMM, so the flag change counts only after calling it again.
        c.Init();
        g.SendMessage("StrikeAudio");
        Assert.False(g.audio.isPlaying);
        PlayerPrefs.SetInt("COMM", 1);
        c.Init();
        g.SendMessage("StrikeAudio");
        Assert.True(g.audio.isPlaying);
        Assert.Equal(("strike", 1f), (g.audio.clip.name, g.audio.volume));
    }

    [Fact]
    public void PowerUpIsChosenOnlyWhileItsCountIsAboveZero()
    {
        var lc = Obj("LevelController").AddComponent<LevelController>();
        lc.enabled = false;
        lc.SpinPanel = Obj("SpinPanel"); lc.MenuBgk = Obj("MenuBgk"); lc.PanelMgr = Obj("Panels").AddComponent<UIPanelManager>();
        var mgr = Obj("PowerUp_Panel").AddComponent<PowerBallMgr>();
        mgr.LevelControl = lc;
        // Paused, so a timeScale above zero shows that a power-up was picked.
        Time.timeScale = 0;
        PlayerPrefs.SetInt("PowerUpSteer", 1);
        // No split count is stored, so nothing is chosen and the game stays paused.
        mgr.SelectSplit();
        Assert.Equal(("", 0f), (PlayerPrefs.GetString("CurrentPowerUp"), Time.timeScale));
        mgr.SelectSteer();
        Assert.Equal("PowerUpSteer", PlayerPrefs.GetString("CurrentPowerUp"));
        Assert.True(Time.timeScale > 0);
    }

    [Fact]
    public void HighScoreGoesToGameCenterOnThePhoneOnly()
    {
        var hs = Obj("HighScores").AddComponent<High_Scores>();
        // Off the phone, no Game Center call is made.
        Assert.DoesNotContain("GameCenterBinding", Log(() => hs.SubmitScore(180, "board")));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("GameCenterBinding.reportScore 180 board", Log(() => hs.SubmitScore(180, "board")));
    }
}
