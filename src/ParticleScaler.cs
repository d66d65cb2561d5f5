/*
 * Resizes and switches particle and trail effects on the same object. Awake fills in any emitter
 * reference left unset in the inspector, and Start records the trail's default time.
 * ScaleParticles multiplies the transform, particle sizes, particle velocities and trail widths by
 * one factor. TurnOffParticles hides every effect it finds and calls ResetParticles 0.2 seconds
 * later to restore them.
 */
using UnityEngine;

[System.Serializable]
public class ParticleScaler : MonoBehaviour
{
    public bool ScaleMesh;
    public ParticleEmitter MeshEmitter;
    public TrailRenderer TrailEmitter;
    public TimedTrailRenderer TimedTrailEmitter;
    
    /// <summary>
    /// Captured in Start, so later changes to the trail's time are not restored by ResetParticles.
    /// </summary>
    private float DefaultTrailTime;
    private float DefaultTrailLifeTime;
    
    public void Awake()
    {
        // Each lookup runs only when the field is empty, so a reference set in the inspector is
        // kept.
        if (!MeshEmitter)
            MeshEmitter = GetComponent("ParticleEmitter") as ParticleEmitter;

        if (!TrailEmitter)
            TrailEmitter = GetComponent("TrailRenderer") as TrailRenderer;

        if (!TimedTrailEmitter)
            TimedTrailEmitter = GetComponent("TimedTrailRenderer") as TimedTrailRenderer;
    }

    public void Start()
    {
        if (TrailEmitter)
        {
            DefaultTrailTime = TrailEmitter.time;
        }
        if (TimedTrailEmitter)
        {
            DefaultTrailLifeTime = TimedTrailEmitter.lifeTime;
        }
    }

    /// <summary>
    /// Scaling builds on the current values, so two calls with 2 give four times the starting size,
    /// not two.
    /// </summary>
    public void ScaleParticles(float scale)
    {
        if (!MeshEmitter)
            MeshEmitter = GetComponent("ParticleEmitter") as ParticleEmitter;

        if (ScaleMesh)
        {
            // Each axis is multiplied in turn; for example, a localScale of (1, 2, 1) with scale 3
            // becomes (3, 6, 3).
            float xScale = transform.localScale.x * scale;
            Vector3 scaleX = transform.localScale;
            scaleX.x = xScale;
            transform.localScale = scaleX;
            float yScale = transform.localScale.y * scale;
            Vector3 scaleY = transform.localScale;
            scaleY.y = yScale;
            transform.localScale = scaleY;
            float zScale = transform.localScale.z * scale;
            Vector3 scaleZ = transform.localScale;
            scaleZ.z = zScale;
            transform.localScale = scaleZ;
        }

        if (MeshEmitter)
        {
            // Sizes and all three velocities are scaled together, so the effect keeps its look at
            // the new size.
            MeshEmitter.minSize = MeshEmitter.minSize * scale;
            MeshEmitter.maxSize = MeshEmitter.maxSize * scale;
            MeshEmitter.angularVelocity = MeshEmitter.angularVelocity * scale;
            MeshEmitter.worldVelocity = MeshEmitter.worldVelocity * scale;
            MeshEmitter.localVelocity = MeshEmitter.localVelocity * scale;
        }
        
        // This lookup happens here too, so a call made before Awake still reaches the trail.
        if (!TrailEmitter)
            TrailEmitter = GetComponent("TrailRenderer") as TrailRenderer;
        if (TrailEmitter)
        {
            TrailEmitter.startWidth = TrailEmitter.startWidth * scale;
            TrailEmitter.endWidth = TrailEmitter.endWidth * scale;
        }
    }

    public void TurnOffParticles()
    {
        // These lookups come before the hide steps, so ResetParticles later has the same
        // references to restore.
        if (!TimedTrailEmitter)
            TimedTrailEmitter = GetComponent("TimedTrailRenderer") as TimedTrailRenderer;
        if (!MeshEmitter)
            MeshEmitter = GetComponent("ParticleEmitter") as ParticleEmitter;
        if (!TrailEmitter)
            TrailEmitter = GetComponent("TrailRenderer") as TrailRenderer;

        if (TrailEmitter)
        {
            // Setting time to 0 before disabling the trail clears its existing segments;
            // ResetParticles restores the time captured in Start.
            TrailEmitter.time = 0;
            TrailEmitter.enabled = false;
        }
        if (TimedTrailEmitter)
        {
            TimedTrailEmitter.enabled = false;
        }
        if (MeshEmitter)
        {
            MeshEmitter.emit = false;
        }
        // Effects come back after 0.2 seconds; calling again inside that window queues a second
        // ResetParticles.
        Invoke("ResetParticles", 0.2f);
    }

    /// <summary>
    /// Relies on references found in Awake or TurnOffParticles; it looks nothing up itself.
    /// </summary>
    public void ResetParticles()
    {
        if (TrailEmitter)
        {
            TrailEmitter.time = DefaultTrailTime;
            TrailEmitter.enabled = true;
        }
        if (MeshEmitter)
        {
            MeshEmitter.emit = true;
        }
        if (TimedTrailEmitter)
        {
            TimedTrailEmitter.enabled = true;
            // The timed trail is reset after being enabled, so it starts fresh instead of joining
            // up with its old path.
            TimedTrailEmitter.Reset();
        }
    }

    public void Main()
    {
    }
}
