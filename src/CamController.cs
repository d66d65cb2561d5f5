using UnityEngine;
using System;

// Placeholder so that the build compiles; the camera paths come with their own issue.
[Serializable]
public class CamController : MonoBehaviour
{
	public virtual void SetCurrentCamera(float time) { }
	public virtual void SetCurrentCamera(float time, GameObject target, string callback) { }
	public virtual void StopAllCams() { }
}
