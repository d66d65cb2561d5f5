using System;
using UnityEngine;

/// <summary>Starts each test from an empty world and builds objects as a scene holds them.</summary>
public abstract class WorldTest
{
    protected WorldTest() { World.Reset(); }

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
