using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A page indicator dot of the ball shop. State 0 of a toggle is lit.
/// </summary>
[Serializable]
public class IndSelectPage : MonoBehaviour
{
	public static List<UIStateToggleBtn> PageInd = new List<UIStateToggleBtn>();
	public int PageIndex;

	/// <summary>Lights this page's dot and dims the rest.</summary>
	public virtual void UpdateSelection()
	{
		foreach (UIStateToggleBtn ind in PageInd)
			if (ind)
				ind.SetToggleState(1);
		(GetComponent("UIStateToggleBtn") as UIStateToggleBtn).SetToggleState(0);
	}

	public virtual void ResetPage()
	{
		(GetComponent("UIStateToggleBtn") as UIStateToggleBtn).SetToggleState(1);
	}
}
