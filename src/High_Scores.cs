using UnityEngine;
using System;

/// <summary>
/// Submits a game's score: to Game Center on the phone, to the log elsewhere.
/// </summary>
[Serializable]
public class High_Scores : MonoBehaviour
{
	public virtual void SubmitScore(int score, string leaderboardId)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			GameCenterBinding.reportScore(score, leaderboardId);
		else
			Debug.Log("High score " + score + " for " + leaderboardId);
	}
}
