using UnityEngine;
using System;

/// <summary>
/// The bowling ball: sent down the lane (toward -z) by fireBall, hooked sideways by spinBall while
/// it rolls, and the part that feeds the spin meter and reports the gutters and the pin area.
/// </summary>
[Serializable]
public class BallController : MonoBehaviour
{
	public bool UI_Ball = true;
	public LevelController LevelControl;
	public PlayerController Player;
	public bool IgnoreCollider;
	public bool Fired;
	// Set by the player from the ball's data: 35000 to 60000.
	public float Speed;
	// Set by the player from the ball's data: 25 to 200.
	public float Spin;
	// Speed * swipe (0.5 to 1) * SpeedScale is the roll speed: 900 units a second at the most.
	private float SpeedScale = 0.015f;
	// Spin * factor * HookScale is the sideways pull in units a second squared.
	private float HookScale = 0.2f;
	// Meter points a second at full spin; the meter's top bar is 3000.
	private float SpinMeterRate = 2000f;

	private float SpinFactor;
	private bool SpinCalc;

	public virtual void Init()
	{
		Fired = false;
		IgnoreCollider = false;
		SpinFactor = 0f;
		SpinCalc = false;
		rigidbody.velocity = Vector3.zero;
	}

	public virtual void InitUI()
	{
		UI_Ball = true;
		Fired = false;
		SpinCalc = false;
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
	}

	public virtual void fireBall(float speed, Vector3 forward)
	{
		Debug.Log("Fire ball " + speed);
		Fired = true;
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		// The player faces +z and the lane runs the other way, toward -z.
		rigidbody.velocity = -forward.normalized * Speed * speed * SpeedScale;
		// The replay starts from the recording position of this moment.
		if (LevelControl)
			LevelControl.Message("SetCurrentRecordingPos");
	}

	/// <summary>
	/// A positive factor hooks the ball to the player's right (world -x), a negative one to the left.
	/// </summary>
	public virtual void spinBall(float factor)
	{
		SpinFactor = Mathf.Clamp(factor, -1f, 1f);
		SpinCalc = true;
		if (!LevelControl)
			return;
		LevelControl.GPSpinFactor = Mathf.Abs(SpinFactor);
		if (SpinFactor < 0)
			LevelControl.ScaleLeft();
		else
			LevelControl.ScaleRight();
	}

	public virtual void StopSpinCalc()
	{
		if (!SpinCalc)
			return;
		SpinCalc = false;
		if (LevelControl)
			LevelControl.StopSpinFactor();
	}

	public virtual void Update()
	{
		if (SpinCalc && Fired && !UI_Ball && LevelControl && LevelControl.getState() == "Rolling")
			LevelControl.UpdateSpinFactor(SpinMeterRate * Time.deltaTime);
	}

	public virtual void FixedUpdate()
	{
		if (SpinCalc && Fired && !UI_Ball)
			rigidbody.AddForce(-SpinFactor * Spin * HookScale, 0f, 0f, ForceMode.Acceleration);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (IgnoreCollider || UI_Ball || !Fired || !Player)
			return;
		if (other.name.StartsWith("Gutter"))
		{
			Debug.Log("Gutter ball");
			StopSpinCalc();
			Vector3 velocity = rigidbody.velocity;
			velocity.x = 0f;
			rigidbody.velocity = velocity;
			Player.Gutter();
			LevelControl.playGutterball();
			LevelControl.playSound("Gutter_SND");
			LevelControl.setState("Gutterball");
		}
		else if (other.name == "PinArea")
		{
			StopSpinCalc();
			Player.ballReachedPinArea(other.gameObject);
		}
	}
}
