/*
 * Draws a stack of textures centred on a card through OnGUI, each turning in small random steps.
 * FixedUpdate runs a fade-in, idle and zoom-out fade cycle and periodically spawns FxBoxTrail
 * effects aimed at the card. Start clones the material, loads the trail prefab and enters Appear,
 * and no update or drawing happens until m_Card is set. The state methods write m_Pos,
 * m_ZoomedSize and m_DisappearAlpha, which OnGUI reads each frame to place, scale and tint the
 * textures.
 */
using System.Collections.Generic;
using UnityEngine;

public class FxBox : MonoBehaviour
{
	public List<Texture2D> m_LTex;

	// delay between each frame
	public List<float> m_LTexAnimFrameDelay = new List<float>();
	/// <summary>
	/// One timestamp per delay entry, indexed together with the texture list, so a delay list
	/// filled in the editor needs at least one entry per texture.
	/// </summary>
	private List<float> m_LLastTexAnimDate = new List<float>();
	public float m_AnimFrameDelayDefault = 0.05f; // 20 fps
	public float m_RotationRangeMin = -10f;
	public float m_RotationRangeMax = 10f;

	public float m_DisappearAnimDuration = 2f;
	public float m_DisappearSizeMin = 2.1f;
	public float m_DisappearSizeMax = 2.7f;
	public float m_DisappearDelay = 0.5f;
	public float m_AppearAnimDuration = 2f;

	public Material m_TexMatRef;
	private Material m_TexMat;

	public Vector2 m_Pos;
	public MthCardBase m_Card;
	private float m_ZoomedSize;
	private Texture2D m_Tex2D;
	private List<float> m_LAngleRot;

	private float m_DisappearAlpha = 0.5f;
	private float m_DisappearAnimStartDate;

	private GameObject m_FxBoxTrailPrefab;
	public float m_TrailDelayMin = 2f;
	public float m_TrailDelayMax = 2f;
	public float m_AlphaMax = 0.5f;

	private State m_State;
	private float m_TrailCreatedDate;
	private float m_TrailDelay;

	public void Awake()
	{
		m_LAngleRot = new List<float>();
		for (int i = 0; i < m_LTex.Count; i++)
		{
			m_LAngleRot.Add(0);
		}

		//If anim delay not set (default mode) populate anim delay list
		if (m_LTexAnimFrameDelay.Count == 0)
		{
			for (int i = 0; i < m_LTex.Count; i++)
			{
				m_LTexAnimFrameDelay.Add(m_AnimFrameDelayDefault);
			}
		}

		//shifting anim dates so the animation look less synchronized
		for (int i = 0; i < m_LTexAnimFrameDelay.Count; i++)
		{
			// Entry i starts i/count of its own delay later; for example, four textures at 0.05 s
			// start at offsets 0, 0.0125, 0.025 and 0.0375 s.
			m_LLastTexAnimDate.Add(Time.fixedTime + i * m_LTexAnimFrameDelay[i] / m_LTexAnimFrameDelay.Count);
		}
	}

	public void Start()
	{
		m_TexMat = new Material(m_TexMatRef);
		m_TexMat.SetColor("_TintColor", Color.white);
		m_FxBoxTrailPrefab = Resources.Load("Anims/FxBoxTrail/FxBoxTrailPrefab") as GameObject;

		m_TrailDelay = Random.Range(m_TrailDelayMin, m_TrailDelayMax);

		StartAppear();
	}


	/// <summary>
	/// Resets the timer before the empty check, so when no card is found the next attempt waits a
	/// full new delay. The trail runs from a random card returned for m_Card's side to m_Card and
	/// is parented under this object.
	/// </summary>
	private void CreateFxBoxTrail()
	{
		m_TrailCreatedDate = Time.fixedTime;
		m_TrailDelay = Random.Range(m_TrailDelayMin, m_TrailDelayMax);

		//get all the card on the other side
		bool side = MthLevelFunc.CardIsOnLeftBoard(m_Card);
		List<MthCardBase> allOtherSideCards = MthLevelFunc.FindAllGroupWithoutX(side);
		if (allOtherSideCards.Count == 0)
		{
			return;
		}


		int index = Random.Range(0, allOtherSideCards.Count);
		MthCardBase origCard = allOtherSideCards[index];

		GameObject obj = Instantiate(m_FxBoxTrailPrefab) as GameObject;
		obj.transform.parent = transform;
		FxBoxTrail fxbt = obj.GetComponent<FxBoxTrail>();
		fxbt.m_OrigCard = origCard;
		fxbt.m_DestCard = m_Card;
		fxbt.ShowTrail(true);
	}

	public void StartDisappear()
	{
		m_State = State.Disappear;
		m_DisappearAnimStartDate = Time.fixedTime;
		// Alpha starts at 1, but OnGUI caps it at m_AlphaMax, so the visible fade begins only once
		// 1 - p falls below that cap. With the defaults 0.5 and 2 s, that happens 1 s after the
		// delay.
		m_DisappearAlpha = 1;
	}

	public void StartAppear()
	{
		m_State = State.Appear;
		m_DisappearAlpha = 0;
	}

	private void ComputeTexRotation()
	{
		for (int j = 0; j < m_LAngleRot.Count; j++)
		{
			if (Time.fixedTime - m_LLastTexAnimDate[j] > m_LTexAnimFrameDelay[j])
			{
				m_LLastTexAnimDate[j] = Time.fixedTime;
				// The int overload excludes its max, so the draw is -1 or 0 and the sign is -1 or
				// +1 with equal odds; angles accumulate as a random walk.
				int s = Random.Range(-1, 1) == -1 ? -1 : 1;
				m_LAngleRot[j] += Random.Range(m_RotationRangeMin, m_RotationRangeMax) * s;
			}
		}
	}

	private void UpdateIdle()
	{
		m_Pos = m_Card.m_WG2.center;
		m_ZoomedSize = m_DisappearSizeMin * m_Card.m_WG2.width;
		ComputeTexRotation();

		if (Time.fixedTime - m_TrailCreatedDate > m_TrailDelay)
		{
			CreateFxBoxTrail();
		}
	}

	private void UpdateAppear()
	{
		if (m_DisappearAlpha < m_AlphaMax)
		{
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so with a 0.02 s step
			// alpha rises by 0.002 per step and reaches the default cap of 0.5 after about 5 s.
			m_DisappearAlpha += Time.deltaTime / 10;
		}
		else
		{
			m_DisappearAlpha = m_AlphaMax;
			m_State = State.Idle;
		}

		UpdateIdle();
	}

	private void UpdateDisappear()
	{
		m_Pos = m_Card.m_WG2.center;
		ComputeTexRotation();

		float deltaTime = Time.fixedTime - m_DisappearAnimStartDate;
		if (deltaTime <= m_DisappearAnimDuration + m_DisappearDelay)
		{
			if (deltaTime < m_DisappearDelay)
			{
				UpdateIdle();
			}
			else
			{
				// With the defaults, 1.5 s after StartDisappear p is 0.5 and the size is (2.1 +
				// 0.5 * 0.6) = 2.4 card widths.
				float p = (Time.fixedTime - m_DisappearAnimStartDate - m_DisappearDelay) / m_DisappearAnimDuration;
				m_ZoomedSize = (m_DisappearSizeMin + p * (m_DisappearSizeMax - m_DisappearSizeMin)) * m_Card.m_WG2.width;
				m_DisappearAlpha = 1f - p;
			}
		}
		else
		{
			ShowFx(false);
			m_State = State.Hidden;
		}
	}

	public void FixedUpdate()
	{
		if (m_Card == null)
		{
			return;
		}

		switch (m_State)
		{
			case State.Appear:
				UpdateAppear();
				break;
			case State.Idle:
				UpdateIdle();
				break;
			case State.Disappear:
				UpdateDisappear();
				break;
		}
	}

	public void OnGUI()
	{
		if (m_Card == null)
		{
			return;
		}

		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		if (m_TexMat == null)
		{
			return;
		}

		Vector2 cardCenter = GUIUtil.AdaptToScreen(m_Pos);
		float size = m_ZoomedSize * GUIUtil.AdaptScreenWidthFactor();
		Rect r = new Rect();
		r.x = cardCenter.x - size / 2;
		r.y = cardCenter.y - size / 2;
		r.width = r.height = size;

		Vector2 pivotPoint = new Vector2(r.center.x, r.center.y);

		Color col = m_TexMat.GetColor("_TintColor");

		if (m_DisappearAlpha > m_AlphaMax) m_DisappearAlpha = m_AlphaMax;
		col.a = m_DisappearAlpha;

		m_TexMat.SetColor("_TintColor", col);

		for (int i = 0; i < m_LTex.Count; i++)
		{
			float angle = m_LAngleRot[i];

			// The rotation is undone after each draw so that one texture's angle does not add to
			// the next.
			GUIUtility.RotateAroundPivot(angle, pivotPoint);
			Graphics.DrawTexture(r, m_LTex[i], m_TexMat);
			GUIUtility.RotateAroundPivot(-angle, pivotPoint);
		}
	}

	public void ShowFx(bool _bShow)
	{
		gameObject.SetActive(_bShow);
	}

	private enum State
	{
		Appear,
		Idle,
		Disappear,
		Hidden
	}
}
