using UnityEngine;
using System;

/// <summary>
/// A SpriteText that shrinks its characters so that a long text fits MaxWidth.
/// </summary>
[Serializable]
public class DynamicFontSizeSpriteText : SpriteText
{
	public float DefaultCharacterSize = 1;
	public float MaxWidth = 10;

	public override string Text
	{
		get { return base.Text; }
		set
		{
			base.Text = value;
			float width = base.Text.Length * DefaultCharacterSize;
			characterSize = width > MaxWidth ? DefaultCharacterSize * MaxWidth / width : DefaultCharacterSize;
		}
	}
}
