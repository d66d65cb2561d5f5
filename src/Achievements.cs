/*
 * Tracks career strike and spare counts in PlayerPrefs and turns strikes, streaks, spares, game
 * scores, golden pins and named splits into achievement ids with a percent complete.
 * AwardAchievement reports each award to Game Center on iPhone, marks an id unlocked locally at
 * 100 and passes unlocks to DisplayAchievement. Unlocked ids wait in BadgeQueue. NextAchievement,
 * SlideBadgeOut and BadgeReadyToMove form a cycle that shows one badge at a time, with BadgeReady
 * as the lock.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Achievements : MonoBehaviour {
	
	/// <summary>
	/// Suffix added to every Game Center id in AwardAchievement, read from the gameTag preference
	/// in Start.
	/// </summary>
	public string tTag;
	
	public GameObject Badge;
	public SpriteText BadgeText;
	public GameObject BadgeIcon;
	/// <summary>
	/// Ids unlocked but not yet shown, filled by DisplayAchievement and drained one at a time by
	/// NextAchievement.
	/// </summary>
	public UnityScript.Lang.Array BadgeQueue = new UnityScript.Lang.Array();
	/// <summary>
	/// True while no badge is on screen; NextAchievement clears it and BadgeReadyToMove sets it
	/// again.
	/// </summary>
	public bool BadgeReady = true;
	
	public void Start () {
		tTag = PlayerPrefs.GetString("gameTag");
		Debug.Log("ACHIEVEMENT: tTag " + tTag);
	}
	
	/// <summary>
	/// On iPhone the Game Center list is shown; elsewhere the Achievements_Panel is brought in
	/// through this object's UIPanelManager.
	/// </summary>
	public void LaunchAchievements() {
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			GameCenterBinding.showAchievements();
		}
		else {
			(gameObject.GetComponent("UIPanelManager") as UIPanelManager).BringInImmediate("Achievements_Panel");
		}
		Debug.Log("Launching Achievements");
	}

	/// <summary>
	/// Progress is the count as a percent of the target, so the fifth strike reports gb_10_strikes
	/// at 50 and gb_100_strikes at 5. Past 100 strikes no count achievement is reported. Only
	/// streak values 2 to 5 award a streak achievement.
	/// </summary>
	public void StrikeAchievement(int streak) {
	
		// Strike Count
		int scount = checked(PlayerPrefs.GetInt("stStrikesTotal")+1);
		PlayerPrefs.SetInt("stStrikesTotal", scount);
		Debug.Log(" ACHIEVEMENT (stStrikesTotal): " + PlayerPrefs.GetInt("stStrikesTotal"));
		
		// Strike Based Achievements
		if(scount==1) {
			// The first strike also reports partial progress: 10 toward gb_10_strikes and 1 toward
			// gb_100_strikes.
			AwardAchievement("gb_strike_1", 100);
			AwardAchievement("gb_10_strikes", scount/10f*100f);
			AwardAchievement("gb_100_strikes", scount/100f*100f);
		} else if(scount <=10) {
			AwardAchievement("gb_10_strikes", scount/10f*100f);
			AwardAchievement("gb_100_strikes", scount/100f*100f);
		} else if(scount <=100) {
			AwardAchievement("gb_100_strikes", scount/100f*100f);
		}
		
		// Streak Achievements
		if(streak==2) {
			Debug.Log("ACH: Double");
			AwardAchievement("gb_double_1", 100);
		} else if(streak==3) {
			Debug.Log("ACH: Turkey");
			AwardAchievement("gb_turkey_1", 100);
		} else if(streak==4) {
			Debug.Log("ACH: Four Bagger");
			AwardAchievement("game_4X_a_row", 100);
		} else if(streak==5) {
			Debug.Log("ACH: Five Bagger");
			AwardAchievement("game_5X_a_row", 100);
		}
	}
	
	/// <summary>
	/// The 20th spare reports career_20_spares at 100, which unlocks it, and career_200_spares at
	/// 10. From the 21st spare only the 200 target is reported, and nothing is reported past 200.
	/// </summary>
	public void SpareAchievement() {
		// Spare Count
		int scount = checked(PlayerPrefs.GetInt("stSparesTotal")+1);
		PlayerPrefs.SetInt("stSparesTotal", scount);
		Debug.Log(" ACHIEVEMENT (stSparesTotal): " + PlayerPrefs.GetInt("stSparesTotal"));

		// Spare Based Achievement
		if(scount <= 20) {
			AwardAchievement("career_20_spares", scount/20f*100f);
			AwardAchievement("career_200_spares", scount/200f*100f);
		} else if(scount <=200) {
			AwardAchievement("career_200_spares", scount/200f*100f);
		}
	}
	
	/// <summary>
	/// The else-if chain awards only the highest tier reached, so 260 awards game_score_250 alone.
	/// 300 must match exactly, and scores under 100 award nothing.
	/// </summary>
	public void GameScoreAchievement(int gamescore) {
		Debug.Log("ACH: Game Score " + gamescore);
		if(gamescore == 300) {
			Debug.Log("ACH: Perfect Game");
			AwardAchievement("game_score_300", 100);
		} else if(gamescore >=250) {
			Debug.Log("ACH: 250 Game");
			AwardAchievement("game_score_250", 100);
		} else if(gamescore >=200) {
			Debug.Log("ACH: 200 Game");
			AwardAchievement("game_score_200", 100);
		} else if(gamescore >=150) {
			Debug.Log("ACH: 150 Game");
			AwardAchievement("game_score_150", 100);
		} else if(gamescore >=100) {
			Debug.Log("ACH: 100 Game");
			AwardAchievement("game_score_100", 100);
		}
	}
	
	public void GoldPinsAchievement(int gamepins) {
		Debug.Log("ACH: Golden Pins " + gamepins);
		if(gamepins >= 1000) {
			Debug.Log("ACH: 1000 Pins");
			AwardAchievement("earn_gp_5", 100);
		} else if(gamepins >=500) {
			Debug.Log("ACH: 500 Pins");
			AwardAchievement("earn_gp_2", 100);
		} else if(gamepins >=100) {
			Debug.Log("ACH: 100 Pins");
			AwardAchievement("earn_gp_1", 100);
		}
	}
	
	/// <summary>
	/// Names must match exactly, case included; an unknown name awards nothing.
	/// </summary>
	public void SplitAchievement(string splitname) {
		Debug.Log("Split Achievement: " + splitname );
		// Generic Split Achievement, 1 per split variation
		if(splitname=="Goal Posts") {
			AwardAchievement("split_goalpost", 100);
		} else if(splitname=="Cincinnati") {
			AwardAchievement("split_2", 100);
		} else if(splitname=="Woolworth") {
			AwardAchievement("split_3", 100);
		} else if(splitname=="Dime Store") {
			AwardAchievement("split_4", 100);
		} else if(splitname=="Sour Apple") {
			AwardAchievement("split_5", 100);
		} else if(splitname=="Golden Gate") {
			AwardAchievement("split_6", 100);
		} else if(splitname=="Christmas Tree") {
			AwardAchievement("split_7", 100);
		} else if(splitname=="Baby Split") {
			AwardAchievement("split_8", 100);
		} else if(splitname=="The Big Five") {
			AwardAchievement("split_9", 100);
		} else if(splitname=="The Big Six") {
			AwardAchievement("split_10", 100);
		} else if(splitname=="The Greek Church") {
			AwardAchievement("split_11", 100);
		} else if(splitname=="Clothesline") {
			AwardAchievement("split_12", 100);
		} else if(splitname=="6-7 Split") {
			AwardAchievement("split_13", 100);
		} else if(splitname=="3-7 Split") {
			AwardAchievement("split_13", 100);
		}
	}
	
	/// <summary>
	/// Every call reports to Game Center, partial or complete. Local effects happen only while the
	/// id's preference is not 1, so a 100 stores 1 and queues the badge once. Later calls only
	/// report.
	/// </summary>
	public void AwardAchievement(string achievementid, float percentdone) {
		// Only report on iPhone
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			GameCenterBinding.reportAchievement(achievementid+tTag, percentdone);
		}
		
		// Only play if this achievement hasn't yet been unlocked
		if(PlayerPrefs.GetInt(achievementid)!=1) {
			if(percentdone==100) {
				PlayerPrefs.SetInt(achievementid, 1);					// Set 1 so we know it's unlocked
			}
			DisplayAchievement(achievementid, percentdone);
		}
		Debug.Log("Achievement Awarded: " + achievementid + ", " + percentdone);
	}
	
	/// <summary>
	/// Partial progress is ignored here. If a badge is already showing, NextAchievement leaves the
	/// new id waiting in the queue.
	/// </summary>
	public void DisplayAchievement(string achievementid, float percentdone) {
		if(percentdone==100) {							// Only Display on unlock
			BadgeQueue.Add(achievementid);	
			Debug.Log("Display Achievement " + achievementid + " " + BadgeQueue.length);
			NextAchievement();
		}
	}
	
	/// <summary>
	/// Moves the badge to y 150 over one second, still moving when Time.timeScale is 0. When the
	/// tween completes, it calls BadgeReadyToMove on this object.
	/// </summary>
	public void SlideBadgeOut() {
		// slide out
		Hashtable args = new Hashtable();
		args.Add("y", 150);
		args.Add("time", 1);
		args.Add("easetype", "linear");
		args.Add("ignoretimescale", true);
		args.Add("oncomplete", "BadgeReadyToMove");
		args.Add("oncompletetarget", gameObject);
		iTween.MoveTo(Badge, args);
		// Timer backs up the tween callback; whichever comes first cancels the other, so the next
		// badge is not replaced by a second call.
		Invoke("BadgeReadyToMove", 2);
	}
	
	/// <summary>
	/// Cancelling the Invoke and stopping the tween end whichever path has not fired yet. Then the
	/// next queued badge is shown.
	/// </summary>
	public void BadgeReadyToMove() {
		CancelInvoke("BadgeReadyToMove");
		iTween.Stop(Badge);
		BadgeReady = true;
		NextAchievement();
	}
	
	/// <summary>
	/// Clearing BadgeReady first blocks any other badge until BadgeReadyToMove runs.
	/// </summary>
	public void NextAchievement() {
		if(BadgeReady && BadgeQueue.length>0) {
			BadgeReady = false;
			// Pop takes the most recently queued id, so several unlocks at once are shown newest
			// first.
			string achievementid = BadgeQueue.Pop()+"";
			Debug.Log("lang_"+achievementid + " " + PlayerPrefs.GetString("lang_"+achievementid));
			// The text comes from a lang_ preference keyed by the id, and the icon from a
			// Resources texture with the same id.
			BadgeText.Text = PlayerPrefs.GetString("lang_"+achievementid)+"";
			BadgeIcon.renderer.material.mainTexture = Resources.Load("Textures/"+achievementid, typeof(Texture2D)) as Texture2D;
			// slide in
			Hashtable args = new Hashtable();
			args.Add("y", 100);
			args.Add("time", .25f);
			args.Add("easetype", "spring");
			args.Add("ignoretimescale", true);
			iTween.MoveTo(Badge, args);
	
			// The badge stays in for five seconds before the exit slide starts.
			Invoke("SlideBadgeOut", 5);
		}
	}
	
}
