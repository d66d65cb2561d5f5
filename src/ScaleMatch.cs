/*
 * Copies Parent's local scale onto this object, axis by axis as allowed. Init detaches the object
 * from its own parent first, so the copied values become its top-level scale. It can also destroy
 * itself once Parent is gone.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class ScaleMatch : MonoBehaviour
{
	private Transform DefTransform;
	public GameObject Parent;
	public bool AlwaysUpdate = true;
	public bool AllowX = true;
	public bool AllowY = true;
	public bool AllowZ = true;
	public bool DestroyOnUnparent = true;

	public virtual void Start()
	{
		Init();
	}
	

    public virtual void UpdatePos()
	{
		if(AllowX)
		{
			var scaleX = Parent.transform.localScale.x;
			var finalScaleX = transform.localScale;
			finalScaleX.x = scaleX;
			transform.localScale = finalScaleX;
		}
		if(AllowY)
		{
			var scaleY = Parent.transform.localScale.y;
			var finalScaleY = transform.localScale;
			finalScaleY.y = scaleY;
			transform.localScale = finalScaleY;
		}
		if(AllowZ)
		{
			var scaleZ = Parent.transform.localScale.z;
			var finalScaleZ = transform.localScale;
			finalScaleZ.z = scaleZ;
			transform.localScale = finalScaleZ;
		}
	}
	

    public virtual void Init()
	{
		// Without a Parent, Init neither detaches the object nor copies scale.
		if(!Parent) return; 
		DefTransform = transform;
		transform.parent = null;
		UpdatePos();
	}
	

    public virtual void LateUpdate()
	{
		// With AlwaysUpdate off, there is no per-frame copying and no self-destruction.
		if(!AlwaysUpdate) return; 
		// Only a live Parent is copied, so a missing or destroyed one reaches the check below.
		if(Parent) UpdatePos();
		if(!Parent && DestroyOnUnparent) Destroy(gameObject);
    }
    
	
	
	public virtual void Main()
	{
	}
}
