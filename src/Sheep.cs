/*
 * Makes a sheep hop at random moments: Start schedules MakeJump 2 to 20 seconds out, and each run
 * reschedules itself. Jump tweens up 100 units over 1 s, then JumpDown returns it over 0.8 s, and
 * Ready ends the jump.
 */
using System;
using UnityEngine;
using Boo;
using Boo.Lang;

[Serializable]
public class Sheep : MonoBehaviour
{
	public bool Jumping;

	public bool KeepJumping;

	public PackedSprite SheepSprite;

	public float DefaultYPos;

	public virtual void Jump()
	{
		// Jumping stays true from the start of the rise until Ready, so calls in flight are
		// ignored instead of starting a second tween.
		if ( Jumping )
		{
			return;
		}
		SheepSprite.PlayAnim( 1 );
		Jumping = true;
		iTween.MoveTo( gameObject, ( new Hash() {
			{
				"y",
				DefaultYPos + 100
			},

			{
				"time",
				1
			},

			{
				"easeType",
				"easeOutSine"
			},

			{
				"oncomplete",
				"JumpDown"
			},

			{
				"oncompletetarget",
				gameObject
			}
		} ) );
	}

	public virtual void JumpDown()
	{
		iTween.MoveTo( gameObject, ( new Hash() {
			{
				"y",
				DefaultYPos
			},

			{
				"time",
				0.8f
			},

			{
				"easeType",
				"easeInSine"
			},

			{
				"oncomplete",
				"Ready"
			},

			{
				"oncompletetarget",
				gameObject
			}
		} ) );
	}

	public virtual void Ready()
	{
		Jumping = false;
		SheepSprite.PlayAnim( 0 );
		if ( KeepJumping )
		{
			// Chains jumps 0.2 s apart, independent of the random MakeJump timer.
			Invoke( "Jump", 0.2f );
		}
	}

	public virtual void Awake()
	{
		// Read in Awake, before any tween has moved the object, so this is the resting height.
		DefaultYPos = transform.position.y;
	}

	public virtual void Start()
	{
		SheepSprite = gameObject.GetComponent( "PackedSprite" ) as PackedSprite;
		Invoke( "MakeJump", UnityEngine.Random.Range( 2f, 20f ) );
	}

	public virtual void MakeJump()
	{
		Jump();
		Invoke( "MakeJump", UnityEngine.Random.Range( 2f, 20f ) );
	}

	public virtual void Reset()
	{
		// Clears pending invokes before Start schedules one fresh MakeJump, so timers don't pile
		// up.
		CancelInvoke();
		iTween.Stop( gameObject );
		SheepSprite.PlayAnim( 0 );
		Jumping = false;
		KeepJumping = false;
		Vector3 position = transform.position;
		position.y = DefaultYPos;
		transform.position = position;
		Start();
	}

}
