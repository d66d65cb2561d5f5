/*
 * Plays animation states and audio on this object. The sound methods act only when the given name
 * matches this GameObject's name, so one name can be sent to many objects. Entering a trigger
 * plays a random clip from sounds.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class TriggerState : MonoBehaviour
{
    public AudioClip[] sounds;
    
    public virtual void Play(string state)
    {
        // Does not interrupt a running animation, and ignores empty or unknown state names.
        if (animation && !animation.isPlaying && state != string.Empty && animation[state])
            animation.Play(state);
    }
    
    public virtual void PlaySound(string soundName)
    {
        if (!audio)
            return;
        if (name == soundName && !audio.isPlaying) {
            Debug.Log(RuntimeServices.op_Addition("play ", soundName));
            audio.Play();
        }
    }
    
    public virtual void PlayRandomSound(string soundName)
    {
        if (!audio || name != soundName)
            return;
        // Range with int bounds excludes the maximum, so the index stays within sounds.
        int rand = UnityEngine.Random.Range(0, sounds.Length);
        audio.clip = sounds[rand];
        audio.Play();
    }
    
    public virtual void StopSound(string soundName)
    {
        if (!audio)
            return;
        // An empty soundName stops playing audio on any object that receives it.
        if (name == soundName || soundName == string.Empty)
            if (audio.isPlaying)
                audio.Stop();
    }
    
    public virtual void OnTriggerEnter(Collider other)
    {
        if (!audio)
            return;
        PlayRandomSound(name);
    }
}
