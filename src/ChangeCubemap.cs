using UnityEngine;
using System;

/// <summary>
/// Puts the lane's sphere map on the ball's material as its reflection.
/// </summary>
[Serializable]
public class ChangeCubemap : MonoBehaviour
{
	public string TextureName = "_Reflect";

	public virtual void changeTexture(Texture2D sphereMap)
	{
		if (renderer)
			renderer.material.SetTexture(TextureName, sphereMap);
	}
}
