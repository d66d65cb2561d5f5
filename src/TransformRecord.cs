/*
 * Samples this object's position, rotation and scale into lists every Frequency seconds and plays
 * them back on the same timer. Record and Replay are self-rescheduling Invoke loops: each
 * re-invokes itself until its flag is cleared, and CancelInvoke by name drops a pending call.
 * Awake runs Init before any list is used, and Start begins recording when RecordOnStart is set.
 * Replay starts from an index or from a fraction of the recording, and with LoopReplay set it
 * wraps back to that start index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TransformRecord : MonoBehaviour
{
    public bool RecordPosition;
    public bool RecordRotation;
    public bool RecordScale;
    public float Frequency;
    public bool RecordOnStart;
    public bool DisablePhysics;
    public bool DestroyCollider;
    public bool LoopReplay;
    public bool IsLocal;
    private int ReplayStartIndex;
    /// <summary>
    /// One index selects the same moment in each list. A list whose record flag is off stays empty
    /// and is skipped on replay.
    /// </summary>
    private List<Vector3> Positions;
    private List<Quaternion> Rotations;
    private List<Vector3> Scales;
    private bool IsRecording;
    private int ReplayIndex;
    private bool Replaying;
    
    public TransformRecord()
    {
        RecordPosition = true;
        RecordRotation = true;
        // 0.1 gives ten samples for each second recorded.
        Frequency = 0.1f;
        RecordOnStart = true;
        DisablePhysics = true;
        DestroyCollider = true;
        LoopReplay = true;
    }
    
    public virtual void Awake()
    {
        Init();
    }
    
    public virtual void Start()
    {
        if (RecordOnStart)
            StartRecording();
    }
    
    public virtual void Init()
    {
        Positions = new List<Vector3>();
        Rotations = new List<Quaternion>();
        Scales = new List<Vector3>();
    }
    
    public virtual void Record()
    {
        // Once IsRecording is cleared, the loop ends here because no new Invoke is scheduled.
        if (!IsRecording)
            return;
        if (RecordPosition)
            if (IsLocal)
                Positions.Add(gameObject.transform.localPosition);
            else
                Positions.Add(gameObject.transform.position);
        if (RecordRotation)
            Rotations.Add(gameObject.transform.rotation);
        if (RecordScale)
            Scales.Add(gameObject.transform.localScale);
        Invoke("Record", Frequency);
    }
    
    public virtual void StartRecording()
    {
        if (IsRecording)
            return;
        // Drops any pending Record so that only one loop runs.
        CancelInvoke("Record");
        IsRecording = true;
        Record();
    }
    
    public virtual bool IsReplaying()
    {
        return Replaying;
    }
    
    private void Replay()
    {
        if (!Replaying)
            return;
        // Index past the last sample: loop back to the start index, or end the replay without
        // rescheduling.
        if (ReplayIndex > GetCurrentRecordingPosition())
            if (LoopReplay)
                ReplayIndex = ReplayStartIndex;
            else
            {
                Replaying = false;
                return;
            }
        if (Positions.Count != 0)
            if (IsLocal)
                gameObject.transform.localPosition = Positions[ReplayIndex];
            else
                gameObject.transform.position = Positions[ReplayIndex];
        if (Rotations.Count != 0)
            gameObject.transform.rotation = Rotations[ReplayIndex];
        if (Scales.Count != 0)
            gameObject.transform.localScale = Scales[ReplayIndex];
        ReplayIndex = checked(ReplayIndex + 1);
        Invoke("Replay", Frequency);
    }
    
    public virtual void StopReplay()
    {
        Replaying = false;
    }
    
    public virtual void StopRecording()
    {
        IsRecording = false;
    }
    
    public virtual int GetCurrentRecordingPosition()
    {
        // Gives the last index of the first non-empty list, checking positions, then rotations,
        // then scales. With all lists empty it returns 0, the same as for one sample.
        return Positions.Count == 0 ? 
            Rotations.Count == 0 ? 
            Scales.Count == 0 ? 
            0 : 
            checked(Scales.Count - 1) : 
            checked(Rotations.Count - 1) : 
            checked(Positions.Count - 1);
    }
    
    public virtual void ClearRecording()
    {
        CancelInvoke("Record");
        CancelInvoke("Replay");
        StopRecording();
        StopReplay();
        Positions.Clear();
        Rotations.Clear();
        Scales.Clear();
    }
    
    public virtual void ReplayRecordingFromIndex(int pos)
    {
        ReplayStartIndex = pos;
        CancelInvoke("Replay");
        // Physics is switched off so it does not fight the written transform; this method does not
        // restore those settings.
        if (DisablePhysics && gameObject.GetComponent(typeof(Rigidbody))) {
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
            rigidbody.detectCollisions = false;
        }
        ReplayIndex = ReplayStartIndex;
        Replaying = true;
        CancelInvoke("Replay");
        // The first sample is applied at once, then one more every Frequency seconds.
        Replay();
    }
    
    public virtual void ReplayRecordingFrom(float pos)
    {
        if (Positions.Count != 0)
            ReplayStartIndex = checked((int)((Positions.Count - 1) * pos));
        else if (Rotations.Count != 0)
            ReplayStartIndex = checked((int)((Rotations.Count - 1) * pos));
        else if (Scales.Count != 0)
            ReplayStartIndex = checked((int)((Scales.Count - 1) * pos));
        ReplayRecordingFromIndex(ReplayStartIndex);
    }
    
    public virtual void ReplayRecording()
    {
        ReplayRecordingFromIndex(0);
    }
}
