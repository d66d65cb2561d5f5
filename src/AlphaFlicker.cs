/*
 * Fades this object's alpha to random values without end. Each Flicker call starts an iTween fade
 * whose alpha, duration and delay are drawn from the inspector ranges. The fade names Flicker as
 * its completion callback, so each fade starts the next one, and Start begins the loop.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AlphaFlicker : MonoBehaviour {
	
	public string easeType = "easeInOutSine";
	public float MinRandom;
	public float MaxRandom = 1;
	public float MinTime = 0.1f;
	public float MaxTime = 0.25f;
	public float MinDelay = 0.1f;
	public float MaxDelay = 0.25f;
	
	public void Flicker() {
		float randomAlpha = Random.Range(MinRandom, MaxRandom);
		
		Hashtable args = new Hashtable();
		args.Add("alpha", randomAlpha);
		args.Add("time", Random.Range(MinTime, MaxTime));
		args.Add("delay", Random.Range(MinDelay, MaxDelay));
		args.Add("easetype", easeType);
		args.Add("oncomplete", "Flicker");
		args.Add("oncompletetarget", gameObject);
		iTween.FadeTo(gameObject, args);
	}
	
	public void Start() {
		Flicker();
	}
	
}
