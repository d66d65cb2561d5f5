/*
 * Plays the game's commentary. Each event method passes its own clip array to Say, which picks one
 * clip at random and plays it on this object's AudioSource. Say stays silent unless the COMM
 * preference is exactly 1, the array holds at least one clip and an AudioSource is present. Init
 * sets the source's volume from the same preference, so a stored 0 mutes it and 1 gives full
 * volume.
 */
using UnityEngine;
using System;

/// <summary>
/// The commentary voice: answers LevelController's commentary messages by playing one of the
/// clips for that event, only while the COMM setting is on.
/// </summary>
[Serializable]
public class CommentatorMgr : MonoBehaviour
{
	public AudioClip[] MissClips;
	public AudioClip[] OneClips;
	public AudioClip[] FewClips;
	public AudioClip[] MostClips;
	public AudioClip[] DoubleClips;
	public AudioClip[] TurkeyClips;
	public AudioClip[] StrikeClips;
	public AudioClip[] SpareClips;
	public AudioClip[] SplitClips;
	public AudioClip[] Split710Clips;
	public AudioClip[] SplitPickupClips;
	public AudioClip[] EndGreatClips;
	public AudioClip[] EndGoodClips;
	public AudioClip[] EndOkClips;
	public AudioClip[] EndBadClips;

	public virtual void Init()
	{
		if (audio)
			audio.volume = PlayerPrefs.GetInt("COMM");
	}

	public virtual void Say(AudioClip[] clips)
	{
		if (PlayerPrefs.GetInt("COMM") != 1 || clips == null || clips.Length == 0 || !audio)
			return;
		// The integer Range leaves out its upper bound, so the index runs from 0 to Length - 1;
		// with two clips, each is picked half the time.
		AudioClip clip = clips[UnityEngine.Random.Range(0, clips.Length)];
		Debug.Log("Commentator: " + clip.name);
		// Swapping the clip and calling Play again replaces any line that is still playing.
		audio.clip = clip;
		audio.Play();
	}

	public virtual void Miss() { Say(MissClips); }
	public virtual void One() { Say(OneClips); }
	public virtual void Few() { Say(FewClips); }
	public virtual void Most() { Say(MostClips); }
	public virtual void Double() { Say(DoubleClips); }
	public virtual void Turkey() { Say(TurkeyClips); }
	public virtual void StrikeAudio() { Say(StrikeClips); }
	public virtual void SpareAudio() { Say(SpareClips); }
	public virtual void SPLIT() { Say(SplitClips); }
	public virtual void SPLIT710() { Say(Split710Clips); }
	public virtual void SPLITPICKUP() { Say(SplitPickupClips); }
	public virtual void ENDGREAT() { Say(EndGreatClips); }
	public virtual void ENDGOOD() { Say(EndGoodClips); }
	public virtual void ENDOK() { Say(EndOkClips); }
	public virtual void ENDBAD() { Say(EndBadClips); }
}
