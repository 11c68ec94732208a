using UnityEngine;

// This marks the class to not be renamed by the minifier
[NotRenamed]
[NotConverted]
public class KeyValue {
	// This marks the field to not be renamed by the minifier
	[NotRenamed]
	public string key;
	
	/// <summary>
	/// Both fields carry the marker so the names sent from the page still match.
	/// </summary>
	[NotRenamed]
	public string val;
}
