/*
 * Turns the rolling ball into three half-size copies of the current player's ball. Start builds
 * the copies and a slicer attachment, then parks the copies as inactive, kinematic and
 * non-colliding. Rolling makes the power-up ready one second later, and the first left-button
 * press after that runs Explosion and DoEffect. DoEffect starts an iTween chain, RaiseSlicer then
 * LowerSlicer then FinishSlice, and the last step hides the original and launches the copies
 * sideways. After the split, LateUpdate keeps the original pinned to the middle copy. The
 * recording methods forward to each copy's TransformRecord, and Replay resets the unsplit state
 * and schedules the slice again.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class PowerUpSplit : MonoBehaviour
{
	/// <summary>
	/// Controller on this object, which supplies LevelControl, Player and the velocities the copies
	/// inherit.
	/// </summary>
	private BallController BallCtrl;
	private BallController Ball3Ctrl;
	/// <summary>
	/// isReady is set by PowerUpReady, effectDone makes the effect one-shot, and isTooLate blocks
	/// it; Update checks all three.
	/// </summary>
	private bool isReady;
	private bool effectDone;
	private bool isTooLate;
	private bool lastMouseButton;
	private float StartTime;
	/// <summary>
	/// Stays -1 until the player slices, so Replay schedules a slice only when one really happened.
	/// </summary>
	private float EffectTime = -1.0f;
	private GameObject Ball1;
	private GameObject Ball2;
	private GameObject Ball3;
	private TransformRecord TR1;
	private TransformRecord TR2;
	private TransformRecord TR3;
	/// <summary>
	/// Factor applied to each copy's scale, its mass and the ScaleParticles broadcast.
	/// </summary>
	private float NewScale = 0.5f;
	private Vector3 PrevParentScale;
	/// <summary>
	/// Set by FinishSlice and cleared by Replay; while true, LateUpdate moves this object onto
	/// Ball3.
	/// </summary>
	private bool Split;
	private GameObject Attachment;
	/// <summary>
	/// The attachment follows at this full offset until launch; after launch only its x and z
	/// follow.
	/// </summary>
	public Vector3 AttachOffset = new Vector3(0, 21.0f, 0.0f);
	private bool launchSlicer;
	/// <summary>
	/// Guards the physics launch in FinishSlice so it happens once; later calls only reveal and
	/// unparent the copies.
	/// </summary>
	private bool firstSlice;

	public virtual void Start()
	{
		Debug.Log("PowerUp Bomb Attached");
		BallCtrl = GetComponent("BallController") as BallController;
		var PlayerNum = PlayerPrefs.GetInt("CurrentPlayer");
		// The key is "Player" plus the number plus "Ball", e.g. player 2 reads "Player2Ball"; the
		// value names a prefab under BowlingBalls/.
		var CurBallName = PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", PlayerNum), "Ball"));
		Attachment = Instantiate(Resources.Load("Prefabs/SplitterAttachment", typeof(GameObject)), transform.position, transform.rotation) as GameObject;
		Ball1 = Instantiate(Resources.Load(RuntimeServices.op_Addition("BowlingBalls/", CurBallName), typeof(GameObject)), transform.position, Quaternion.identity) as GameObject;
		Ball2 = Instantiate(Resources.Load(RuntimeServices.op_Addition("BowlingBalls/", CurBallName), typeof(GameObject)), transform.position, Quaternion.identity) as GameObject;
		Ball3 = Instantiate(Resources.Load(RuntimeServices.op_Addition("BowlingBalls/", CurBallName), typeof(GameObject)), transform.position, Quaternion.identity) as GameObject;
		// Each copy is set up as a fired, colliding ball of the same player and level, with
		// LevelControl assigned before Init() and Player after it.
		Ball3Ctrl = Ball3.GetComponent("BallController") as BallController;
		Ball3Ctrl.UI_Ball = false;
		Ball3Ctrl.enabled = true;
		Ball3Ctrl.gameObject.name = "BowlingBall";
		Ball3Ctrl.LevelControl = BallCtrl.LevelControl;
		Ball3Ctrl.Init();
		Ball3Ctrl.Player = BallCtrl.Player;
		Ball3Ctrl.IgnoreCollider = false;
		Ball3Ctrl.Fired = true;
		var tempCtrl = Ball1.GetComponent("BallController") as BallController;
		tempCtrl.UI_Ball = false;
		tempCtrl.gameObject.name = "BowlingBall";
		tempCtrl.enabled = true;
		tempCtrl.LevelControl = BallCtrl.LevelControl;
		tempCtrl.Init();
		tempCtrl.Player = BallCtrl.Player;
		tempCtrl.IgnoreCollider = false;
		tempCtrl.Fired = true;
		tempCtrl = Ball2.GetComponent("BallController") as BallController;
		tempCtrl.UI_Ball = false;
		tempCtrl.enabled = true;
		tempCtrl.gameObject.name = "BowlingBall";
		tempCtrl.LevelControl = BallCtrl.LevelControl;
		tempCtrl.Init();
		tempCtrl.Player = BallCtrl.Player;
		tempCtrl.IgnoreCollider = false;
		tempCtrl.Fired = true;
		// Each axis of each copy is the parent's matching axis times NewScale, e.g. a parent x of
		// 2 gives a copy x of 1.
		var parentScaleX = transform.localScale.x;
		var ball1vec = Ball1.transform.localScale;
		ball1vec.x = parentScaleX * NewScale;
		Ball1.transform.localScale = ball1vec;
		var parentScaleY = transform.localScale.y;
		var ball1VecY = Ball1.transform.localScale;
		ball1VecY.y = parentScaleY * NewScale;
		Ball1.transform.localScale = ball1VecY;
		var parentScaleZ = transform.localScale.z;
		var ball1VecZ = Ball1.transform.localScale;
		ball1VecZ.z = parentScaleZ * NewScale;
		Ball1.transform.localScale = ball1VecZ;
		var parentScaleX2 = transform.localScale.x;
		var ball2Vec = Ball2.transform.localScale;
		ball2Vec.x = parentScaleX2 * NewScale;
		Ball2.transform.localScale = ball2Vec;
		var parentScaleY2 = transform.localScale.y;
		var ball2VecY = Ball2.transform.localScale;
		ball2VecY.y = parentScaleY2 * NewScale;
		Ball2.transform.localScale = ball2VecY;
		var parentScaleZ2 = transform.localScale.y;
		var ball2VecZ = Ball2.transform.localScale;
		ball2VecZ.z = parentScaleZ2 * NewScale;
		Ball2.transform.localScale = ball2VecZ;
		var parentScaleX3 = transform.localScale.x;
		var ball3Vec = Ball3.transform.localScale;
		ball3Vec.x = parentScaleX3 * NewScale;
		Ball3.transform.localScale = ball3Vec;
		var parentScaleY3 = transform.localScale.y;
		var ball3VecY = Ball3.transform.localScale;
		ball3VecY.y = parentScaleY3 * NewScale;
		Ball3.transform.localScale = ball3VecY;
		var parentScaleZ3 = transform.localScale.y;
		var ball3VecZ = Ball3.transform.localScale;
		ball3VecZ.z = parentScaleZ3 * NewScale;
		Ball3.transform.localScale = ball3VecZ;
		TR1 = Ball1.GetComponent("TransformRecord") as TransformRecord;
		TR2 = Ball2.GetComponent("TransformRecord") as TransformRecord;
		TR3 = Ball3.GetComponent("TransformRecord") as TransformRecord;
		// DontRequireReceiver lets these broadcasts pass silently when nothing on a copy handles
		// them.
		Ball1.BroadcastMessage("changeTexture", BallCtrl.LevelControl.SphereMap, SendMessageOptions.DontRequireReceiver);
		Ball2.BroadcastMessage("changeTexture", BallCtrl.LevelControl.SphereMap, SendMessageOptions.DontRequireReceiver);
		Ball3.BroadcastMessage("changeTexture", BallCtrl.LevelControl.SphereMap, SendMessageOptions.DontRequireReceiver);
		Ball1.BroadcastMessage("ScaleParticles", NewScale, SendMessageOptions.DontRequireReceiver);
		Ball2.BroadcastMessage("ScaleParticles", NewScale, SendMessageOptions.DontRequireReceiver);
		Ball3.BroadcastMessage("ScaleParticles", NewScale, SendMessageOptions.DontRequireReceiver);
		// The copies stay kinematic, non-colliding and inactive until FinishSlice, so they cannot
		// touch the original while hidden.
		Ball1.rigidbody.isKinematic = true;
		Ball2.rigidbody.isKinematic = true;
		Ball3.rigidbody.isKinematic = true;
		Ball1.rigidbody.detectCollisions = false;
		Ball2.rigidbody.detectCollisions = false;
		Ball3.rigidbody.detectCollisions = false;
		Ball1.rigidbody.mass = Ball1.rigidbody.mass * NewScale;
		Ball2.rigidbody.mass = Ball2.rigidbody.mass * NewScale;
		Ball3.rigidbody.mass = Ball3.rigidbody.mass * NewScale;
		Ball1.SetActiveRecursively(false);
		Ball2.SetActiveRecursively(false);
		Ball3.SetActiveRecursively(false);
	}

	/// <summary>
	/// Readiness comes one second after rolling starts, through an Invoke of PowerUpReady.
	/// </summary>
	public virtual void Rolling()
	{
		Invoke("PowerUpReady", 1.0f);
    }

    public virtual void PowerUpReady()
	{
		this.isReady = true;
    }
	/// <summary>
	/// Called by Gutterball and Replay; once set, Update can no longer trigger the slice.
	/// </summary>
	public virtual void TooLate()
	{
		this.isTooLate = true;
	}

    public virtual void Gutterball()
	{
		TooLate();
	}

	public virtual void RaiseSlicer()
	{
		// Lifts the attachment 5 units in 0.1 s, then iTween calls LowerSlicer on this gameObject.
		var raiseArguments = new Hashtable() {{"y", Attachment.transform.position.y + 5}, {"time", 0.1f}, {"easetype", "linear"}, {"oncomplete", "LowerSlicer"}, {"oncompletetarget", gameObject}};
        iTween.MoveTo(Attachment, raiseArguments);
    }

    public virtual void LowerSlicer()
	{
		// Drops the attachment to world y 0 in 0.25 s, then iTween calls FinishSlice.
		var lowerArguments = new Hashtable() {{"y", 0}, {"time", 0.25f}, {"easetype", "linear"}, {"oncomplete", "FinishSlice"}, {"oncompletetarget", gameObject}};
        iTween.MoveTo(Attachment, lowerArguments);
    }

    public virtual void FinishSlice()
	{
		// The original stays active but is hidden by the Hide broadcast and its renderer, while
		// Split makes LateUpdate carry it with Ball3.
		Instantiate(Resources.Load("Prefabs/FX_Slice_Flash", typeof(GameObject)), transform.position, Quaternion.identity);
		Split = true;
		gameObject.BroadcastMessage("Hide", SendMessageOptions.DontRequireReceiver);
		if(gameObject.renderer) gameObject.renderer.enabled = false;
		Ball1.SetActiveRecursively(true);
		Ball2.SetActiveRecursively(true);
		Ball3.SetActiveRecursively(true);
		// Unparenting lets the copies move on their own in world space.
		Ball1.transform.parent = null;
		Ball2.transform.parent = null;
		Ball3.transform.parent = null;
		if(!firstSlice)
		{
			Ball1.rigidbody.useGravity = true;
			Ball2.rigidbody.useGravity = true;
			Ball3.rigidbody.useGravity = true;
			Ball1.rigidbody.isKinematic = false;
			Ball2.rigidbody.isKinematic = false;
			Ball3.rigidbody.isKinematic = false;
			Ball1.rigidbody.detectCollisions = true;
			Ball2.rigidbody.detectCollisions = true;
			Ball3.rigidbody.detectCollisions = true;
			Ball1.gameObject.rigidbody.angularVelocity = BallCtrl.gameObject.rigidbody.angularVelocity;
			Ball2.gameObject.rigidbody.angularVelocity = BallCtrl.gameObject.rigidbody.angularVelocity;
			Ball3.gameObject.rigidbody.angularVelocity = BallCtrl.gameObject.rigidbody.angularVelocity;
			// The copies start 10 below the original, at x offsets of -20, +20 and 0, with x
			// velocities of -15, +15 and 0 and the original's forward z speed.
			Ball1.transform.position = new Vector3((transform.position.x - 20), (transform.position.y - 10), transform.position.z);
			Ball2.transform.position = new Vector3((transform.position.x + 20), (transform.position.y - 10), transform.position.z);
			Ball3.transform.position = new Vector3(transform.position.x, (transform.position.y - 10), transform.position.z);
			var ball1Rigidbody = Ball1.GetComponent(typeof(Rigidbody)) as Rigidbody;
			ball1Rigidbody.rigidbody.velocity = new Vector3(-15, 0, BallCtrl.rigidbody.velocity.z);
			var ball2Rigidbody = Ball2.GetComponent(typeof(Rigidbody)) as Rigidbody;
			ball2Rigidbody.rigidbody.velocity = new Vector3(15, 0, BallCtrl.rigidbody.velocity.z);
			var ball3Rigidbody = Ball3.GetComponent(typeof(Rigidbody)) as Rigidbody;
			ball3Rigidbody.rigidbody.velocity = new Vector3(0, 0, BallCtrl.rigidbody.velocity.z);
			// The camera target switches to the middle copy only while follow is locked.
			if(BallCtrl.Player.GetTargetFollowLocked()) BallCtrl.Player.TargetFollow(Ball3.transform);
			firstSlice = true;
		}
    }

    public virtual void Update()
	{
		// The first frame with the left button held after readiness triggers the slice; EffectTime
		// keeps its time for Replay's delay.
		if(!isReady || effectDone || isTooLate) return;
		if(Input.GetMouseButton((0)))
		{
			EffectTime = Time.time;
			Explosion();
			DoEffect();
			effectDone = true;
		}
    }

    public virtual void LateUpdate()
	{
		// After the split the original rides on the middle copy, so whatever tracks this object
		// follows Ball3.
		if(Split) BallCtrl.transform.position = Ball3.transform.position;
		// The attachment shows only while this object's renderer does, so it hides once
		// FinishSlice turns that renderer off.
		Attachment.renderer.enabled = this.renderer.enabled;
		// After launch only x and z are set, leaving y free for the iTween raise and lower.
		if(launchSlicer)
		{
			var attachPos = Attachment.transform.position;
			attachPos.x = transform.position.x + AttachOffset.x;
			Attachment.transform.position = attachPos;
			var attachZed = Attachment.transform.position;
			attachZed.z = transform.position.z + AttachOffset.z;
			Attachment.transform.position = attachZed;
		}
		else Attachment.transform.position = transform.position + AttachOffset;
    }

    /// <summary>
    /// The copies and attachment were instantiated without a parent, so they are destroyed here;
    /// the checks skip any already gone.
    /// </summary>
    public virtual void OnDestroy()
	{
		if(Ball1) Destroy(Ball1);
		if(Ball2) Destroy(Ball2);
		if(Ball3) Destroy(Ball3);
		if(Attachment) Destroy(Attachment);
    }

    /// <summary>
    /// Sets three balls in play, stops the spin calculation, and uses up one stored item, clamped
    /// at 0, e.g. 0 becomes -1 and is stored as 0.
    /// </summary>
    public virtual void Explosion()
	{
		BallCtrl.Player.InPlayBalls = 3;
		BallCtrl.StopSpinCalc();
		var itemCount = PlayerPrefs.GetInt("PowerUpSplit");
		var itemCountSubtract = checked(itemCount - 1);
		PlayerPrefs.SetInt("PowerUpSplit", Mathf.Max(itemCountSubtract, 0));
    }

    public virtual void DoEffect()
	{
		launchSlicer = true;
		RaiseSlicer();
    }

    /// <summary>
    /// Baseline subtracted from EffectTime in Replay to get the slice delay.
    /// </summary>
    public virtual void SetCurrentRecordingPos()
	{
		StartTime = Time.time;
    }

    /// <summary>
    /// Every copy's recorder replays from the level's StartReplayFrame.
    /// </summary>
    public virtual void ReplayRecordingFromIndex(int pos)
	{
		TR1.ReplayRecordingFromIndex(BallCtrl.LevelControl.StartReplayFrame);
		TR2.ReplayRecordingFromIndex(BallCtrl.LevelControl.StartReplayFrame);
		TR3.ReplayRecordingFromIndex(BallCtrl.LevelControl.StartReplayFrame);
    }

    public virtual void StopRecording()
	{
		TR1.StopRecording();
		TR2.StopRecording();
		TR3.StopRecording();
    }

    /// <summary>
    /// The recorders are enabled before their StartRecording calls.
    /// </summary>
    public virtual void StartRecording()
	{
		TR1.enabled = true;
		TR2.enabled = true;
		TR3.enabled = true;
		TR1.StartRecording();
		TR2.StartRecording();
		TR3.StartRecording();
    }

    /// <summary>
    /// Restores the unsplit ball for the replay and, if the player sliced it, schedules the slice
    /// at the recorded delay, EffectTime - StartTime, e.g. 3.5 - 1.0 gives 2.5 s.
    /// </summary>
    public virtual void Replay()
	{
		// Blocks live input so the replay cannot trigger a second slice.
		TooLate();
		Split = false;
		launchSlicer = false;
		gameObject.rigidbody.isKinematic = false;
		if(gameObject.renderer) gameObject.renderer.enabled = true;
		gameObject.BroadcastMessage("UnHide", SendMessageOptions.DontRequireReceiver);
		Ball1.SetActiveRecursively(false);
		Ball2.SetActiveRecursively(false);
		Ball3.SetActiveRecursively(false);
		// DoEffect reruns the slicer tweens, and because firstSlice is already true, FinishSlice
		// only reveals the copies.
		if(EffectTime >= 0) Invoke("DoEffect", EffectTime - StartTime);
    }

	public virtual void Main()
	{
	}
}
