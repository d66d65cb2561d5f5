using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The ten pins of a lane, numbered as in bowling (Pins[0] is the head pin, Pins[6] and Pins[9]
/// the back corners). A pin is down when it has tilted well away from upright or left its spot.
/// </summary>
[Serializable]
public class PinController : MonoBehaviour
{
	public GameObject[] Pins;
	public int GoldenPinCount = 1;
	public Material GoldMaterial;
	public Material PinMaterial;
	public float TiltAngle = 30;
	public LevelController LevelControl;
	public List<int> GoldenPins = new List<int>();
	private Vector3[] Spots;
	private Quaternion[] SpotRotations;
	private List<int> StandingAtStart = new List<int>();
	private int GoldDownShown;

	// Lateral place (bowler's left is negative) and row of each pin, for telling splits apart.
	private static readonly int[] Lane = { 0, -1, 1, -2, 0, 2, -3, -1, 1, 3 };
	private static readonly int[] Row = { 0, 1, 1, 2, 2, 2, 3, 3, 3, 3 };
	private static readonly Dictionary<string, string> SplitNames = new Dictionary<string, string>
	{
		{ "7-10", "SPLIT710" }, { "2-7", "Baby Split" }, { "8-10", "Cincinnati" }, { "5-10", "Woolworth" },
		{ "5-7", "Dime Store" }, { "5-7-10", "Sour Apple" }, { "4-6-7-10", "Golden Gate" },
		{ "3-7-10", "Christmas Tree" }, { "4-6", "Goal Posts" }, { "4-6-7-8-10", "The Greek Church" },
		{ "4-6-7-9-10", "The Greek Church" }, { "4-6-7-8-9-10", "The Big Six" }, { "2-10", "2-10 Split" },
		{ "3-10", "3-10 Split" }, { "4-10", "4-10 Split" }, { "6-7", "6-7 Split" }, { "3-7", "3-7 Split" }
	};

	public virtual void Awake()
	{
		if (Pins == null || Pins.Length == 0)
			Pins = transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
		Spots = Pins.Select(p => p.transform.localPosition).ToArray();
		SpotRotations = Pins.Select(p => p.transform.localRotation).ToArray();
		DrawGoldenPins();
		StandingAtStart = Standing();
	}

	public virtual void Start()
	{
		if (!LevelControl && GameObject.Find("LevelController"))
			LevelControl = GameObject.Find("LevelController").GetComponent("LevelController") as LevelController;
	}

	/// <summary>While a ball rolls, a newly fallen golden pin updates the golden pin preview.</summary>
	public virtual void Update()
	{
		int goldDown = QuickGPCheck();
		if (goldDown > GoldDownShown)
		{
			GoldDownShown = goldDown;
			if (LevelControl)
				LevelControl.DoFastScoreGP();
		}
	}

	public virtual bool IsDown(int pin)
	{
		Transform t = Pins[pin].transform;
		Vector3 moved = t.localPosition - Spots[pin];
		moved.y = 0;
		float tilt = Vector3.Dot(t.up, transform.up);
		return tilt < Mathf.Cos(TiltAngle * Mathf.Deg2Rad) || moved.magnitude > PinSpacing() / 3;
	}

	private float PinSpacing()
	{
		return Vector3.Distance(Spots[0], Spots[1]);
	}

	private List<int> Standing()
	{
		return Enumerable.Range(0, Pins.Length).Where(i => Pins[i].active && !IsDown(i)).ToList();
	}

	/// <summary>Pins down now that stood when this ball started.</summary>
	public virtual int pinsKnockedDown()
	{
		return StandingAtStart.Count(i => IsDown(i));
	}

	/// <summary>Golden pins down since the frame's pins were set, those hidden after an earlier ball included.</summary>
	public virtual int GoldPinsKnockedDown()
	{
		return GoldenPins.Count(p => IsDown(p - 1));
	}

	/// <summary>Golden pins down so far in this frame.</summary>
	public virtual int QuickGPCheck()
	{
		return GoldPinsKnockedDown();
	}

	/// <summary>
	/// After a first ball: "" when no split, else the split's name (SPLIT710 for the 7-10, Split
	/// for an unnamed one). A split leaves the head pin down and the standing pins in two or
	/// more groups that no standing pin joins.
	/// </summary>
	public virtual string CheckForSplits()
	{
		List<int> standing = Standing();
		if (standing.Contains(0) || standing.Count < 2)
			return string.Empty;
		List<int> group = new List<int> { standing[0] };
		for (int k = 0; k < group.Count; k++)
			foreach (int other in standing)
				if (!group.Contains(other) && Touching(group[k], other))
					group.Add(other);
		if (group.Count == standing.Count)
			return string.Empty;
		string key = string.Join("-", standing.Select(i => (i + 1).ToString()).ToArray());
		string name;
		if (!SplitNames.TryGetValue(key, out name))
			name = "Split";
		Debug.Log("Split " + key + ": " + name);
		return name;
	}

	private static bool Touching(int a, int b)
	{
		int rows = Math.Abs(Row[a] - Row[b]);
		int lanes = Math.Abs(Lane[a] - Lane[b]);
		return (rows == 0 && lanes == 2) || (rows == 1 && lanes == 1);
	}

	public virtual void hideAllPins()
	{
		foreach (GameObject pin in Pins)
			pin.SetActiveRecursively(false);
	}

	public virtual void hideOffPins()
	{
		for (int i = 0; i < Pins.Length; i++)
			if (IsDown(i))
				Pins[i].SetActiveRecursively(false);
	}

	/// <summary>All ten pins back on their spots, upright and shown, with golden pins drawn again.</summary>
	public virtual void PinsResetFrame()
	{
		for (int i = 0; i < Pins.Length; i++)
		{
			Pins[i].SetActiveRecursively(true);
			PutBack(i);
		}
		DrawGoldenPins();
		StandingAtStart = Standing();
		GoldDownShown = 0;
	}

	/// <summary>Fallen pins stay hidden; standing ones are set back on their spots.</summary>
	public virtual void PinsResetPlayer()
	{
		hideOffPins();
		StandingAtStart = Standing();
		foreach (int i in StandingAtStart)
			PutBack(i);
		GoldDownShown = QuickGPCheck();
	}

	private void PutBack(int pin)
	{
		Pins[pin].transform.localPosition = Spots[pin];
		Pins[pin].transform.localRotation = SpotRotations[pin];
		if (Pins[pin].rigidbody)
		{
			Pins[pin].rigidbody.velocity = Vector3.zero;
			Pins[pin].rigidbody.angularVelocity = Vector3.zero;
		}
	}

	private void DrawGoldenPins()
	{
		GoldenPins = Enumerable.Range(1, Pins.Length).OrderBy(i => UnityEngine.Random.value).Take(GoldenPinCount).ToList();
		for (int i = 0; i < Pins.Length; i++)
		{
			Material material = GoldenPins.Contains(i + 1) ? GoldMaterial : PinMaterial;
			if (material && Pins[i].renderer)
				Pins[i].renderer.sharedMaterial = material;
		}
		Debug.Log("Golden pins: " + string.Join(",", GoldenPins.Select(p => p.ToString()).ToArray()));
	}

	private void KnockDown(int pin)
	{
		Pins[pin].transform.rotation = Quaternion.AngleAxis(90, transform.right) * Pins[pin].transform.rotation;
	}

	/// <summary>Editor test key D: every standing pin down.</summary>
	public virtual void KnockDownPins()
	{
		foreach (int i in Standing())
			KnockDown(i);
	}

	/// <summary>Editor test key S: all down but 7 and 10.</summary>
	public virtual void SplitPins()
	{
		foreach (int i in Standing())
			if (i != 6 && i != 9)
				KnockDown(i);
	}

	/// <summary>Editor test key A: all down but one.</summary>
	public virtual void DropNine()
	{
		List<int> standing = Standing();
		int keep = standing.Count > 0 ? standing[UnityEngine.Random.Range(0, standing.Count)] : -1;
		foreach (int i in standing)
			if (i != keep)
				KnockDown(i);
	}
}
