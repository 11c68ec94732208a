/*
 * Looks up a background texture by name in two static parallel lists, where the name at each index
 * pairs with the texture at the same index. GetFond returns the first match or null, and Start has
 * an empty body.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureBk
{

    public TextureBk()
    {
        Start();

    }

    static List<Texture2D> m_LFondLevel = new List<Texture2D>();
    static List<string> m_LFondName = new List<string>();

    static public Texture2D GetFond(string _name)
    {
        // Linear scan; the first matching name wins.
        for (int i = 0; i < m_LFondName.Count; i++)
        {
            if (m_LFondName[i] == _name)
            {
                return m_LFondLevel[i];
            }
        }

        return null;

    }

    static public void Start()
    {

    }


}
