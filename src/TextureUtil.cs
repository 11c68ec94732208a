//------------------------------------------------------
using UnityEngine;

//------------------------------------------------------
/// <summary>
/// Textures decoded from image bytes stored as a resource (a TextAsset), as ImageStrip does, so
/// that they can be freed as soon as a screen no longer shows them.
/// </summary>
public static class TextureUtil
{
	//------------------------------------------------------
	// Replaces _Tex (the previous one is destroyed) by the image of _Path. Without image bytes
	// the texture resource of that path is used instead.
	public static void LoadFromBytes(ref Texture2D _Tex, string _Path)
	{
		DestroyTex(ref _Tex);
		TextAsset l_Source = Resources.Load(_Path) as TextAsset;
		if (l_Source != null && l_Source.bytes != null)
		{
			_Tex = new Texture2D(4, 4);
			_Tex.LoadImage(l_Source.bytes);
		}
		else
		{
			_Tex = Resources.Load(_Path) as Texture2D;
		}
	}

	//------------------------------------------------------
	public static void DestroyTex(ref Texture2D _Tex)
	{
		if (_Tex != null)
		{
			Object.Destroy(_Tex);
		}
		_Tex = null;
	}
}
