/*
 * Spawns a copy of Spawn at the first contact point when a hit is hard enough and, if
 * ObjectTrigger is not empty, comes from an object with exactly that name.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnOnCollision : MonoBehaviour
{
    public GameObject Spawn;
    public string ObjectTrigger;
    public float MinMagnitude;
    
    public SpawnOnCollision()
    {
        ObjectTrigger = string.Empty;
    }
    
    public virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name == ObjectTrigger || ObjectTrigger == string.Empty) {
            // A relative speed equal to MinMagnitude still spawns, so the default of 0 lets every
            // hit through.
            if (!(collision.relativeVelocity.magnitude < MinMagnitude)) {
                ContactPoint contact = collision.contacts[0];
                Instantiate(Spawn, contact.point, Quaternion.identity);
            }
        }
    }
}
