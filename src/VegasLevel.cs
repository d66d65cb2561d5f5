/*
 * Runs two strings of lights in one of two modes: Normal steps one lit bulb backwards through each
 * array every LightSpeed seconds, and Flash blinks every bulb together until FlashCount reaches
 * FlashMax, then falls back to Normal. Both loops reschedule themselves with Invoke and check Mode
 * first, and CancelInvoke at each mode start drops the other loop's pending call. Game events
 * either switch to Flash, speed up the chase, or cancel everything and leave all lights on.
 */
using UnityEngine;

public class VegasLevel : MonoBehaviour
{

    // specify flashing speed
    public float LightSpeed = 2;

    // store the light objects
    public GameObject[] Lights;
    public GameObject[] Lights2;

    // indicate current light to change color

    public int CurLight1 = 0;
    public int CurLight2 = 0;

    // indicates the direction of light change

    public int CurLightDir1 = -1;
    public int CurLightDir2 = -1;

    public int FlashCount = 0;
    public int FlashMax = 30;
    public int FlashOn = 0;
    public float FlashSpeed = 0.2f;

    public string Mode = "";

    public void Start()
    {
        this.StartNormal();
    }

    public void StartNormal()
    {
        CancelInvoke();
        this.Mode = "Normal";

        this.TurnOff();

        // Needs a non-empty Lights array and at least two entries in Lights2, since TurnOff
        // restarts CurLight2 at 1.
        this.Flash();
    }

    public void StartFlash()
    {
        CancelInvoke();
        this.Mode = "Flash";

        this.FlashOn = 0;

        this.FlashCount = 0;
        this.AllFlash();
    }

    public void AllFlash()
    {
        if (this.Mode != "Flash")
        {
            return;
        }

        this.FlashCount++;

        // With FlashMax 30 and FlashSpeed 0.2, counts 1 to 29 toggle the lights, all on first, and
        // the 30th call returns to Normal about 5.8 seconds after the start.
        if (this.FlashCount >= this.FlashMax)
        {
            this.StartNormal();
        }
        else
        {
            if (this.FlashOn != 0)
            {
                this.FlashOn = 0;
                this.TurnOff();
            }
            else
            {
                this.FlashOn = 1;
                this.TurnOn();
            }

            this.Invoke("AllFlash", this.FlashSpeed);
        }
    }

    public void Flash()
    {
        if (this.Mode != "Normal")
        {
            return;
        }

        // turn off the light, then move on to the next
        this.Lights[this.CurLight1].renderer.enabled = false;
        this.Lights2[this.CurLight2].renderer.enabled = false;

        // With four lights each, after TurnOff the indices are 0 and 1, so the first step lights
        // Lights[3] and Lights2[0].
        this.CurLight1--;
        this.CurLight2--;

        if (this.CurLight1 < 0)
        {
            this.CurLight1 = this.Lights.Length - 1;
        }

        if (this.CurLight2 < 0)
        {
            this.CurLight2 = this.Lights2.Length - 1;
        }

        this.Lights[this.CurLight1].renderer.enabled = true;
        this.Lights2[this.CurLight2].renderer.enabled = true;

        // LightSpeed is read on every step, so SPLITPICKUP or SpareAudio speed the running chase
        // up to 0.2 s until ResetPlayer or ResetFrame restores 2.
        this.Invoke("Flash", this.LightSpeed);
    }

    public void ResetPlayer()
    {
        this.LightSpeed = 2;
        this.StartNormal();
    }

    public void ResetFrame()
    {
        this.LightSpeed = 2;
        this.StartNormal();
    }

    // events
    public void Gutterball()
    {
        // Cancelling both loops leaves every light on until a reset or flash event restarts one.
        CancelInvoke();
        this.TurnOn();
    }

    public void SPLITPICKUP()
    {
        this.LightSpeed = 0.2f;
    }

    public void SPLIT710()
    { }

    public void SPLIT()
    { }

    public void Miss()
    {
        CancelInvoke();
        this.TurnOn();
    }

    public void Double()
    {
        this.StartFlash();
    }

    public void Turkey()
    {
        this.StartFlash();
    }

    public void StrikeAudio()
    {
        this.StartFlash();
    }

    public void SpareAudio()
    {
        this.LightSpeed = 0.2f;
    }

    public void TurnOff()
    {
        int i = 0;

        for (i = 0; i < this.Lights.Length; i++)
        {
            this.Lights[i].renderer.enabled = false;
        }

        for (i = 0; i < this.Lights2.Length; i++)
        {
            this.Lights2[i].renderer.enabled = false;
        }

        // reset
        this.CurLightDir1 = 1;
        this.CurLightDir2 = 1;
        this.CurLight1 = 0;
        this.CurLight2 = 1;
    }

    public void TurnOn()
    {
        int i = 0;

        for (i = 0; i < this.Lights.Length; i++)
        {
            this.Lights[i].renderer.enabled = true;
        }

        for (i = 0; i < this.Lights2.Length; i++)
        {
            this.Lights2[i].renderer.enabled = true;
        }

        // reset
        this.CurLightDir1 = 1;
        this.CurLightDir2 = 1;
        this.CurLight1 = 0;
        this.CurLight2 = 1;
    }

}
