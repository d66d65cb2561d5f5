/*
 * Moves this object to the world position of the GameObject named by Object, in Awake, in Start or
 * in both, depending on the two flags.
 */
using UnityEngine;

[System.Serializable]
public class at : MonoBehaviour
{
    public bool OnStart = true;
    public bool OnAwake;
    public string Object;

    public void Start()
    {
        if (OnStart)
            MoveMe();
    }

    public void Awake()
    {
        if (OnAwake)
            MoveMe();
    }

    public void MoveMe()
    {
        // If no object has that name, the position stays as it is.
        GameObject target = GameObject.Find(Object);
        if (target !=null)
            {
                transform.position = target.transform.position;
            }
    }

    public void Main()
    {
    }
}
