/*
 * Picks a GUISkin by size for the current screen width and language, and fits or centres text in
 * rectangles with it. Every static method reads the skin arrays through m_Inst, which Awake sets,
 * so that component must have woken first. The rect helpers measure text with GetFont's font and
 * step the size down until the text fits.
 */
using UnityEngine;

public class FontMgr : MonoBehaviour {
	
	public GUISkin m_SkinCBOGreen;
	public GUISkin m_SkinCBOBlue;

	public GUISkin[] m_SkinTuto = new GUISkin[5];
	public GUISkin[] m_SkinTitle = new GUISkin[5];
	public GUISkin[] m_SkinKorean = new GUISkin[5];
	
	public enum Type
	{
		Title,
		Tuto
	}
	public static FontMgr m_Inst = null;
	void  Awake (){
		m_Inst = this;
	}

	/// <summary>
	/// Requests beyond the array length are only logged; size itself is not changed. Example for
	/// size 2: zoom 2.0 gives index 3, zoom 1.0 gives 2, zoom 0.8 gives 1, and zoom 0.5 gives 0.
	/// </summary>
	public static GUISkin GetFont(GUISkin[] _ASkin, int size){

		GUISkin[] SkinToUse = _ASkin;

		if(!TextMgr.IsLatinLanguage(PrefMgr.GetCurrentLanguage()))
		{//korean is not iso charset that's why we should use the ASCII set instead of ISO for special characters
			SkinToUse = m_Inst.m_SkinKorean;
		}

		if(size >= SkinToUse.Length)
		{
			Debug.Log ("size too big in GetFont");
		}

		float zoom = Screen.width / GUIUtil.IpadScreen.x;
		if(zoom > 1.7f){
			return SkinToUse[Mathf.Min(4,size+1)];
		}

		// From here on the largest skin is not used; requests for it fall back to the next size.
		if(zoom > 0.85f){
			return SkinToUse[Mathf.Min(3,size)];
		}
		if(zoom > 0.7f){
			return SkinToUse[Mathf.Min(2,Mathf.Max(0,size-1))];
		}
		if(zoom > 0.4f){
			return SkinToUse[Mathf.Max(0,size-2)];
		}
		
		return SkinToUse[Mathf.Max(0,size-3)];
	}

	public static GUISkin GetFontTuto(int size){
		// Clamps size to 0..Length-1 first, so with five skins -1 becomes 0 and 9 becomes 4.
		return GetFont(m_Inst.m_SkinTuto, Mathf.Min(m_Inst.m_SkinTuto.Length -1, Mathf.Max(size, 0)));
	}
	
	public static GUISkin GetFontTitle(int size){
		return GetFont(m_Inst.m_SkinTitle, Mathf.Min(m_Inst.m_SkinTitle.Length -1, Mathf.Max(size, 0)));
	}

	public static GUISkin GetFont(Type _Type, int size){
		switch(_Type)
		{
		case Type.Tuto :
			return GetFont(m_Inst.m_SkinTuto, size);

		case Type.Title :
		default:
			return GetFont(m_Inst.m_SkinTitle, size);

		}
	}

	/// <summary>
	/// Returns the largest size at or below StartSize whose text is strictly smaller than the rect
	/// on both axes, or 0. GUI.skin.font is left set to the last size measured.
	/// </summary>
	public static int GetFontAdaptedForRect(Rect RToFitIn, string _txt, Type _Type, int StartSize, bool _txtMustBeLocalised = true){

		string txt;
		if(_txtMustBeLocalised){
			txt = TextMgr.Get(_txt);
		}else{
			txt = _txt;
		}
		GUI.skin.font = GetFont(_Type, StartSize).font;
		Vector2 TSize = GUI.skin.label.CalcSize(new GUIContent(txt));

		if(StartSize > 0){
			if(TSize.x >= RToFitIn.width || TSize.y >= RToFitIn.height ){
				// Passes the raw _txt so that each level localises the text once, rather than
				// localising already translated text.
				return GetFontAdaptedForRect(RToFitIn, _txt, _Type, StartSize-1, _txtMustBeLocalised);
			}	
		}

		return StartSize;
	}

	public static void GUILabelCenteredInRect(Rect ROption, string _txt, Type _Type, int size, bool _txtMustBeLocalised = true){

		string txt;
		if(_txtMustBeLocalised){
			txt = TextMgr.Get(_txt);
		}else{
			txt = _txt;
		}
		GUI.skin.font = GetFont(_Type, size).font;
		Vector2 TSize = GUI.skin.label.CalcSize(new GUIContent(txt));
		
		if(size > 0){
			if(TSize.x >= ROption.width || TSize.y >= ROption.height ){
				// Draws at the first size that fits, or at size 0, and the label rect is the
				// measured text size centred in ROption.
				GUILabelCenteredInRect(ROption, _txt, _Type, size-1, _txtMustBeLocalised);
				return;
			}	
		}

		GUI.Label(new Rect(ROption.x + ROption.width/2f - TSize.x/2f, ROption.y + ROption.height*1f/2f - TSize.y/2f, TSize.x, TSize.y), txt);


	}


}
