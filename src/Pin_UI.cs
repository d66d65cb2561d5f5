/*
 * Shows or hides this object's renderer on demand and, while RealTime is set, manually renders the
 * close-up camera each frame after all updates.
 */
using System;

[Serializable]
public class Pin_UI : UnityEngine.MonoBehaviour
{
    public Pin_UI() {
    }
    UnityEngine.Vector3 DefaultPosition;
    UnityEngine.GameObject PinCamera;
    public bool RealTime = false;
    public virtual void InitGame()
    {
        // InitGame must run before LateUpdate sees RealTime true, because PinCamera stays unset
        // until this lookup.
        PinCamera = UnityEngine.GameObject.Find("Pin_CloseUpCam");
        return;
    }

    public virtual void ToggleMe()
    {
        // Flips the renderer's current visibility.
        if (this.renderer.enabled)
        {
            this.renderer.enabled = false;
        }
        else
        {
            this.renderer.enabled = true;
        }
        return;
    }

    public virtual void LateUpdate()
    {
        if (RealTime)
        {
            ((UnityEngine.Camera)PinCamera.GetComponent("Camera")).Render();
        }
        return;
    }

}
