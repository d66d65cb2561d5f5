/*
 * Drives a camera that, once given a target, eases its height toward 90, its x toward 0 and its
 * field of view toward 30, and pins its z to a fixed distance ahead of the target once it has
 * caught up. After StopFollow it coasts in negative z with a decaying speed while the field of
 * view eases back to the value read in Awake. StopMovement freezes LateUpdate completely.
 * ResetPlayer and the methods that call it set that flag, and SetTarget clears it.
 */
using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow Locked")]
public class SmoothFollowLocked : MonoBehaviour
{
    private Transform target;
    /// <summary>
    /// Z offset kept between camera and target once locked, 400 by default.
    /// </summary>
    private float distance;
    private bool lookAtBall;
    private float yTarget;
    private float yTargetTime;
    private float yTargetVel;
    private float xTarget;
    private float xTargetTime;
    private float xTargetVel;
    private Vector3 EndPoint;
    private Vector3 StopPoint;
    private float zVel;
    private float zDamp;
    private float fovTarget;
    /// <summary>
    /// -1 marks a value not yet read from the camera; LateUpdate does not restore the field of view
    /// while it holds -1.
    /// </summary>
    private float fovDefault;
    private float fovDamping;
    private bool LockOn;
    private bool OnBall;
    private bool StopMovement;
    
    public SmoothFollowLocked()
    {
        distance = 400f;
        yTarget = 90f;
        yTargetTime = 1f;
        xTargetTime = 5f;
        fovTarget = 30f;
        fovDefault = -1f;
        fovDamping = 1f;
        StopMovement = true;
    }
    
    public virtual void Awake()
    {
        // Captured here so ResetPlayer and the coast phase can return to the starting field of
        // view.
        fovDefault = camera.fieldOfView;
    }
    
    public virtual void ResetPlayer()
    {
        LockOn = false;
        OnBall = false;
        target = null;
        zDamp = 0f;
        StopMovement = true;
        camera.fieldOfView = fovDefault;
    }
    
    public virtual bool IsLockedOn()
    {
        return LockOn;
    }
    
    public virtual void SetTarget(Transform tar)
    {
        LockOn = true;
        OnBall = false;
        StopMovement = false;
        target = tar;
        // With a null tar, LockOn is still true but LateUpdate's target check skips the follow
        // branch.
        if (tar)
            xTarget = tar.position.x;
    }
    
    public virtual Transform GetTarget()
    {
        return target;
    }
    
    public virtual void StopCamMovement()
    {
        ResetPlayer();
    }
    
    public virtual void ResetFrame()
    {
        ResetPlayer();
    }
    
    public virtual void ResetCameraSettings()
    {
        Debug.Log("ResetCameraSettings");
        StopMovement = true;
        ResetPlayer();
    }
    
    public virtual void StopFollow(bool EaseIn)
    {
        // With no target there is nothing to stop, and LockOn keeps its current value.
        if (!target)
            return;
        LockOn = false;
        StopPoint = transform.position;
        EndPoint = (target.position - StopPoint) * 0.1f;
        // Seeds the coast in LateUpdate with the current camera speed, capped at 900 units per
        // second.
        zVel = Mathf.Clamp(camera.velocity.magnitude, 0f, 900f);
        zDamp = 0f;
        // With EaseIn the target reference is kept for GetTarget, but the coast branch does not
        // use it.
        if (!EaseIn)
            target = null;
    }
    
    public virtual void LateUpdate()
    {
        if (StopMovement)
            return;
        if (!LockOn) {
            // Worked example: starting at zVel 900, the speed is about 439 units per second after
            // 14 frames (900 × 0.95^14).
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - zVel * Time.deltaTime);
            // zVel shrinks by 5% each frame, so the camera slows to a stop.
            zVel = zVel * 0.95f;
            // Eases back at twice the rate used while locked on.
            if (camera.fieldOfView != fovDefault && fovDefault != -1)
                camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, fovDefault, fovDamping * 2f * Time.deltaTime);
        }
        else if (target) {
            zVel = camera.velocity.magnitude;
            if (OnBall) {
                // Pinned exactly: a target at z 100 puts the camera at z 500.
                transform.position = new Vector3(transform.position.x, transform.position.y, target.position.z + distance);
            }
            else {
                // Until then z is left alone. With the camera at 600, locking happens once the
                // target reaches z 200 or more, because 600 ≥ 200 + 400.
                if (!(transform.position.z < target.position.z + distance))
                    OnBall = true;
            }
            if (transform.position.y != yTarget)
                transform.position = new Vector3(transform.position.x, Mathf.SmoothDamp(transform.position.y, yTarget, ref yTargetVel, yTargetTime), transform.position.z);
            if (transform.position.x != 0)
                transform.position = new Vector3(Mathf.SmoothDamp(transform.position.x, 0f, ref xTargetVel, xTargetTime), transform.position.y, transform.position.z);
            if (camera.fieldOfView != fovTarget)
                camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, fovTarget, fovDamping * Time.deltaTime);
            if (lookAtBall)
                transform.LookAt(target);
        }
    }
}
