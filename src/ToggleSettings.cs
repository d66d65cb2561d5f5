/*
 * Backs a settings menu with five on/off preferences stored as PlayerPrefs ints under MUSIC,
 * SOUND, COMM, FOLLOW and TUTORIAL. SetToggleMenu copies the stored values into the checkbox
 * buttons. Each Toggle method flips one value between 0 and 1. For music, sound and commentary it
 * also sets the volume on objects found by tag. Any stored value other than 1 counts as off,
 * including a missing key, which GetInt reads as 0.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ToggleSettings : MonoBehaviour
{
    public UIStateToggleBtn CheckBox_Commentary;
    public UIStateToggleBtn CheckBox_FollowMode;
    public UIStateToggleBtn CheckBox_Music;
    public UIStateToggleBtn CheckBox_Sound;
    public UIStateToggleBtn CheckBox_Tutorial;
    public LevelController LevelControl;
    
    public virtual void SetToggleMenu()
    {
        // LevelControl is optional, so HLBtn3 is called only when it is assigned.
        if (LevelControl)
            LevelControl.HLBtn3();
        if (PlayerPrefs.GetInt("MUSIC") == 1)
            CheckBox_Music.SetToggleState(1);
        else
            CheckBox_Music.SetToggleState(0);
        if (PlayerPrefs.GetInt("SOUND") == 1)
            CheckBox_Sound.SetToggleState(1);
        else
            CheckBox_Sound.SetToggleState(0);
        if (PlayerPrefs.GetInt("COMM") == 1)
            CheckBox_Commentary.SetToggleState(1);
        else
            CheckBox_Commentary.SetToggleState(0);
        if (PlayerPrefs.GetInt("FOLLOW") == 1)
            CheckBox_FollowMode.SetToggleState(1);
        else
            CheckBox_FollowMode.SetToggleState(0);
        if (PlayerPrefs.GetInt("TUTORIAL") == 1)
            CheckBox_Tutorial.SetToggleState(1);
        else
            CheckBox_Tutorial.SetToggleState(0);
        // Opening the menu also removes the ad banner.
        AdBinding.destroyAdBanner();
        Debug.Log("Destroy Ad Banner...");
    }
    
    public virtual void ToggleMusic()
    {
        // A missing key reads as 0, so the first toggle turns music on.
        if (PlayerPrefs.GetInt("MUSIC") == 1)
            PlayerPrefs.SetInt("MUSIC", 0);
        else
            PlayerPrefs.SetInt("MUSIC", 1);
        // FindGameObjectsWithTag returns only active objects, so inactive music sources keep their
        // old volume.
        GameObject[] arr = GameObject.FindGameObjectsWithTag("Music");
        int i = 0;
        // Volume is 0.4 when music is on and 0 when it is off.
        for (int len = arr.Length; i < len; i = checked(i + 1))
            if (PlayerPrefs.GetInt("MUSIC") != 0)
                arr[i].audio.volume = 0.4f;
            else
                arr[i].audio.volume = 0f;
        Debug.Log(RuntimeServices.op_Addition("ToggleMusic ", PlayerPrefs.GetInt("MUSIC")));
    }
    
    public virtual void ToggleTut()
    {
        if (PlayerPrefs.GetInt("TUTORIAL") == 1)
            PlayerPrefs.SetInt("TUTORIAL", 0);
        else
            PlayerPrefs.SetInt("TUTORIAL", 1);
        // Only the flag is stored; nothing else in this class reacts to it.
        Debug.Log(RuntimeServices.op_Addition("ToggleTutorial ", PlayerPrefs.GetInt("TUTORIAL")));
    }
    
    public virtual void ToggleSound()
    {
        if (PlayerPrefs.GetInt("SOUND") == 1)
            PlayerPrefs.SetInt("SOUND", 0);
        else
            PlayerPrefs.SetInt("SOUND", 1);
        GameObject[] arr = GameObject.FindGameObjectsWithTag("Sound");
        int i = 0;
        for (int len = arr.Length; i < len; i = checked(i + 1))
            arr[i].audio.volume = PlayerPrefs.GetInt("SOUND");
        Debug.Log(RuntimeServices.op_Addition("ToggleSound ", PlayerPrefs.GetInt("SOUND")));
    }
    
    public virtual void ToggleCommentary()
    {
        if (PlayerPrefs.GetInt("COMM") == 1)
            PlayerPrefs.SetInt("COMM", 0);
        else
            PlayerPrefs.SetInt("COMM", 1);
        GameObject[] arr = GameObject.FindGameObjectsWithTag("Commentators");
        int i = 0;
        for (int len = arr.Length; i < len; i = checked(i + 1))
            arr[i].audio.volume = 1f;
        Debug.Log(RuntimeServices.op_Addition("ToggleCommentary ", PlayerPrefs.GetInt("COMM")));
    }
    
    public virtual void ToggleFollowMode()
    {
        Debug.Log("ToggleFollowMode");
        if (PlayerPrefs.GetInt("FOLLOW") == 1)
            PlayerPrefs.SetInt("FOLLOW", 0);
        else
            PlayerPrefs.SetInt("FOLLOW", 1);
        // Like the tutorial flag, follow mode is only stored here.
        Debug.Log(RuntimeServices.op_Addition("ToggleFollowMode ", PlayerPrefs.GetInt("FOLLOW")));
    }
}
