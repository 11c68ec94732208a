/*
 * Helpers for moving data to and from files: binary or XML serialisation, whole-text reads and
 * writes, and line appends. The text helpers resolve names against an external Data folder next to
 * the application unless told otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

// Some utility functions for File Management
public class FileUtil
{
    public static void SaveBytes(string _FileName, byte[] _Data)
    {
		// Only logs an error; nothing is written.
		Debug.LogError("NO OP: ot saving to file system: "+_FileName);
    }
	/// <summary>
	/// Loads a TextAsset from Resources and deserialises its bytes with BinaryFormatter. Returns
	/// null when the asset is not found.
	/// </summary>
	public static object DesiralizeFromResources(string _path)
	{
		TextAsset asset = Resources.Load(_path) as TextAsset;
		if (asset != null)
		{
			Stream str = new MemoryStream(asset.bytes);
			BinaryFormatter bf = new BinaryFormatter();
			object obj = bf.Deserialize(str);
			str.Close();
			return(obj);
		}
		return(null);
	}
	/// <summary>
	/// Returns null when the file does not exist; otherwise the whole file is read as one
	/// binary-serialised object.
	/// </summary>
	public static object Desiralize(string _path)
	{
		if (File.Exists(_path))
		{
			Stream str = File.Open(_path, FileMode.Open);
			BinaryFormatter bf = new BinaryFormatter();
			object obj = bf.Deserialize(str);
			str.Close();
			return(obj);
		}
		return(null);
	}

	/// <summary>
	/// XML is the default; passing false selects the binary format.
	/// </summary>
	public static void Serialize(object _Obj, string _path, bool _XmlFormat=true)
	{
		if (_XmlFormat)
			SerializeXml(_Obj, _path);
		else
			SerializeBin(_Obj, _path);
	}
	public static void SerializeBin(object _Obj, string _path)
	{
		// FileMode.Create replaces any existing file at this path.
		Stream str = File.Open(_path, FileMode.Create);
		BinaryFormatter bf = new BinaryFormatter();
		bf.Serialize(str, _Obj);
		str.Close();
	}
	public static void SerializeXml(object _Obj, string _path)
	{
		Stream stream = File.Open(_path, FileMode.Create);
		// The serializer is built from the object's runtime type, so that type must be
		// serialisable by XmlSerializer.
		XmlSerializer st = new XmlSerializer(_Obj.GetType());
		st.Serialize(stream, _Obj);
		stream.Close();		
    }
	
	// Extern data path
	public static string GetExternDataPath() {
		string S;
		// When dataPath lies inside an .app bundle, the Data folder is looked for two levels up
		// rather than one.
		if (Application.dataPath.Contains(".app")) {
	    	S = Application.dataPath + "/../../Data";
		}else {
		    S = Application.dataPath + "/../Data";		
		}
		return(ConvertFilePathToResourcePath(S));
	}
	
	internal static string ConvertFilePathToResourcePath(string _path) {
		// Backslashes become forward slashes, so paths from Directory.GetFiles match the Unity
		// style.
		return(_path.Replace("\\", "/"));
	}	
	
	// Standard extern data directory
	public static string[] ListDirectoryFiles(string DirName) {
		string[] List = Directory.GetFiles(DirName);
	
		for (int i = 0; i < List.Length; i++) {
			List[i] = ConvertFilePathToResourcePath(List[i]);
		}
	
		return(List);
	}
	
	// Write into a file
	public static void SaveTxtInFile(string _Txt, string _FileName, bool InExternDataPath = true)
	{
		string RealName;
		if (InExternDataPath)
			RealName = GetExternDataPath() + "/" + _FileName;
		else
			RealName = _FileName;
		using (StreamWriter outfile = new StreamWriter(RealName))
		{
    		outfile.Write(_Txt);
		}
	}

	// Write lines into a file
	public static void AppendLinesToFile(List<string> _Lines, string _FileName, bool InExternDataPath = true)
	{
		string RealName;
		if (InExternDataPath)
			RealName = GetExternDataPath() + "/" + _FileName;
		else
			RealName = _FileName;
		// AppendText creates the file when it is missing; each line gets its own line terminator.
		using (StreamWriter outfile = File.AppendText(RealName))
		{
			foreach( string L in _Lines )
			{
	    		outfile.WriteLine(L);
			}
			outfile.Flush();
		}
	}

	// Get all the content from a file
	public static string LoadFileInTxt(string _FileName, bool InExternDataPath = true)
	{
		string RealName;
		if (InExternDataPath)
			RealName = GetExternDataPath() + "/" + _FileName;
		else
			RealName = _FileName;
		using (StreamReader sr = new StreamReader(RealName)) 
		{
			return sr.ReadToEnd();
		}
	}
}
