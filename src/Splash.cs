/*
 * Fades fd in from InitColor with iTween, waits Delay seconds, fades it to FadeToColor, and can
 * then destroy it. Each step is started by the previous tween's oncomplete callback sent to this
 * object.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Splash : MonoBehaviour
{
    public Color InitColor;
    public Color FadeToColor;
    public GameObject fd;
    public float FadeTime;
    public float Delay;
    public bool DestroyOnFinish;
    public string EaseType;
    private bool FadingOut;
    
    public Splash()
    {
        FadeTime = 1f;
        Delay = 2f;
        EaseType = "Linear";
    }
    
    public virtual void Awake()
    {
        FadingOut = false;
        iTween.ColorFrom(fd, new Hash {
            { "color", InitColor },
            { "time", FadeTime },
            { "easetype", EaseType },
            { "oncomplete", "WaitToFadeOut" },
            { "oncompletetarget", this.gameObject }
        });
    }
    
    public virtual void WaitToFadeOut()
    {
        // Invoke calls by method name, so FadeOut must keep its name. By default it waits 2
        // seconds.
        Invoke("FadeOut", Delay);
    }
    
    public virtual void FadeOut()
    {
        if (FadingOut || fd == null)
            return;
        iTween.ColorTo(fd, new Hash {
            { "color", FadeToColor },
            { "time", FadeTime },
            { "easetype", EaseType },
            { "oncomplete", "Remove" },
            { "oncompletetarget", this.gameObject }
        });
    }
    
    public virtual void Remove()
    {
        // Only the faded object fd is destroyed, not this component's GameObject.
        if (DestroyOnFinish && fd)
            UnityEngine.Object.Destroy(fd);
    }
}
