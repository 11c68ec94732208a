/*
 * Parses key=value translation text into a dictionary, skipping blank lines and lines that start
 * with # or //.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class TranslationParser
{
	internal static Dictionary<string, string> parse(string text) {
		Dictionary<string, string> output = new Dictionary<string, string>();
		StringReader reader = new StringReader(text);
		while (true) {
				string line = reader.ReadLine();
				if (line == null) {
						break;
				}
				if (line.StartsWith("#") || line.StartsWith("//")) {
						continue;
				}
				if (line.Trim().Length == 0)
						continue;
				string[] split = SplitLine(line);
		    if (split.Length != 2) {
		        Debug.Log("Failed to parse <"+line+">");
		        continue;
		    }
		    // A literal backslash-n in the value becomes a newline. A duplicate key makes Add
		    // throw.
		    output.Add(split[0], split[1].Replace("\\n", "\n"));
  }
  return output;
	}

	internal static string[] SplitLine(string str) {
  // Splits at the first '=' without trimming, so "a = b=c" gives key "a " and value " b=c".
  int index = str.IndexOf('=');
  if (index == -1) {
      return new string[0];
  }
  var output = new string[2];
  output[0] = str.Substring(0, index);
  output[1] = str.Substring(index + 1);
  return output;
}
}
