/*
 * Holds a player's name and avatar number and derives from them the avatar texture paths and a
 * "name_number.txt" file name. SetNameAndTextureChoice is the single place that keeps these
 * derived fields consistent, and JSON loading and parsing a file path both go through it.
 */
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------------------------
// class PlPlayerAvatar and PlPlayerCollection
// Simple struct to handle the player avatar with its name and the texture number
// It can recreate a filename with info to be tracked via the website

public class PlPlayerAvatar
{
	public string m_Name = "new";
	public string m_TexName = "Images/Avatars/avata1";
    public string m_TexIntroName = "Images/IntroDB2/Avatars/avata1";
    public int m_TexNum = 1;
	
	public string m_Filename = "new_1";
	
	public PlPlayerAvatar()
	{
	}

	public static int GetNbTexture()
	{
		return 26;
	}
	
	public static string GetTextureName(int which)
	{
		// Maps any number onto avatars 1 to 26; adding 2600, a multiple of 26, keeps the modulo
		// non-negative down to -2599. For example, 0 gives 26 and 27 gives 1.
		return "Images/Avatars/avata"+((which + 2600 - 1) % PlPlayerAvatar.GetNbTexture() + 1 ); //add 2600 to avoid negativity
	}
    public static string GetTextureIntroName(int which)
    {
        return "Images/IntroDB2/Avatars/avata" + ((which + 2600 - 1) % PlPlayerAvatar.GetNbTexture() + 1); //add 2600 to avoid negativity
    }

	public static string GetFileName(string _Name, int _TexNum)
	{
		return _Name+"_"+_TexNum+".txt";
	}
	
	public void SetNameAndTextureChoice( string _Name, int _TexNum)
	{
		m_Name = _Name;
		m_TexNum = _TexNum;
		m_TexName = GetTextureName(m_TexNum);
        m_TexIntroName = GetTextureIntroName(m_TexNum);
		m_Filename = GetFileName(m_Name,m_TexNum);
	}
	
	public Dictionary<string, object> ToJsonDict()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>(2);
		dict.Add("name", m_Name);
		dict.Add("avatarIdx", m_TexNum);
		return dict;
	}
	
	public static PlPlayerAvatar FromJsonDict(Dictionary<string, object> dict)
	{
		string name = (string)dict["name"];
		// The stored value must be a boxed int for this unboxing cast to succeed.
		int idx = (int)dict["avatarIdx"];
		PlPlayerAvatar ava = new PlPlayerAvatar();
		ava.SetNameAndTextureChoice(name, idx);
		return ava;
	}
	
	public bool CreateFromLongFilename(string _LongFilename)
	{
		if (_LongFilename == null)
		{
			Debug.Log("LongFilename null in CreateFromLongFilename()");
			return false;
		}
		// No slash gives -1, so the short name then starts at index 0.
		int idxOfLastSlash = _LongFilename.LastIndexOf("/"); // Last index of slash
		int idxOfDot = _LongFilename.LastIndexOf("."); // Last index of dot
		if (idxOfDot == -1)
		{
			Debug.Log("LongFilename does not contain a dot : ("+_LongFilename+") in CreateFromLongFilename()");
			return false;
		}
		
		// "dir/Bob_3.txt" gives "Bob_3". Splitting at the last underscore gives name "Bob" and
		// number 3, so names may themselves contain underscores.
		string shortFilename = _LongFilename.Substring(idxOfLastSlash+1, idxOfDot - idxOfLastSlash - 1);
		string name = "", numTexName = "";
		
		int idxOfUnderScore = shortFilename.LastIndexOf("_"); // Last index of underscore
		if (idxOfUnderScore == -1)
		{
			Debug.Log("LongFilename does not contain a _ : ("+_LongFilename+") in CreateFromLongFilename()");
			return false;
		}		
		name = shortFilename.Substring(0, idxOfUnderScore);
		numTexName = shortFilename.Substring(idxOfUnderScore+1);
		
		// Int32.Parse throws on a non-numeric suffix instead of returning false.
		SetNameAndTextureChoice(name, System.Int32.Parse(numTexName));
		
		return true;
	}
}
