/*
 * Measures text size by passing the string to GUIUtil.MeasureString.
 */
using System;
using UnityEngine;

// SpriteFont
public class SpriteFont
{
	public Vector2 MeasureString(String _S)
	{
		return GUIUtil.MeasureString(_S);
	}
}
