/*
 * Steers the rolling ball sideways while the player drags horizontally. Start spawns a wheel
 * attachment 200 units below AttachOffset and springs it up into place. Rolling makes the power-up
 * ready one second later, and readiness uses up one stored PowerUpSteer item. From then on, each
 * held-button frame turns horizontal mouse motion into a sideways velocity change on the ball and
 * tilts the wheel. Replay drops the wheel back down.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class PowerUpSteer : MonoBehaviour
{
	private BallController BallCtrl;
	private bool isReady;
	private bool effectDone;
	private bool isTooLate;
	private bool lastMouseButton;
	private float TurnScale = 10;
	private float StartTime;
	private float EffectTime = -1;
	private bool CheckMousePos;
	private Vector2 lastMousePos;
	private GameObject Attachment;
	public Vector3 AttachOffset = new Vector3(0, -200.0f, 600.0f);

	public virtual void Start()
	{
		Debug.Log("PowerUp Steer Attached");
		BallCtrl = GetComponent("BallController") as BallController;
		// The writes below keep x and z at AttachOffset and move y 200 lower, so the spring tween
		// at the end lifts the wheel into place.
		Attachment = Instantiate(Resources.Load("Prefabs/WheelAttachment", typeof(GameObject)), AttachOffset, Quaternion.identity) as GameObject;
		var attachVec = Attachment.transform.position;
		attachVec.x = AttachOffset.x;
		Attachment.transform.position = attachVec;
		var attachPos = Attachment.transform.position;
		attachPos.y = AttachOffset.y - 200;
		Attachment.transform.position = attachPos;
		var attachZed = Attachment.transform.position;
		attachZed.z = AttachOffset.z;
		Attachment.transform.position = attachZed;
		iTween.MoveTo(Attachment, new Hashtable() {{"position", AttachOffset}, {"time", 0.5f}, {"easetype", "spring"}});
	}

	public virtual void Rolling()
	{
		Invoke("PowerUpReady", 1.0f);
    }

    
    public virtual void PowerUpReady()
	{
		lastMousePos = Input.mousePosition;
		isReady = true;
		var itemCount = PlayerPrefs.GetInt("PowerUpSteer");
		var itemCountSubtract = checked(itemCount - 1);
		// The item is used up when the power-up becomes ready, whether or not the player steers,
		// and the count never goes below 0.
		PlayerPrefs.SetInt("PowerUpSteer", Mathf.Max(itemCountSubtract, 0));
	}
	
	public virtual void TooLate()
	{
		isTooLate = true;
	}

    public virtual void Gutterball()
	{
		TooLate();
	}

    public virtual void OnDestroy()
	{
		Destroy(Attachment);
    }

    public virtual void Update()
	{
		if(!isReady || effectDone || isTooLate) return;
		// On the first held frame only CheckMousePos is set, and steering starts on the next one;
		// releasing the button resets it.
		if(CheckMousePos && Input.GetMouseButton((0))) DoEffect();
		else if(Input.GetMouseButton((0))) CheckMousePos = true;
		else CheckMousePos = false;
		// Updated every frame, so DoEffect always sees the motion since the previous frame.
		lastMousePos = Input.mousePosition;
    }
	
	public virtual void Replay()
	{
		iTween.MoveTo(Attachment, new Hashtable() {{"y", AttachOffset.y - 200}, {"time", 0.5f}, {"easetype", "spring"}});
	}

    public virtual void DoEffect()
	{
		// A 20 px move right at 0.02 s per frame gives 20 × 0.02 × 10 = 4, negated to -4 on x, or
		// -2 on iPhone; no movement applies no force.
		var mouseDiff = Mathf.Abs(Input.mousePosition.x - lastMousePos.x);
		var iPadScale = 1.0f;
		if(Application.platform == RuntimePlatform.IPhonePlayer) iPadScale = 0.5f;
		var leftRight = 0.0f;
		if(Input.mousePosition.x > lastMousePos.x)
		{
			leftRight = mouseDiff * Time.deltaTime * TurnScale * -1 * iPadScale;
			BallCtrl.gameObject.rigidbody.AddForce(leftRight, 0.0f, 0.0f, ForceMode.VelocityChange);
		}
		else if(Input.mousePosition.x < lastMousePos.x)
		{
			leftRight = mouseDiff * Time.deltaTime * TurnScale * iPadScale;
			BallCtrl.gameObject.rigidbody.AddForce(leftRight, 0.0f, 0.0f, ForceMode.VelocityChange);
		}
		// The z component of the wheel's rotation shifts by 1% of the push, opposite in sign.
		var attachmentRight = Attachment.transform.rotation.z - (leftRight * 0.01f);
		var attachRot = Attachment.transform.rotation;
		attachRot.z = attachmentRight;
		Attachment.transform.rotation = attachRot;
    }

	public virtual void Main()
	{
	}
}
