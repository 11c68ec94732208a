/*
 * Draws a texture with a second mask texture through a loaded material, passing the mask and a
 * spot given by a centre and two radii as shader parameters. Without a mask texture it falls back
 * to the plain ActionShowTexture drawing. With a mask it ignores rotation, centred zoom,
 * m_ImgSrcRect and m_DoAdaptToScreen.
 */
using UnityEngine;

public class ActionShowTextureFuzzy : ActionShowTexture
{
    public Texture2D m_TexFuzzy = null;
    private Material m_MaterialFuzzy;
    /// <summary>
    /// Default spot values, used until SetClearSpot is called; they are handed to the material
    /// unchanged.
    /// </summary>
    private float m_CenterX = 0.3f;
    private float m_CenterY = 0.7f;
    private float m_RadiusX = 0.25f;
    private float m_RadiusY = 0.35f;
    // ------------------------------------------------------------------------
    // Constructor
    public ActionShowTextureFuzzy(Rect _Where, Texture2D _Tex, Texture2D _TexFuzzy, float _HowLong, Color _TextColor)
        : base (_Where , _Tex , _HowLong , _TextColor)
    {
        SetTextureFuzzy(_TexFuzzy);
        
    }
    public	void	SetTextureFuzzy(Texture2D _TexFuzzy)
    {
        // Loads the material asset by path; the textures themselves are bound in OnGUI each frame.
        m_MaterialFuzzy = (Material)Resources.Load("Anims/TutoGoal/MatFuzzyBlend");
        m_TexFuzzy = _TexFuzzy;
    }
    public void SetClearSpot(float _CenterX, float _CenterY, float _RadiusX, float _RadiusY)
    {
        m_CenterX = _CenterX;
        m_CenterY = _CenterY;
        m_RadiusX = _RadiusX;
        m_RadiusY = _RadiusY;
    }
    // ------------------------------------------------------------------------
    // Supported Overload
    public	override	bool	OnGUI()
    {
        // Ends on its own clock after m_MvtDuration, whether or not DoAction has run.
        if (Time.time - m_StartTime >= m_MvtDuration)
            return false;

        if (m_TexFuzzy == null)
        {
            return base.OnGUI();
        }

        m_MaterialFuzzy.SetTexture( "_MainTex", m_Tex);
        m_MaterialFuzzy.SetTexture( "_MaskTex", m_TexFuzzy);
        m_MaterialFuzzy.SetFloat("_CenterX", m_CenterX);
        m_MaterialFuzzy.SetFloat("_CenterY", m_CenterY);
        m_MaterialFuzzy.SetFloat("_RadiusX", m_RadiusX);
        m_MaterialFuzzy.SetFloat("_RadiusY", m_RadiusY);

        Rect oRect = new Rect();

        oRect.x = m_Pos.x;
        oRect.y = m_Pos.y;
        oRect.width = m_Tex.width * m_Zoom.x;
        oRect.height = m_Tex.height * m_Zoom.y;

        Color currentColor = GUI.color;

        Color newColor = GUI.color;
        if (m_TextColor != Color.clear)
        {
            newColor = m_TextColor;
        }
        newColor.a = m_Alpha;

        GUI.color = newColor;
       
        // Always maps the rect through GUIUtil.AdaptToScreenR, whatever m_DoAdaptToScreen holds.
        Graphics.DrawTexture(GUIUtil.AdaptToScreenR(oRect), m_Tex , m_MaterialFuzzy);

        GUI.color = currentColor;

        return true;
    }

}
