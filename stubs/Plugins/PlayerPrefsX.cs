// Stands in for PlayerPrefsX (the preferences helper that stores lists): a list of strings is kept as one
// '\n'-joined string through PreviewLabs.PlayerPrefs.
using System.Collections.Generic;

public static class PlayerPrefsX
{
	// the stored string split at _Separator (the callers pass '\n'); a missing key gives an empty list
	public static List<string> GetStringList(string _Key, char _Separator)
	{
		string l_Joined = PreviewLabs.PlayerPrefs.GetString(_Key);
		if (string.IsNullOrEmpty(l_Joined))
			return new List<string>();
		return new List<string>(l_Joined.Split(_Separator));
	}

	public static void SetStringList(string _Key, List<string> _List)
	{
		PreviewLabs.PlayerPrefs.SetString(_Key, string.Join("\n", _List.ToArray()));
	}
}
