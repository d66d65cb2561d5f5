using UnityEngine;
using System;

/// <summary>
/// The power-up panel: shows each power-up's stored count, and its buttons put a power-up on the
/// next ball when its count is above 0.
/// </summary>
[Serializable]
public class PowerBallMgr : MonoBehaviour
{
	public LevelController LevelControl;
	public SpriteText SplitCount;
	public SpriteText SteerCount;

	public virtual void SetCounters()
	{
		SplitCount.Text = PlayerPrefs.GetInt("PowerUpSplit") + string.Empty;
		SteerCount.Text = PlayerPrefs.GetInt("PowerUpSteer") + string.Empty;
	}

	public virtual void SelectSplit()
	{
		SelectPowerUp("PowerUpSplit");
	}

	public virtual void SelectSteer()
	{
		SelectPowerUp("PowerUpSteer");
	}

	public virtual void SelectPowerUp(string powerUp)
	{
		if (PlayerPrefs.GetInt(powerUp) <= 0)
		{
			Debug.Log("No " + powerUp + " left");
			return;
		}
		Debug.Log("Power up " + powerUp);
		PlayerPrefs.SetString("CurrentPowerUp", powerUp);
		LevelControl.UnPauseGame();
	}
}
