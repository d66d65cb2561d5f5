using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A lane indicator dot of the menu. State 0 of a toggle is lit.
/// </summary>
[Serializable]
public class IndSelectLevel : MonoBehaviour
{
	public static List<UIStateToggleBtn> LevelInd = new List<UIStateToggleBtn>();
	public int LevelIndex;

	/// <summary>
	/// Lights the dot of the lane stored in CurrentSelectedLevel and dims the rest. Dots of an
	/// earlier menu are gone and not counted.
	/// </summary>
	public virtual void UpdateSelection()
	{
		int selected = PlayerPrefs.GetInt("CurrentSelectedLevel");
		int i = 0;
		foreach (UIStateToggleBtn ind in LevelInd)
			if (ind)
				ind.SetToggleState(i++ == selected ? 0 : 1);
	}
}
