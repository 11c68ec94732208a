/*
 * Static text helpers for parsing parenthesised, semicolon-separated expressions. RemoveAllWhite
 * strips spacing first. FindBracketBloc splits a string around its first balanced parenthesis
 * group. FindParam splits at top-level semicolons, so nested groups stay whole.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

//------------------------------------------------------------ StringUtil

public class StringUtil
{
    //------------------------- 
    public StringUtil()
    {
    }

    //------------------------ 
    public static string RemoveAllWhite(string _str)
    {
        // A null input passes straight through as null rather than failing.
        if (_str == null) return null;

        StringBuilder sb = new StringBuilder(_str.Length);

        foreach (char c in _str)
        {
            // Only space, tab and newline are removed; a carriage return or other whitespace is
            // kept.
            if (c != ' ' && c != '\t' && c != '\n')
                sb.Append(c);
        }

        return sb.ToString();
    }

    //------------------------ 
    public static bool FindBracketBloc(ref string _before, ref string _inside, ref string _after, string _str)
    {
        int idx = _str.IndexOf('(');
        if (idx == -1) return false;

        // _before is written even if the call later returns false for unbalanced brackets.
        _before = _str.Substring(0, idx);
        idx++;

        StringBuilder sb = new StringBuilder();
        // Depth starts at 1 for the opening bracket just found; the loop stops at the ')' that
        // brings it back to 0, so "f(a(b))c" yields before "f", inside "a(b)" and after "c".
        int cnt = 1;
        for (; idx < _str.Length; ++idx)
        {
            if (_str[idx] == '(') cnt++;
            if (_str[idx] == ')')
            {
                cnt--;
                if (cnt == 0) break;
            }

            sb.Append(_str[idx]);
        }

        // Input ended before the matching ')', so _inside and _after are left untouched.
        if (cnt != 0) return false;

        idx++;

        _inside = sb.ToString();
        _after = _str.Substring(idx);
        return true;
    }

    //------------------------ 
    public static List<string> FindParam(string _str)
    {
        List<string> lstr = new List<string>();
        string s;

        int cntOpen = 0;
        int oldat = 0;
        for (int i = 0; i < _str.Length; ++i)
        {
            if (_str[i] == '(') cntOpen++;
            if (_str[i] == ')') cntOpen--;
            // Only semicolons at bracket depth zero split, so "a;f(b;c);d" gives "a", "f(b;c)" and
            // "d".
            if (_str[i] == ';' && cntOpen == 0)
            {
                s = _str.Substring(oldat, i - oldat);
                lstr.Add(s);
                oldat = i + 1;
            }
        }

        // The text after the last split is always added, so an empty string gives one empty entry
        // and a trailing ';' gives an empty last entry.
        s = _str.Substring(oldat, _str.Length - oldat);
        lstr.Add(s);

        return lstr;
    }

}
