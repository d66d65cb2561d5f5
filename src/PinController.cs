using UnityEngine;
using System;

// Placeholder so that the build compiles; the pins come with their own issue.
[Serializable]
public class PinController : MonoBehaviour
{
	public virtual int pinsKnockedDown() { return 0; }
	public virtual int GoldPinsKnockedDown() { return 0; }
	public virtual int QuickGPCheck() { return 0; }
	public virtual string CheckForSplits() { return string.Empty; }
	public virtual void hideAllPins() { }
	public virtual void hideOffPins() { }
}
