//------------------------------------------------------
using System.Text;
using UnityEngine;

//------------------------------------------------------
public class GOMusicMgr : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance and kept across scene loads. Created once in Awake and then used by
	/// every static method, so PlayMusic and StopMusic need Awake to have run first.
	/// </summary>
	static GameObject GoMusic;
	static AudioSource m_MusicSource;
	/// <summary>
	/// Last clip passed to PlayMusic. A repeat call with the same clip leaves playback running
	/// instead of restarting it, and StopMusic resets this to null.
	/// </summary>
	static AudioClip m_ClipPrec = null;
	static GameObject GoPlayer;
	static GOMusicMgr instance;
	//
	public static bool m_PlayMusic = true;
	public static bool m_PlaySoundEffect = true;
	/// <summary>
	/// Static floats start at 0f, so both levels stay at 0 until the Add methods raise them.
	/// </summary>
	static float m_pMusicVol;
	static float m_pSoundEffectVol;
	//
	public static GOMusicMgr m_Instance { get { return instance; } }
	public static float m_MusicVol { get { return m_pMusicVol; } }
	public static float m_SoundEffectVol { get { return m_pSoundEffectVol; } }

	//------------------------------------------------------
	void Awake()
	{
		//only even create one
		if (GoMusic == null) {
			GoMusic = new GameObject("Play Music");
			m_MusicSource = GoMusic.AddComponent<AudioSource>();
			DontDestroyOnLoad(GoMusic);
		}
		//
		if (instance != null && instance != this) {
			Destroy(this.gameObject);
			return;
		} else {
			instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
	}

	//------------------------------------------------------
	void OnLevelWasLoaded(int level)
	{
		// Requires a camera tagged MainCamera, because Camera.main is null otherwise and this line
		// throws.
		transform.localPosition = Camera.main.transform.localPosition;
	}

	//------------------------------------------------------
	public static void AddMusicVol(float val)
	{
		m_pMusicVol = MathUtil.AsPercent(m_pMusicVol + val);
		// Values under 0.05 snap to silence: 0.1 plus -0.07 gives 0.03, which becomes 0.
		if (m_pMusicVol < 0.05f) { m_pMusicVol = 0f; }
		if (m_MusicSource != null) {
			// Writes the global level alone onto the playing source, without the per-call factor
			// that PlayMusic multiplies in.
			m_MusicSource.volume = m_MusicVol;
		}
	}

	//------------------------------------------------------
	public static void AddSoundEffectVol(float val)
	{
		m_pSoundEffectVol = MathUtil.AsPercent(m_pSoundEffectVol + val);
		// Only one-shot sources started afterwards use the new level; ones already playing keep
		// theirs.
		if (m_pSoundEffectVol < 0.05f) { m_pSoundEffectVol = 0f; }
	}

	//------------------------------------------------------
	public static AudioSource PlayMusic(AudioClip _clip, float _volume)
	{
		// When music is off nothing starts, but the source is still returned.
		if (!m_PlayMusic) { return m_MusicSource; }
		m_MusicSource.transform.localPosition = Camera.main.transform.localPosition;
		if (m_ClipPrec == _clip) {
			return m_MusicSource;
		}
		m_ClipPrec = _clip;
		GoMusic.transform.position = Camera.main.transform.localPosition;
		m_MusicSource.clip = _clip;
		// The per-call volume is scaled by the global level: 0.8 times 0.5 gives 0.4.
		m_MusicSource.volume = _volume * m_MusicVol;
		m_MusicSource.loop = true;
		m_MusicSource.Play();
		return m_MusicSource;
	}

	//------------------------------------------------------
	public static void StopMusic()
	{
		// clear our ref so we can always replay
		m_ClipPrec = null;
		m_MusicSource.Stop();
	}

	//------------------------------------------------------
	public static AudioSource PlayClip2D(AudioClip _clip, float _volume)
	{
		// Disabled ?
		if (!m_PlaySoundEffect) { return null; }

		// Invalid clip ?
		if (_clip == null) { return null; }

		// Create the object
		GameObject go = new GameObject("One shot audio");
		go.transform.position = Camera.main.transform.localPosition;
		// Kept across scene loads so a sound plays on through a transition, and the timed Destroy
		// below still removes the object after the clip's length.
		DontDestroyOnLoad(go);

		// Play sound
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = _clip;
		source.volume = _volume * m_SoundEffectVol;
		source.Play();

		// Destroy object when done
		Destroy(go, _clip.length);
		return source;
	}

	//------------------------------------------------------
	public static AudioSource PlayClip2D(string _SoundName, float _volume = 1f)
	{
		string l_Path = string.Empty;
		AudioClip l_Source = null;
		// String.Remove throws ArgumentOutOfRangeException for names shorter than five characters;
		// otherwise "AbcdeBoom" becomes "Boom".
		_SoundName = _SoundName.Remove(0, 5);//Weird remove Sound
		// The Dream game looks in SonsDream first and falls back to Sons when the clip is missing
		// there.
		if (PrefMgr.m_Game == PrefMgr.Game.Dream)
		{
			l_Path = "SonsDream";
			l_Path += "/" + _SoundName;
			l_Source = (AudioClip)Resources.Load(l_Path);
			if (l_Source != null)
			{
				return PlayClip2D(l_Source, _volume);
			}
		}
		l_Path = "Sons";
		l_Path += "/" + _SoundName;
		l_Source = (AudioClip)Resources.Load(l_Path);
		// A clip missing from both folders loads as null, and the clip overload then returns null
		// without playing.
		return PlayClip2D(l_Source, _volume);
	}//PlayClip2D

	//------------------------------------------------------
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		// Short keys: PM and PS are the enable flags, VM and VS the global volumes, MS whether the
		// music source exists, followed by its volume and clip.
		sb.Append("GOMusic:").Append(GoMusic != null);
		sb.Append(",PM:").Append(m_PlayMusic);
		sb.Append(",PS:").Append(m_PlaySoundEffect);
		sb.Append(",VM:").Append(m_MusicVol);
		sb.Append(",VS:").Append(m_SoundEffectVol);
		bool has = m_MusicSource != null;
		sb.Append(",MS:").Append(has);
		if (has)
		{
			sb.Append(",").Append(m_MusicSource.volume).Append(",").Append(m_MusicSource.clip);
		}
		return sb.ToString();
	}
}
