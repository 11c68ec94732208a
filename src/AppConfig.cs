using UnityEngine;

/// <summary>
/// Product settings asset, loaded once by PrefMgr from Resources/AppConfig.
/// </summary>
public class AppConfig : ScriptableObject
{
	public string m_FullProductName;
	public string m_ShortProductName;
	public bool m_PracticeAvailable;
	public string m_AppIdIOS;
	public string m_AppIdOSX;
	public string m_AppIdAndroid;
	public string m_AppIdMetro;
}
