// Part of the stand-in for the Unity engine (stubs/UnityEngine): the screen-space GUI elements
// (GUIElement, GUITexture, GUIText). Their rects use the engine's screen coordinates (origin bottom-left):
// the transform's position and scale are fractions of the screen, pixelInset adds pixels. Nothing is
// painted: EngineHost records each active, enabled element with the frame's draws.
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		public Rect GetScreenRect()
		{
			return ScreenRect();
		}

		public bool HitTest(Vector3 _ScreenPosition)
		{
			return GetScreenRect().Contains(_ScreenPosition);
		}

		internal virtual Rect ScreenRect()
		{
			return new Rect(0f, 0f, 0f, 0f);
		}
	}

	public class GUITexture : GUIElement
	{
		// the engine's default tint: grey at half alpha draws the texture as it is
		private Color m_Color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		private Rect m_PixelInset;
		private Texture m_Texture;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public Rect pixelInset
		{
			get { return m_PixelInset; }
			set { m_PixelInset = value; }
		}

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}

		internal override Rect ScreenRect()
		{
			Transform l_T = transform;
			Vector3 l_Pos = l_T.position;
			Vector3 l_Scale = l_T.localScale;
			return new Rect(l_Pos.x * Screen.width + m_PixelInset.x,
				l_Pos.y * Screen.height + m_PixelInset.y,
				m_PixelInset.width + l_Scale.x * Screen.width,
				m_PixelInset.height + l_Scale.y * Screen.height);
		}
	}

	public class GUIText : GUIElement
	{
		private Font m_Font;
		private Material m_Material;
		private string m_Text = string.Empty;

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		// the font's material unless one was given
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					if (m_Font != null)
						return m_Font.material;
					m_Material = new Material((Shader)null);
				}
				return m_Material;
			}
			set { m_Material = value; }
		}

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		// the text's estimated size hanging below its position (upper-left anchor)
		internal override Rect ScreenRect()
		{
			Vector3 l_Pos = transform.position;
			Vector2 l_Size = GUIStyle.EstimateSize(m_Text, m_Font);
			float l_X = l_Pos.x * Screen.width;
			float l_Y = l_Pos.y * Screen.height;
			return new Rect(l_X, l_Y - l_Size.y, l_Size.x, l_Size.y);
		}
	}
}
