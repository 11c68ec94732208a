/*
 * Holds a named card definition and draws it as one "name = definition" label, using a 25-pixel
 * row per index.
 */
using UnityEngine;

public class MthCardCpxPto {
    public string m_CardName;
    public string m_Definition;

    public MthCardCpxPto() {
    }

    public void OnGUI(int index, int ypos) {
        GUI.Label(new Rect(100, ypos + (index * 25), 400, 25), m_CardName + " = " + m_Definition);
    }
}
