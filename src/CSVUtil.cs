using System;
using System.Globalization;
using UnityEngine;

// A collection of utility for CVS serialisation
public class CSVUtil
{
	/// <summary>
	/// Line breaks count as separators, so a CRLF pair yields an empty field between rows.
	/// </summary>
	public static char[] m_CSVSeparator = new char[] {',','\r','\n'};
	
	// Get next CSV substring, update the start index of the next substring for parsing
	public static string CSVGetNextString(ref int _N, string _Txt)
	{
		// Get the index 
		int StrStart = _N;
		// Past the end returns empty and leaves _N unchanged.
		if (StrStart >= _Txt.Length)
			return string.Empty;
		
		_N = _Txt.IndexOfAny(m_CSVSeparator, StrStart); // Retrieve the ',' char
		
		string S;
		if (_N == -1)
		{
			S = _Txt.Substring(StrStart);
		}
		else
		{
			S =  _Txt.Substring(StrStart, _N - StrStart);
		}
		// On the last field _N becomes 0 from -1; callers should test length rather than rely on
		// _N.
		_N = _N + 1;
		
		// Only a leading quote is checked; the last character is dropped whatever it is, and
		// quoted commas are not supported.
		if (S.Length >= 2 && S[0] == '"')
		{
			S = S.Substring(1,S.Length-2);
		}
		
		return S;
	}
	
	// Get Float
	public static float CSVDecodeNextFloat(ref int _N, string _Txt)
	{
		string S = CSVGetNextString(ref _N, _Txt);
		if (S == string.Empty)
			return 0.0f;
		// Parses with the invariant culture, so the decimal separator is always '.'.
		return float.Parse(S, CultureInfo.InvariantCulture);
	}
	
	// Get Int Decoder
	public static int CSVDecodeNextInt(ref int _N, string _Txt)
	{
		string S = CSVGetNextString(ref _N, _Txt);
		if (S == string.Empty)
			return 0;
		return Int32.Parse(S);
	}
	
	public static bool CSVDecodeNextBool(ref int _N, string _Txt)
	{
		string S = CSVGetNextString(ref _N, _Txt);
		
		if (S == null)
			return false;
		
		// Anything unrecognised, including empty, reads as false.
		if (S == "TRUE" || S == "True" || S == "true")
			return true;

		if (S == "FALSE" || S == "False" || S == "false")
			return false;
		
		return false;
	}
}
