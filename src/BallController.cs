using UnityEngine;
using System;

// Placeholder so that the build compiles; the ball's behaviour comes with its own issue.
[Serializable]
public class BallController : MonoBehaviour
{
	public bool UI_Ball = true;
	public LevelController LevelControl;
	public PlayerController Player;
	public bool IgnoreCollider;
	public bool Fired;
	public float Speed;
	public float Spin;

	public virtual void Init() { }
	public virtual void InitUI() { }
	public virtual void fireBall(float speed, Vector3 forward) { }
	public virtual void spinBall(float factor) { }
	public virtual void StopSpinCalc() { }
}
