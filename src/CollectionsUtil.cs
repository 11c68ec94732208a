using UnityEngine;
using System.Collections.Generic;

// A collection of utility functions with respect to collections
public class CollectionsUtil
{
	/// <summary>
	/// Preallocates the summed capacity; a null list in the arguments throws.
	/// </summary>
	public static List<T> AddLists<T>(params List<T>[] lists) {
		int totalLength = 0;
		foreach(var item in lists) {
			totalLength += item.Count;
		}

		var result = new List<T>(totalLength);
		foreach(var item in lists) {
			result.AddRange(item);
		}

		return result;
	}
}
