using System;
using UnityEngine;

/// <summary>Starts each test from an empty world and builds objects as a scene holds them.</summary>
public abstract class WorldTest
{
    protected WorldTest() { World.Reset(); }

    /// <summary>A data file of the game's Resources.</summary>
    protected static string Data(string name) => ((TextAsset)Resources.Load(name, typeof(TextAsset))).text;

    protected static GameObject Obj(string name, GameObject parent = null, Vector3 position = default)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.position = position;
        return g;
    }

    /// <summary>A main camera at the origin looking down -z, as the game's view looks down the lane.</summary>
    protected static Camera MainCamera()
    {
        var g = Obj("Main Camera");
        g.tag = "MainCamera";
        g.transform.rotation = Quaternion.Euler(0, 180, 0);
        return g.AddComponent<Camera>();
    }

    protected static void Pointer(Camera cam, Vector3 world, bool down)
    {
        Input.SetPointer(cam.WorldToScreenPoint(world), down);
        World.Step();
    }

    /// <summary>What the game logs while the action runs.</summary>
    protected static string Log(Action action)
    {
        var old = Console.Out;
        var w = new System.IO.StringWriter();
        Console.SetOut(w);
        try { action(); } finally { Console.SetOut(old); }
        return w.ToString();
    }
}

/// <summary>Starts each test from the host's scenes, as the player starts the game.</summary>
public abstract class GameTest : WorldTest
{
    protected GameTest() { Scenes.Register(); }

    /// <summary>An empty world and empty prefs again, with the host's scenes, for a second game in one test.</summary>
    protected static void Restart() { World.Reset(); Scenes.Register(); }

    protected static void Play(params string[] lines) { foreach (var line in lines) Host.Do(line); }

    /// <summary>What the menu stores before Bowl, then the Game scene up to the first ball held.</summary>
    protected static LevelController StartGame(string ball = "BowlingBall_1", int players = 1, string lane = "01_Classic_Lane")
    {
        var holder = new GameObject("Data") { active = false };
        holder.AddComponent<BallSelection>().ParseData(Data("BowlingBalls"));
        PlayerPrefs.SetInt("NumberPlayers", players);
        for (int i = 1; i <= players; i++) { PlayerPrefs.SetString("Player" + i + "Name", "P" + i); PlayerPrefs.SetString("Player" + i + "Ball", ball); }
        PlayerPrefs.SetString("SelectedLevel", lane);
        PlayerPrefs.SetInt("SOUND", 1);
        Play("load Game", "wait 5");
        return Game;
    }

    protected static LevelController Game => GameObject.Find("LevelController").GetComponent<LevelController>();
    protected static string Text(string path) => GameObject.Find(path).GetComponent<SpriteText>().Text;

    protected static GameObject Ball => GameObject.Find("BowlingBall");
    protected const string Throw = "swipe 512 260 512 740 0.2";
}
