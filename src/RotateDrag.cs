/*
 * Lets the player spin this object by dragging over its collider as seen from GUI_Camera, with
 * momentum after release. While dragging, Speed is the frame's mouse delta and AvgSpeed a smoothed
 * copy of it. When the drag ends, Speed takes AvgSpeed and eases toward zero.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class RotateDrag : MonoBehaviour
{
	public Vector3 Speed;
	public Vector3 AvgSpeed;
	public float lerpSpeed = 1.0f;
	public Vector3 rotationSpeed = new Vector3(1.0f, 1.0f, 0.0f);
	private float xDeg;
	private float yDeg;
	private Quaternion fromRotation;
	private Quaternion toRotation;
	private bool MouseDrag;
	private Ray mouseClickRay;
	private RaycastHit mouseHit;
	private Vector2 lastMousePosition;
	private Camera Cam;

	public virtual void Start()
	{
		Cam = GameObject.Find("GUI_Camera").GetComponent("Camera") as Camera;
	}

    public virtual void Update()
	{
		// Without GUI_Camera the object never rotates.
		if(!Cam) return; 
		var lerpSpeed = 0.0f;
		// A press starts a drag only if the ray from the GUI camera hits this collider within 500
		// units.
		if(Input.GetMouseButton((0)) && !MouseDrag)
		{
			mouseClickRay = Cam.ScreenPointToRay(Input.mousePosition);
			if(collider.Raycast(mouseClickRay, out mouseHit, 500.0f))
			{
				MouseDrag = true;
			}
			else
			{
				if(MouseDrag)
				{
					Speed = AvgSpeed;
					MouseDrag = false;
				}
				lerpSpeed = Time.deltaTime * this.lerpSpeed;
				Speed = Vector3.Lerp(Speed, Vector3.zero, lerpSpeed);
			}
		}
		else if(Input.GetMouseButton((0)) && MouseDrag)
		{
			// Last minus current, so moving the mouse 10 px right gives Speed.x -10; AvgSpeed
			// follows at 5 × deltaTime per frame.
			Speed = new Vector3((lastMousePosition.x - Input.mousePosition.x), (lastMousePosition.y - Input.mousePosition.y), 0);
			AvgSpeed = Vector3.Lerp(AvgSpeed, Speed, Time.deltaTime * 5);
			mouseClickRay = Cam.ScreenPointToRay(Input.mousePosition);
			// Moving off the collider ends the drag and hands the averaged speed over as momentum.
			if(collider.Raycast(mouseClickRay, out mouseHit, 500.0f))
			{
				MouseDrag = true;
			}
			else
			{
				if(MouseDrag)
				{
					Speed = AvgSpeed;
					MouseDrag = false;
				}
				lerpSpeed = Time.deltaTime * this.lerpSpeed;
				Speed = Vector3.Lerp(Speed, Vector3.zero, lerpSpeed);
			}
		}
		else
		{
			if(MouseDrag)
			{
				Speed = AvgSpeed;
				MouseDrag = false;
			}
			// With lerpSpeed 1 and 0.02 s frames, Speed keeps 98% of itself each frame.
			lerpSpeed = Time.deltaTime * this.lerpSpeed;
			Speed = Vector3.Lerp(Speed, Vector3.zero, lerpSpeed);
		}
		// Spins about the camera's up, right and forward axes; with the default rotationSpeed z of
		// 0 the last call adds no roll.
		transform.Rotate(Cam.transform.up * Speed.x * rotationSpeed.x, Space.World);
		transform.Rotate(Cam.transform.right * Speed.y * -rotationSpeed.y, Space.World);
		transform.Rotate(Cam.transform.forward * Speed.z * rotationSpeed.z, Space.World);
		lastMousePosition = Input.mousePosition;
    }
    
	
	
	public virtual void Main()
	{
	}
}
