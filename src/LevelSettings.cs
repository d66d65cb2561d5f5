using UnityEngine;
using System;

/// <summary>
/// A lane's settings, read by LevelController, Main_Menu and BallSelection from the lane's
/// "LevelSettings" object.
/// </summary>
[Serializable]
public class LevelSettings : MonoBehaviour
{
	public Cubemap UserMap;
	public Texture2D SphereMap;
	public int OpenFeintID;
	public string GameCenterID = string.Empty;
	public Material Skybox;
	public Texture2D RewardTexture;
	public Color AmbientLight = new Color(0.2f, 0.2f, 0.2f, 1);
}
