/*
 * SelectBall finds BallSelect_Panel's BallSelection and hands it this object's name and the object
 * itself.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class ba : MonoBehaviour
{
	public virtual void SelectBall()
	{
		var bs = GameObject.Find("BallSelect_Panel").GetComponent("BallSelection") as BallSelection;
		bs.SetDisplayBall(name, gameObject);
	}
	
	public virtual void Main()
	{
	}
}
