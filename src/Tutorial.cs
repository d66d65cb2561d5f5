/*
 * Shows one tutorial hint at a time: PlayTutorial reads a saved on/off flag and the tip number
 * from LevelControl, then a Play...Tut method sets the text and loops an iTween animation on Hand.
 * ShowTut fades both in, quickly on the first call and after a four-second wait on later calls,
 * with IsRunning as the flag they share. IncreaseCounter and Disable stop the hand tween and clear
 * IsRunning, so the next PlayTutorial asks for the tip number again instead of resuming the
 * current hint. DisableTut fades out, then deactivates the objects through iTween's oncomplete
 * callback to Disable.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
    public GameObject Hand;

    public SpriteText TutText;

    public LevelController LevelControl;

    // keep track if any tut is running
    public bool IsRunning;

    public GameObject PowerBtn;

    public void Awake()
    {
        // Starts hidden with IsRunning cleared, so nothing shows until a Play...Tut call
        // reactivates the objects.
        Disable();
    }

    public void PlayTutorial()
    {
        Debug.Log("PlayTutorial " + this.IsRunning);

        // PlayerPrefs.GetInt returns 0 for a missing key, so hints stay off until TUTORIAL holds a
        // non-zero value.
        if (PlayerPrefs.GetInt("TUTORIAL") == 0)
        {
            this.DisableTut();
        }
        else
        {
            // if, this tut is being played, then reset the animation
            if (this.IsRunning)
            {
                // Pause only pauses the tween, so resuming keeps the hand's place; ShowTut makes
                // both transparent and, since IsRunning is true, fades them back after four
                // seconds only in the Hold state.
                StartCoroutine(ShowTut());
                iTween.Resume(this.Hand);
            }
            else // else get the current tip and play the next
            {
                // Tips map 1 throw, 2 position, 3 aim, 4 spin, 5 aim-then-spin, 6 power-up; any
                // other number, including 0, shows nothing.
                int tipNumber = this.LevelControl.GetTipNumber();

                if (tipNumber == 1)
                {
                    this.PlayThrowTut();
                }
                else if (tipNumber == 2)
                {
                    this.PlayPositionTut();
                }
                else if (tipNumber == 3)
                {
                    this.PlayAimTut();
                }
                else if (tipNumber == 4)
                {
                    this.PlaySpinTut();
                }
                else if (tipNumber == 5)
                {
                    this.PlayAimSpinTut();
                }
                else if (tipNumber == 6)
                {
                    this.PlayPowerTut();
                }
            }
        }
    }

    // increase the tutorial counter
    public void IncreaseCounter()
    {
        // stop the animation
        iTween.Stop(this.Hand);
        this.IsRunning = false;

        // only call when tutorial is active, or not playing a tutorial now (the 0 case)
        if (PlayerPrefs.GetInt("TUTORIAL") != 0 || this.LevelControl.GetTipNumber() == 0)
        {
            // With hints off and tip 3 current, for example, the counter stays put; with hints off
            // and tip 0 it still advances.
            this.LevelControl.IncreaseTipCounter();
        }
    }

    /// <summary>
    /// Each Play...Tut method keeps the same order: activate, start the fade-in, set the text,
    /// place the hand at its start point, then start the tween from that point.
    /// </summary>
    public void PlayThrowTut()
    {
        this.ActivateTut();

        StartCoroutine(ShowTut());

        // set the text
        this.TutText.Text = "Grab the ball, swipe upwards to throw";

        // set the hand to the position
        this.Hand.transform.localPosition = new Vector3(130, 130, -300);

        // move the hand upwards
        iTween.MoveTo(this.Hand, iTween.Hash(
            "position", new Vector3(130, 450, -300),
            "delay", 0.5f,
            "islocal", true,
            "looptype", "loop",
            "time", 4,
            "easetype", "linear"
        ));
    }

    public void PlayPositionTut()
    {
        this.ActivateTut();

        StartCoroutine(ShowTut());

        // set the text
        this.TutText.Text = "Slide left and right to position";

        // set the hand to the position
        this.Hand.transform.localPosition = new Vector3(300, 150, -300);

        // Pingpong sweeps the hand from x 300 to -60 and back, 4 seconds each way.
        iTween.MoveTo(this.Hand, iTween.Hash(
            "position", new Vector3(-60, 150, -300),
            "delay", 0,
            "islocal", true,
            "looptype", "pingpong",
            "time", 4,
            "easetype", "linear"
        ));
    }

    public void PlayAimTut()
    {
        this.ActivateTut();

        StartCoroutine(ShowTut());

        // set the text
        this.TutText.Text = "Slide green arrow left and right to aim";

        // set the hand to the position
        this.Hand.transform.localPosition = new Vector3(200, 250, -300);

        iTween.MoveTo(this.Hand, iTween.Hash(
            "position", new Vector3(30, 250, -300),
            "delay", 0,
            "islocal", true,
            "looptype", "pingpong",
            "time", 4,
            "easetype", "linear"
        ));
    }

    public void PlaySpinTut()
    {
        this.ActivateTut();

        StartCoroutine(ShowTut());

        // set the text
        this.TutText.Text = "Curve your swipe to spin the ball";

        // set the hand to the position
        this.Hand.transform.localPosition = new Vector3(130, 130, -300);

        // With movetopath false the tween does not travel to the path start first, which is why
        // the hand is placed there beforehand; it rises from y 130 to 330, curves left to x -200,
        // and restarts every 4 seconds.
        iTween.MoveTo(this.Hand, iTween.Hash(
            "path", new Vector3[] {
				new Vector3(130, 130, -300),
				new Vector3(130, 330, -300),
				new Vector3(-200, 400, -300)
			},
            "delay", 0.5f,
            "islocal", true,
            "looptype", "loop",
            "movetopath", false,
            "time", 4,
            "easetype", "linear"
        ));
    }

    public void PlayPowerTut()
    {
        this.ActivateTut();

        StartCoroutine(ShowTut());

        // set the text
        this.TutText.Text = "Click power button to select a power-up";

        // set the hand to the position
        this.Hand.transform.localPosition = new Vector3(this.PowerBtn.transform.position.x + 130, 400, -300);

        // Offsets of 130, 125 and 120 from the button's x, with y climbing 400 to 425, give a
        // one-second nudge back and forth.
        iTween.MoveTo(this.Hand, iTween.Hash(
            "path", new Vector3[] {
                new Vector3(this.PowerBtn.transform.position.x + 130, 400, -300),
                new Vector3(this.PowerBtn.transform.position.x + 125, 410, -300),
                new Vector3(this.PowerBtn.transform.position.x + 120, 425, -300),
			},
            "delay", 0.5f,
            "islocal", true,
            "looptype", "pingpong",
            "movetopath", false,
            "time", 1,
            "easetype", "linear"
        ));
    }

    public void PlayAimSpinTut()
    {
        this.ActivateTut();

        StartCoroutine(ShowTut());

        // set the text
        this.TutText.Text = "Aim, then spin, to bowl like a pro";

        // Helper1 and Helper2 call each other through oncomplete, so the cycle repeats until
        // iTween.Stop on Hand ends the current tween.
        PlayAimSpinTutHelper1();
    }

    public void PlayAimSpinTutHelper1()
    {
        // set the hand to the position
        this.Hand.transform.localPosition = new Vector3(160, 230, -200);

        // Aim step: 0.5 s delay then a 2 s slide from x 160 to 70; looptype none lets oncomplete
        // fire.
        iTween.MoveTo(this.Hand, iTween.Hash(
            "path", new Vector3[] {
				new Vector3(160, 230, -200),
				new Vector3(70, 230, -200)
			},
            "delay", 0.5f,
            "islocal", true,
            "looptype", "none",
            "movetopath", false,
            "time", 2,
            "easetype", "linear",
            "oncompletetarget", this.gameObject,
            "oncomplete", "PlayAimSpinTutHelper2"
        ));
    }

    public void PlayAimSpinTutHelper2()
    {
        // set the hand to the position
        this.Hand.transform.localPosition = new Vector3(115, 130, -200);

        // Spin step: 1 s delay then a 3 s curved swipe, so one full aim-and-spin cycle takes 6.5
        // seconds.
        iTween.MoveTo(this.Hand, iTween.Hash(
            "path", new Vector3[] {
				new Vector3(115, 130, -200),
				new Vector3(70, 350, -200),
                new Vector3(230, 450, -200)
			},
            "delay", 1,
            "islocal", true,
            "looptype", "none",
            "movetopath", false,
            "time", 3,
            "easetype", "linear",
            "oncompletetarget", this.gameObject,
            "oncomplete", "PlayAimSpinTutHelper1"
        ));
    }

    // turn on visibility
    public void ActivateTut()
    {
        this.TutText.gameObject.SetActiveRecursively(true);
        this.Hand.SetActiveRecursively(true);
    }

    // show with the delay
    public IEnumerator ShowTut()
    {
        // Color is a struct, so alpha is changed on a copy and assigned back; every call starts
        // both objects fully transparent.
        Color handColor = this.Hand.renderer.material.color;
        handColor.a = 0;
        this.Hand.renderer.material.color = handColor;

        Color textColor = this.TutText.gameObject.renderer.material.color;
        textColor.a = 0;
        this.TutText.gameObject.renderer.material.color = textColor;

        if (this.IsRunning)
        {
            yield return new WaitForSeconds(4);

            // If the state is anything but Hold after the wait, both objects stay transparent.
            if (this.LevelControl.getState() == "Hold")
            {
                // fade in
                iTween.FadeTo(this.Hand, iTween.Hash(
                    "alpha", 1,
                    "time", 1,
                    "ignoretimescale", true
                ));
                iTween.FadeTo(this.TutText.gameObject, iTween.Hash(
                    "alpha", 1,
                    "time", 1,
                    "ignoretimescale", true
                ));
            }
        }
        else
        {
            // fade in
            iTween.FadeTo(this.Hand, iTween.Hash(
                "alpha", 1,
                "time", 0.5f,
                "ignoretimescale", true
            ));
            iTween.FadeTo(this.TutText.gameObject, iTween.Hash(
                "alpha", 1,
                "time", 0.5f,
                "ignoretimescale", true
            ));

            // This is set after the fade starts, so the first call fades in quickly and later
            // calls take the delayed path. A hint turned off during the delayed wait stays off.
            this.IsRunning = true;
        }
    }

    public void Pause()
    {
        iTween.Pause(this.Hand);
    }

    public void UnPause()
    {
        // IsRunning is still true after a pause, so this reaches the resume branch unless the
        // TUTORIAL setting is now 0.
        this.PlayTutorial();
    }

    // turn off visibility, when throw has been made
    public void HideTut()
    {
        // Only fades; the hand keeps moving and IsRunning stays true, so a later PlayTutorial
        // resumes this hint.
        iTween.FadeTo(this.Hand, iTween.Hash(
            "alpha", 0,
            "time", 0.25f,
            "ignoretimescale", true
        ));
        iTween.FadeTo(this.TutText.gameObject, iTween.Hash(
            "alpha", 0,
            "ignoretimescale", true,
            "time", 0.25f
        ));
    }

    // turn off the tutorial for good
    public void DisableTut()
    {
        iTween.FadeTo(this.Hand, iTween.Hash(
            "alpha", 0,
            "time", 0.25f,
            "ignoretimescale", true
        ));
        // Disable runs when this 0.25 s fade completes, so the objects deactivate once invisible.
        iTween.FadeTo(this.TutText.gameObject, iTween.Hash(
            "alpha", 0,
            "ignoretimescale", true,
            "time", 0.25f,
            "oncompletetarget", this.gameObject,
            "oncomplete", "Disable"
        ));
    }

    // disable the tutorial
    public void Disable()
    {
        iTween.Stop(this.Hand);
        this.IsRunning = false;

        this.TutText.gameObject.SetActiveRecursively(false);
        this.Hand.SetActiveRecursively(false);
    }

}
