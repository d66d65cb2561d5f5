using UnityEngine;
using System;

/// <summary>
/// A camera path of the lane (Intro, Replay1, Replay2, Transition, EndGame, Menu): its camera is
/// the child with a Camera, its waypoints are the other children, in order.
/// </summary>
[Serializable]
public class CamController : MonoBehaviour
{
	// The path's own length in seconds, used when a negative time is asked for.
	public float PathTime = 5f;

	private Camera PathCam;
	private GameObject Target;
	private string Callback;

	public virtual void SetCurrentCamera(float time)
	{
		SetCurrentCamera(time, null, null);
	}

	public virtual void SetCurrentCamera(float time, GameObject target, string callback)
	{
		StopAllCams();
		if (time < 0)
			time = PathTime;
		Target = target;
		Callback = callback;
		PathCam = GetComponentsInChildren<Camera>(true)[0];
		PathCam.enabled = true;
		Vector3[] path = new Vector3[transform.childCount - 1];
		int n = 0;
		foreach (Transform child in transform)
			if (child != PathCam.transform)
				path[n++] = child.position;
		Debug.Log("Camera path " + name + " for " + time + " s");
		iTween.MoveTo(PathCam.gameObject, iTween.Hash("path", path, "movetopath", false, "time", time, "easetype", "linear", "oncomplete", "PathDone", "oncompletetarget", gameObject));
	}

	public virtual void PathDone()
	{
		if (!Target || Callback == null)
			return;
		PathCam.enabled = false;
		Target.SendMessage(Callback);
	}

	public virtual void StopAllCams()
	{
		foreach (CamController path in FindObjectsOfType(typeof(CamController)))
		{
			Camera cam = path.GetComponentsInChildren<Camera>(true)[0];
			iTween.Stop(cam.gameObject);
			cam.enabled = false;
		}
	}
}
