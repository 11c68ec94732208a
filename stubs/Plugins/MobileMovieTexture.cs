// Stands in for the MobileMovieTexture plugin (a component that plays a movie file into a texture):
// there is no video here, so a movie is over as soon as it starts: it starts by itself when the
// component starts (the intro scene never calls Play), and onFinished is raised on the frame after Play.
using UnityEngine;

public class MobileMovieTexture : MonoBehaviour
{
	public delegate void OnFinished(MobileMovieTexture _Sender);

	public event OnFinished onFinished;

	// the movie file, as set in the inspector
	public string m_Path = string.Empty;

	private bool m_IsPlaying = false;
	private bool m_Pause = false;
	private int m_PlayFrame = 0;

	public string Path
	{
		get { return m_Path; }
		set { m_Path = value; }
	}

	// false while paused
	public bool isPlaying
	{
		get { return m_IsPlaying && !m_Pause; }
	}

	public bool pause
	{
		get { return m_Pause; }
		set { m_Pause = value; }
	}

	void Start()
	{
		Play();
	}

	public void Play()
	{
		m_IsPlaying = true;
		m_Pause = false;
		m_PlayFrame = Time.frameCount;
	}

	void Update()
	{
		if (m_IsPlaying && !m_Pause && Time.frameCount > m_PlayFrame)
		{
			m_IsPlaying = false;
			if (onFinished != null)
				onFinished(this);
		}
	}
}
