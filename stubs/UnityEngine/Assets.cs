// Part of the stand-in for the Unity engine (stubs/UnityEngine): the asset and scene-part classes that hold
// values but make no picture or sound: ScriptableObject, TextAsset, Texture, Texture2D (size and pixels;
// LoadImage reads the size from a PNG or JPEG header, it does not decode), RenderTexture, Material (holds its
// properties), Shader, Mesh, MeshFilter, Renderer, Camera, AudioClip, AudioSource, ParticleEmitter,
// ParticleSystem, ParticleAnimator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_Bytes;
		private string m_Text;

		internal TextAsset(string _Name, byte[] _Bytes)
		{
			name = _Name;
			m_Bytes = _Bytes;
		}

		// the bytes as UTF-8 (a byte order mark is dropped)
		public string text
		{
			get
			{
				if (m_Text == null)
				{
					using (StreamReader l_Reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
						m_Text = l_Reader.ReadToEnd();
				}
				return m_Text;
			}
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;
		private FilterMode m_FilterMode = FilterMode.Bilinear;
		private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;

		internal Texture()
		{
		}

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }

		public FilterMode filterMode
		{
			get { return m_FilterMode; }
			set { m_FilterMode = value; }
		}

		public TextureWrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}
	}

	public class Texture2D : Texture
	{
		// made on first use, width x height from the bottom-left row
		private Color[] m_Pixels;

		public Texture2D(int _Width, int _Height)
		{
			m_Width = _Width;
			m_Height = _Height;
		}

		public Texture2D(int _Width, int _Height, TextureFormat _Format, bool _MipMap)
			: this(_Width, _Height)
		{
		}

		private Color[] Pixels
		{
			get
			{
				if (m_Pixels == null)
					m_Pixels = new Color[m_Width * m_Height];
				return m_Pixels;
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])Pixels.Clone();
		}

		// outside the texture the pixel is not set
		public void SetPixel(int _X, int _Y, Color _Color)
		{
			if (_X < 0 || _Y < 0 || _X >= m_Width || _Y >= m_Height)
				return;
			Pixels[_Y * m_Width + _X] = _Color;
		}

		public void SetPixels(Color[] _Colors)
		{
			if (_Colors == null || _Colors.Length < m_Width * m_Height)
				throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(_Colors, Pixels, m_Width * m_Height);
		}

		// no graphics card: the pixels are already where they are used
		public void Apply()
		{
		}

		// takes the size of the PNG or JPEG image in the bytes (the picture is not decoded); false for bytes
		// that are neither
		public bool LoadImage(byte[] _Data)
		{
			int l_Width;
			int l_Height;
			if (!ReadImageSize(_Data, out l_Width, out l_Height))
				return false;
			m_Width = l_Width;
			m_Height = l_Height;
			m_Pixels = null;
			return true;
		}

		internal override void AfterCopy()
		{
			if (m_Pixels != null)
				m_Pixels = (Color[])m_Pixels.Clone();
		}

		// width and height from a PNG IHDR chunk or a JPEG start-of-frame segment
		internal static bool ReadImageSize(byte[] _Data, out int _Width, out int _Height)
		{
			_Width = 0;
			_Height = 0;
			if (_Data == null)
				return false;
			if (_Data.Length >= 24 && _Data[0] == 0x89 && _Data[1] == 0x50 && _Data[2] == 0x4E && _Data[3] == 0x47
				&& _Data[12] == (byte)'I' && _Data[13] == (byte)'H' && _Data[14] == (byte)'D' && _Data[15] == (byte)'R')
			{
				_Width = (_Data[16] << 24) | (_Data[17] << 16) | (_Data[18] << 8) | _Data[19];
				_Height = (_Data[20] << 24) | (_Data[21] << 16) | (_Data[22] << 8) | _Data[23];
				return _Width > 0 && _Height > 0;
			}
			if (_Data.Length >= 4 && _Data[0] == 0xFF && _Data[1] == 0xD8)
			{
				int i = 2;
				while (i + 3 < _Data.Length)
				{
					if (_Data[i] != 0xFF)
						return false;
					byte l_Marker = _Data[i + 1];
					if (l_Marker == 0xFF)
					{
						i++;
						continue;
					}
					if (l_Marker == 0x01 || (l_Marker >= 0xD0 && l_Marker <= 0xD7))
					{
						i += 2;
						continue;
					}
					int l_Length = (_Data[i + 2] << 8) | _Data[i + 3];
					bool l_Frame = l_Marker >= 0xC0 && l_Marker <= 0xCF && l_Marker != 0xC4 && l_Marker != 0xC8 && l_Marker != 0xCC;
					if (l_Frame)
					{
						if (i + 8 >= _Data.Length)
							return false;
						_Height = (_Data[i + 5] << 8) | _Data[i + 6];
						_Width = (_Data[i + 7] << 8) | _Data[i + 8];
						return _Width > 0 && _Height > 0;
					}
					if (l_Marker == 0xD9 || l_Marker == 0xDA || l_Length < 2)
						return false;
					i += 2 + l_Length;
				}
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int _Width, int _Height, int _Depth, RenderTextureFormat _Format, RenderTextureReadWrite _ReadWrite)
		{
			m_Width = _Width;
			m_Height = _Height;
		}

		public bool Create()
		{
			return true;
		}
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		private Shader()
		{
		}

		// no shader library here: every name gives a shader of that name (the same one each time)
		public static Shader Find(string _Name)
		{
			if (_Name == null)
				return null;
			Shader l_Shader;
			if (!s_Shaders.TryGetValue(_Name, out l_Shader) || l_Shader.m_Destroyed)
			{
				l_Shader = new Shader();
				l_Shader.name = _Name;
				s_Shaders[_Name] = l_Shader;
			}
			return l_Shader;
		}
	}

	public class Material : Object
	{
		private Shader m_Shader;
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		// stands in for a material asset whose file is missing: its texture slots give blank textures
		internal bool m_Placeholder;

		public Material(Material _Source)
		{
			m_Shader = _Source.m_Shader;
			m_Placeholder = _Source.m_Placeholder;
			name = _Source.name;
			m_Colors = new Dictionary<string, Color>(_Source.m_Colors);
			m_Floats = new Dictionary<string, float>(_Source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(_Source.m_Textures);
		}

		public Material(Shader _Shader)
		{
			m_Shader = _Shader;
		}

		internal static Material Placeholder(string _Name)
		{
			Material l_Mat = new Material((Shader)null);
			l_Mat.name = _Name;
			l_Mat.m_Placeholder = true;
			return l_Mat;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		// a colour never set is white
		public Color GetColor(string _Property)
		{
			Color l_Color;
			return m_Colors.TryGetValue(_Property, out l_Color) ? l_Color : Color.white;
		}

		public void SetColor(string _Property, Color _Color)
		{
			m_Colors[_Property] = _Color;
		}

		public void SetFloat(string _Property, float _Value)
		{
			m_Floats[_Property] = _Value;
		}

		public Texture GetTexture(string _Property)
		{
			Texture l_Tex;
			if (m_Textures.TryGetValue(_Property, out l_Tex))
				return l_Tex;
			if (!m_Placeholder)
				return null;
			l_Tex = new Texture2D(64, 64);
			l_Tex.name = _Property;
			m_Textures[_Property] = l_Tex;
			return l_Tex;
		}

		public void SetTexture(string _Property, Texture _Texture)
		{
			m_Textures[_Property] = _Texture;
		}

		internal override void AfterCopy()
		{
			m_Colors = new Dictionary<string, Color>(m_Colors);
			m_Floats = new Dictionary<string, float>(m_Floats);
			m_Textures = new Dictionary<string, Texture>(m_Textures);
		}
	}

	public class Mesh : Object
	{
		private Vector3[] m_Vertices = new Vector3[0];
		private Vector2[] m_Uv = new Vector2[0];
		private Color[] m_Colors = new Color[0];
		private int[] m_Triangles = new int[0];

		public Mesh()
		{
		}

		// like the engine, the arrays are handed out and taken in as copies
		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		private Mesh m_Mesh;

		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
					m_Mesh = new Mesh();
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}

		internal override void AfterCopy()
		{
			if (!ReferenceEquals(m_Mesh, null))
				m_Mesh = (Mesh)m_Mesh.ShallowCopy();
		}
	}

	public class Renderer : Component
	{
		private Material m_Material;

		public Material material
		{
			get
			{
				if (m_Material == null)
					m_Material = new Material((Shader)null);
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class Camera : Behaviour
	{
		// the first enabled camera on an active object
		public static Camera main
		{
			get
			{
				foreach (Component l_Comp in EngineHost.LiveComponents())
				{
					Camera l_Camera = l_Comp as Camera;
					if (l_Camera != null && l_Camera.enabled && l_Camera.gameObject.activeInHierarchy)
						return l_Camera;
				}
				return null;
			}
		}

		// no picture is made
		public void Render()
		{
		}
	}

	public class AudioClip : Object
	{
		private float m_Length;

		internal AudioClip(string _Name, float _Length)
		{
			name = _Name;
			m_Length = _Length;
		}

		// seconds; a clip without sound data lasts 0
		public float length
		{
			get { return m_Length; }
		}
	}

	// holds what it is told to play; no sound is made
	public class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private bool m_Loop;
		private float m_Volume = 1f;
		internal bool m_Playing;

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp(value, 0f, 1f); }
		}

		public void Play()
		{
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}

	public class ParticleEmitter : Component
	{
		private bool m_Emit = true;

		public bool emit
		{
			get { return m_Emit; }
			set { m_Emit = value; }
		}
	}

	public class ParticleSystem : Component
	{
		internal bool m_Playing;

		public void Play()
		{
			m_Playing = true;
		}
	}

	public class ParticleAnimator : Component
	{
		private Color[] m_ColorAnimation = new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white };

		// the five colours a particle goes through, handed out and taken in as copies
		public Color[] colorAnimation
		{
			get { return (Color[])m_ColorAnimation.Clone(); }
			set { m_ColorAnimation = value == null ? new Color[0] : (Color[])value.Clone(); }
		}
	}
}
