/*
 * Draws a short-lived ribbon mesh from one card's centre to another, split into quads along a
 * midline that bends by three sine terms. The bend drifts randomly each frame. A bright band of
 * alpha travels from the origin end to the destination end over m_TrailDuration, and then the
 * object destroys itself. The creator must set m_OrigCard and m_DestCard before Start, which reads
 * both to build the sections and the mesh, and must call ShowTrail(true) for LateUpdate to
 * recompute the points and rewrite vertices and colours.
 */
using UnityEngine;

public class FxBoxTrail : MonoBehaviour
{
	public float m_StartingDist;

	private float m_EndingDist = 0.4f;

	private Material m_TexMat;

	public float m_TimeDelay = 800f;

	public float m_TrailWidth = 0.05f;

	public Color m_StartColor = new Color(1, 1, 1, 0.0f);
	public Color m_EndColor = new Color(1, 1, 1, 1f);
	public float m_TrailDuration = 2f;

	private float m_StartingTime;
	private bool m_DoTrail;
	private TrailSection[] m_ASection;

	public MthCardBase m_OrigCard;
	public MthCardBase m_DestCard;

	public float m_EndingDistFact = 100;

	private float m_TrailStartDate;

	public float m_DeformationEffect = 0.5f;
	public float m_DeformationEffectVariation = 0.005f;
	public float l1, l2, l3;

	public float m_QuadLength = 0.5f;
	public float m_QuadWidth = 0.5f;

	// mesh generaion
	private Vector3[] m_Vertices;
	private Color[] m_Colors;
	private Vector2[] m_UV;
	private int[] m_Triangles;

	private Mesh m_TheMesh;

	public void ShowFx(bool _bShow)
	{
		gameObject.SetActive(_bShow);
	}

	public void ClearTrail()
	{
		m_ASection = null;
	}


	public void ShowTrail(bool _b)
	{
		if (_b)
		{
			m_StartingTime = Time.time;
		}
		else
		{
			ClearTrail();
		}

		m_DoTrail = _b;
	}

	public void Start()
	{
		m_TrailStartDate = Time.time;

		Vector3 pStart = MthDrawX.ParticuleV2ToV3(m_OrigCard.m_WG2.center);
		Vector3 pEnd = MthDrawX.ParticuleV2ToV3(m_DestCard.m_WG2.center);

		// Stops the ribbon short of the destination centre by a fraction of the card size.
		m_EndingDist = PrefMgr.m_CardSize / 80;

		CreateLSection(pStart, pEnd, m_QuadLength, m_QuadWidth);
		CreateMeshFromLSection();

		// The bend amplitudes are set only after the first mesh is built, so that mesh is
		// straight; its colours are fully transparent anyway.
		l1 = m_DeformationEffect * Random.Range(-m_QuadWidth, m_QuadWidth);
		l2 = m_DeformationEffect * Random.Range(-m_QuadWidth / 2, m_QuadWidth / 2);
		l3 = m_DeformationEffect * Random.Range(-m_QuadWidth / 4, m_QuadWidth / 4);
	}

	void LateUpdate()
	{
		if (!m_DoTrail)
		{
			return;
		}

		if (Time.time < m_StartingTime + 0.01f)
		{
			return;
		}

		if (Time.time - m_TrailStartDate > m_TrailDuration)
		{
			Destroy(gameObject);
			return;
		}

		// t is the trail's age, measured from Start, as a fraction 0..1 of m_TrailDuration.
		float t = (Time.time - m_TrailStartDate) / m_TrailDuration;

		Vector3 pStart = MthDrawX.ParticuleV2ToV3(m_OrigCard.m_WG2.center);
		Vector3 pEnd = MthDrawX.ParticuleV2ToV3(m_DestCard.m_WG2.center);

		// These per-frame random steps accumulate, so the bend wanders instead of jittering around
		// a fixed shape.
		l1 += m_DeformationEffectVariation * Random.Range(-m_QuadWidth, m_QuadWidth);
		l2 += m_DeformationEffectVariation * Random.Range(-m_QuadWidth / 2, m_QuadWidth / 2);
		l3 += m_DeformationEffectVariation * Random.Range(-m_QuadWidth / 4, m_QuadWidth / 4);

		UpdateLSection(pStart, pEnd, m_QuadLength, m_QuadWidth, t);
		UpdateMeshFromLSection(t);
	}

	private void CreateMeshFromLSection()
	{
		MeshFilter meshFilter = (MeshFilter) GetComponent("MeshFilter");
		m_TheMesh = meshFilter.mesh;
		m_TheMesh.Clear();

		if (m_ASection == null || m_ASection.Length < 2)
		{
			return;
		}

		m_Vertices = new Vector3[m_ASection.Length * 2];
		m_Colors = new Color[m_ASection.Length * 2];
		m_UV = new Vector2[m_ASection.Length * 2];
		// Two triangles per quad between consecutive sections; for example, 6 sections give 12
		// vertices, 5 quads and 30 indices.
		m_Triangles = new int[(m_ASection.Length - 1) * 2 * 3];

		TrailSection s = m_ASection[0];
		// Sections are computed in world space and the mesh belongs to this transform, so points
		// are converted to local space.
		Matrix4x4 m = transform.worldToLocalMatrix;
		for (int i = 0; i < m_ASection.Length; i++)
		{
			s = m_ASection[i];
			float t = s.m_Coord;

			m_UV[i * 2] = new Vector2(t, 0);
			m_UV[i * 2 + 1] = new Vector2(t, 1);

			m_Vertices[i * 2] = m.MultiplyPoint(s.p0);
			m_Vertices[i * 2 + 1] = m.MultiplyPoint(s.p1);

			Color c = Color.Lerp(m_StartColor, m_EndColor, t);
			c.a = 0;
			m_Colors[i * 2] = c;
			m_Colors[i * 2 + 1] = c;
		}

		for (int i = 0; i < m_Triangles.Length / 6; i++)
		{
			// Quad i joins vertex pairs (2i, 2i+1) and (2i+2, 2i+3) as triangles (2i, 2i+1, 2i+2)
			// and (2i+2, 2i+1, 2i+3).
			m_Triangles[i * 6] = i * 2;
			m_Triangles[i * 6 + 1] = i * 2 + 1;
			m_Triangles[i * 6 + 2] = i * 2 + 2;

			m_Triangles[i * 6 + 3] = i * 2 + 2;
			m_Triangles[i * 6 + 4] = i * 2 + 1;
			m_Triangles[i * 6 + 5] = i * 2 + 3;
		}


		m_TheMesh.vertices = m_Vertices;
		m_TheMesh.colors = m_Colors;
		m_TheMesh.uv = m_UV;
		m_TheMesh.triangles = m_Triangles;
	}

	private void UpdateMeshFromLSection(float _t)
	{
		if (m_ASection == null || m_ASection.Length < 2)
		{
			return;
		}

		Matrix4x4 m = transform.worldToLocalMatrix;
		for (int i = 0; i < m_ASection.Length; i++)
		{
			TrailSection s = m_ASection[i];
			float t = s.m_Coord;

			m_Vertices[i * 2] = m.MultiplyPoint(s.p0);
			m_Vertices[i * 2 + 1] = m.MultiplyPoint(s.p1);

			Color c = Color.Lerp(m_StartColor, m_EndColor, t);
			// tt is 0.5 where a section's coordinate equals t, so a peaks at 1 there and reaches 0
			// half the length away. For t = 0.3, a is 1 at coordinate 0.3, 0.75 at 0.55 and 0 from
			// 0.8 on. It is then scaled by the start-to-end colour alpha.
			float tt = Mathf.Clamp(_t - t + 0.5f, 0, 1);
			float a = 1.0f - 4 * (tt - .5f) * (tt - .5f);
			c.a = a * c.a;
			m_Colors[i * 2] = c;
			m_Colors[i * 2 + 1] = c;
		}

		m_TheMesh.vertices = m_Vertices;
		m_TheMesh.colors = m_Colors;
	}

	private void ComputeSection(Vector3 PStart, Vector3 PEnd, float _QuadWidth)
	{
		if (m_ASection == null || m_ASection.Length == 0)
		{
			return;
		}

		Vector3 pDiff = PEnd - PStart;

		float v = pDiff.magnitude;
		Vector3 n = new Vector3();
		// Unit normal in the xy plane, perpendicular to the line, used for both the ribbon width
		// and the bend.
		n.x = pDiff.y;
		n.y = -pDiff.x;
		n.Normalize();

		//add deformation effect

		Vector3 pBezierStart = PStart + m_StartingDist / v * pDiff;
		// The span begins m_StartingDist after PStart and ends m_EndingDist before PEnd.
		Vector3 pNewDiff = pDiff * (v - m_StartingDist - m_EndingDist) / v;

		for (int i = 0; i < m_ASection.Length; i++)
		{
			TrailSection s = m_ASection[i];
			s.m_Coord = (float) i / (float) (m_ASection.Length - 1);
			s.p0 = pBezierStart + s.m_Coord * pNewDiff;

			float m = s.m_Coord * Mathf.PI;
			// sin(m), sin(2m) and sin(4m) are zero at coordinates 0 and 1, so both ends stay on
			// the straight line and only the middle bends.
			float d = l1 * Mathf.Sin(m) + l2 * Mathf.Sin(2 * m) + l3 * Mathf.Sin(4 * m);
			s.p1 = s.p0 + (d + _QuadWidth / 2) * n;
			// p1 is taken from the centre point before p0 is overwritten with its own offset.
			s.p0 = s.p0 + (d - _QuadWidth / 2) * n;
		}
	}

	private void CreateLSection(Vector3 PStart, Vector3 PEnd, float _QuadLength, float _QuadWidth)
	{
		m_ASection = null;

		Vector3 pDiff = PEnd - PStart;
		float v = pDiff.magnitude;

		// A length of 2.3 with quads of 0.5 rounds to 5 quads and 6 sections. A length under half
		// a quad leaves m_ASection null and the mesh empty.
		int nbrSection = Mathf.RoundToInt(v / _QuadLength);
		if (nbrSection < 1)
		{
			return;
		}

		m_ASection = new TrailSection[nbrSection + 1];
		for (int i = 0; i < m_ASection.Length; i++)
		{
			m_ASection[i] = new TrailSection();
		}

		ComputeSection(PStart, PEnd, _QuadWidth);
	}

	private void UpdateLSection(Vector3 PStart, Vector3 PEnd, float _QuadLength, float _QuadWidth, float _t)
	{
		// With only two sections the points are never moved, so a one-quad trail keeps its
		// starting shape while its colours still update.
		if (m_ASection == null || m_ASection.Length < 3)
		{
			return;
		}

		ComputeSection(PStart, PEnd, _QuadWidth);
	}

	private class TrailSection
	{
		public float m_Coord;
		public Vector3 p0;
		public Vector3 p1;
	}
}
