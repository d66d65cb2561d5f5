/*
 * Drags this object with the mouse at its screen depth from mouse-down, with each world axis
 * enabled separately. If changeColor is set, the object is tinted while hovered and the colour
 * from Start is restored on exit.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DragTransform : MonoBehaviour {
	
	public Color mouseOverColor = Color.blue;
	private Color originalColor;
	public bool xAxis = true;
	public bool yAxis = true;
	public bool zAxis = true;
	
	public bool changeColor = true;
	
	public void Start() {
		originalColor = renderer.sharedMaterial.color;
	}
	
	public void OnMouseEnter() {
		if(changeColor) {
			renderer.material.color = mouseOverColor;
		}
	}
	
	public void OnMouseExit() {
		if(changeColor) {
			renderer.material.color = originalColor;
		}
	}
	
	/// <summary>
	/// The offset keeps the grab point under the cursor instead of snapping the object's origin to
	/// it. Each enabled axis copies only its own coordinate, and the loop yields one frame per step
	/// until the left button is released.
	/// </summary>
	public IEnumerator OnMouseDown() {
		Vector3 screenSpace = Camera.main.WorldToScreenPoint(transform.position);
		Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenSpace.z));
		while(Input.GetMouseButton(0)) {
			Vector3 otherScreenSpace = new Vector3(Input.mousePosition.x,Input.mousePosition.y,screenSpace.z);
			Vector3 currentPosition = Camera.main.ScreenToWorldPoint(otherScreenSpace) + offset;
			
			if(xAxis) {
				transform.position = new Vector3(currentPosition.x, transform.position.y, transform.position.z);
			}
			if(yAxis) {
				transform.position = new Vector3(transform.position.x, currentPosition.y, transform.position.z);
			}
			if(zAxis) {
				transform.position = new Vector3(transform.position.x, transform.position.y, currentPosition.z);
			}
			yield return null;
		}
	}

}
