/*
 * Lets other code trigger this object's animation or audio, skipping a request while one already
 * plays unless ForcePlay is set.
 */
using UnityEngine;

public class playState : MonoBehaviour
{
    public bool ForcePlay = false;

    public void Play(string state)
    {
        if (this.animation)
        {
            if (!this.animation.isPlaying || this.ForcePlay)
            {
                if (state != "" && this.animation[state])
                {
                    this.animation.Play(state);
                }
            }
        }
    }

    public void PlaySound(string soundName)
    {
        if (!this.audio)
        {
            return;
        }

        // Only the object whose name equals soundName responds; an empty name in StopSound stops
        // any playing sound.
        if (this.name == soundName)
        {
            if (!this.audio.isPlaying || this.ForcePlay)
            {
                this.audio.Play();
            }
        }
    }

    public void StopSound(string soundName)
    {
        if (!this.audio)
        {
            return;
        }

        if (this.name == soundName || soundName == "")
        {
            if (this.audio.isPlaying)
            {
                this.audio.Stop();
            }
        }
    }
}
