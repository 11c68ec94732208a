/*
 * Draws m_Texture over the whole screen each OnGUI, with its alpha driven from the time of the
 * last FadeIn or FadeOut call. A fade in runs from opaque to clear and starts automatically on
 * every level load; a fade out runs the other way. IsFadeCompleted reports when the end value has
 * been reached.
 */
using UnityEngine;

// Fade in texture over a stable background to give the impression of a transition between 2 scenes
public class FadeInOutTexture : MonoBehaviour {

	public Texture2D			m_Texture;

	private float m_StartTime;
	private bool  m_FadeIn;
	private bool m_FadeCompleted;
    private bool m_DoFastFading;
	
	/// <summary>
	/// Static, so every instance writes the same colour.
	/// </summary>
	static Color	m_Color = new Color(1.0f, 1.0f, 1.0f);
	Logger			m_Logger = LogManager.getLogger(typeof(FadeInOutTexture), Level.Info);
	
	// Fade in each time a new level has been loaded
	void OnLevelWasLoaded() {
		FadeIn();
	}

	public void FadeIn()
	{
		m_FadeIn = true;
		ResetStartTime();
	}
	public void FadeOut()
	{
		m_FadeIn = false;
		ResetStartTime();
	}
	public void ResetStartTime()
	{
		m_Logger.Debug("FadeInOutTexture.ResetStartTime: Fade: " + (m_FadeIn ?  "IN" : "OUT"));
		m_StartTime = Time.time;
		m_FadeCompleted = false;
	}
	public void SetFastFading(bool _FastFading)
	{
		m_DoFastFading = _FastFading;
	}

    public void SetTexture(Texture2D _Tex)
    {
        m_Texture = _Tex;
    }
    public void SetDefaultTexture()
    {
        m_Texture = Resources.Load("Images/Fx/black64") as Texture2D;
    }

	// Use this for initialization
	void Start () {	}

	public bool IsFadeCompleted() {
		return m_FadeCompleted;
	}


	void OnGUI () {

		if (m_FadeIn)
		{
			float TimeCoef = (m_DoFastFading ? 3.0f : 1.0f);

			// Lerp clamps its factor to 0..1, so alpha reaches exactly 0. This takes 1 second, or
			// a third of a second with fast fading.
			m_Color.a = Mathf.Lerp(1.0f, 0.0f, (Time.time - m_StartTime)*TimeCoef);
			if (m_Color.a == 0.0f)
			{
				m_FadeCompleted = true;
			}
		}
		else
		{
			float TimeCoef = m_DoFastFading ? 6.0f : 2.0f;

			// Twice as fast as fading in. For example, 0.25 s after FadeOut without fast fading,
			// the factor is 0.5 and alpha is 0.5; after 0.5 s it is 1.
			m_Color.a = Mathf.Lerp(0.0f, 1.0f, (Time.time - m_StartTime)*TimeCoef);
			if (m_Color.a == 1.0f)
			{
				m_FadeCompleted = true;
			}

		}

		GUI.color = m_Color;
		GUI.depth = -10;

		GUI.DrawTexture(new Rect(0, 0, (float)Screen.width, (float)Screen.height), m_Texture);
	}
}
