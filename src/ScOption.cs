/*
 * Runs an options screen built from GUIText objects already placed in the scene. Start looks each
 * one up by name, hides the work-version-only rows when PrefMgr.m_ProdVersion is set, lays out a
 * grid of 18 language flags and fills in the texts. Each frame, Update fades every registered text
 * back toward white and polls clicks on the flags, the toggles and the volume buttons, writing
 * each change into PrefMgr or GOMusicMgr. OnGUI draws the flags with only the current language
 * fully opaque. Preferences are saved when the object is destroyed.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class ScOption : ScBase
{
	GameObject m_LanguageVal;
	GameObject m_MusicPlus;
	GameObject m_MusicMinus;
	GameObject m_SoundPlus;
	GameObject m_SoundMinus;
	GameObject m_LanguageTxt;
	GameObject m_LevelDesignTxt;
	GameObject m_LevelDesignVal;
	GameObject m_LevelDesignVal2;
	GameObject m_OptionTutoTxt;
	GameObject m_OptionTutoVal;
	GameObject m_MusicTxt;
	GameObject m_SoundTxt;
	GameObject m_MusicVal;
	GameObject m_SoundVal;
	GameObject m_EditorModeTxt;
	GameObject m_EditorModeVal;


	/// <summary>
	/// Collects every GUIText that FindAndResize finds, so ResetFont and the colour fade in Update
	/// can reach all of them.
	/// </summary>
	List<GUIText> m_LGO = new List<GUIText>();

	/// <summary>
	/// Colour put on a clicked text, which the fade in Update then pulls back toward white.
	/// </summary>
	Color m_ColorAction = Color.red;
	List<Texture2D> m_LFlag = new List<Texture2D>();
	/// <summary>
	/// Hit rectangles, one full grid cell per language, in language index order.
	/// </summary>
	List<Rect> m_LRFlag = new List<Rect>();
	/// <summary>
	/// Drawing rectangles, inset 10% on each side of the matching hit cell, so the drawn flags have
	/// gaps while the clickable areas still touch.
	/// </summary>
	List<Rect> m_LRFlag2 = new List<Rect>(); // Pour le dessin

	Rect m_RFlag = new Rect();
	/// <summary>
	/// With 18 languages and six per row, the grid has three rows.
	/// </summary>
	int m_NbFlagPerLine = 6;
	/// <summary>
	/// Flags other than the current language are drawn at 30% alpha.
	/// </summary>
	Color UnselectedFlagColor = new Color(1, 1, 1, 0.3f);

	private bool IsWorkVersion()
	{
		return !PrefMgr.m_ProdVersion;
	}

	void Start()
	{
		// When the scene is opened without the intro having awakened the managers, they are set up
		// here before any of them is used.
		if (!ScIntro.m_WasAwaken)
		{
			ScIntro.AwakeAllMgr();
			MouseFingerAdv.m_EventRectForced = false;
		}
		GamingStatsMgr.GetInstance().NotifySelectedOption("Options");

		FindAndAdaptToScreenR("Background");
		m_LanguageTxt			= FindAndResize("LanguageTxt",FontMgr.Type.Tuto);
		m_LanguageVal			= FindAndResize("LanguageVal",FontMgr.Type.Tuto);
		m_LevelDesignTxt		= FindAndResize("LevelDesignTxt", FontMgr.Type.Tuto);
		m_LevelDesignVal		= FindAndResize("LevelDesignVal", FontMgr.Type.Tuto);
		m_LevelDesignVal2		= FindAndResize("LevelDesignVal2", FontMgr.Type.Tuto);
		// These rows are shown only in the work version, and Update also ignores their clicks
		// outside it.
		m_LevelDesignTxt.SetActive(IsWorkVersion());
		m_LevelDesignVal.SetActive(IsWorkVersion());
		m_LevelDesignVal2.SetActive(IsWorkVersion());
		m_OptionTutoTxt			= FindAndResize("OptionTutoTxt", FontMgr.Type.Tuto);
		m_OptionTutoVal			= FindAndResize("OptionTutoVal", FontMgr.Type.Tuto);
		m_OptionTutoTxt.SetActive(IsWorkVersion());
		m_OptionTutoVal.SetActive(IsWorkVersion());
		m_MusicTxt				= FindAndResize("MusicTxt",FontMgr.Type.Tuto);
		m_SoundTxt				= FindAndResize("SoundTxt",FontMgr.Type.Tuto);
		m_MusicVal				= FindAndResize("MusicVal",FontMgr.Type.Tuto);
		m_SoundVal				= FindAndResize("SoundVal",FontMgr.Type.Tuto);
		m_EditorModeTxt			= FindAndResize("EditorModeTxt", FontMgr.Type.Tuto);
		m_EditorModeVal			= FindAndResize("EditorModeVal", FontMgr.Type.Tuto);
		m_EditorModeTxt.SetActive(IsWorkVersion());
		m_EditorModeVal.SetActive(IsWorkVersion());
		
		m_MusicMinus			= FindAndResize("MusicMinus",FontMgr.Type.Title);
		m_MusicPlus				= FindAndResize("MusicPlus",FontMgr.Type.Title);
		m_SoundPlus				= FindAndResize("SoundPlus",FontMgr.Type.Title);
		m_SoundMinus			= FindAndResize("SoundMinus",FontMgr.Type.Title);

		CreateScBackButton(string.Empty);
		// The grid starts at 40% of the width and 17.5% of the height. A cell is half the screen
		// width split six ways, in integer division: at a width of 1024, 512 / 6 gives 85 wide and
		// 85 * 3 / 4 gives 63.75 high.
		m_RFlag.x = Screen.width * 0.4f;
		m_RFlag.y = Screen.height * 0.175f;
		m_RFlag.width = Screen.width / 2 / m_NbFlagPerLine;
		m_RFlag.height = m_RFlag.width * 3 / 4;

		{
			Rect lRect = new Rect();
			lRect = m_RFlag;

			Rect lRect2;

			// Exactly 18 entries are added, one per TextMgr.Language cast from its index, and
			// Update and OnGUI index the lists with the same bound.
			for (int idx = 0; idx < 18; ++idx)
			{
				m_LFlag.Add((Texture2D)Resources.Load("Languages/Flag/Flag_" + TextMgr.GetExtension((TextMgr.Language)idx)));
				m_LRFlag.Add(lRect);
				lRect2 = lRect;
				// Shifting by a tenth of the cell and scaling to 4/5 centres the drawn flag,
				// leaving a 10% margin on every side.
				lRect2.x += lRect.width / 10;
				lRect2.y += lRect.height / 10;
				lRect2.width *= 4 / 5.0f;
				lRect2.height *= 4 / 5.0f;
				m_LRFlag2.Add(lRect2);
				lRect.x += m_RFlag.width;
				// After every sixth flag (indices 5, 11 and 17) x returns to the grid's left edge
				// and y moves down one cell height.
				if ((idx + 1) % m_NbFlagPerLine == 0)
				{
					lRect.x = m_RFlag.x;
					lRect.y += lRect.height;
				}
			}
		}
		// The label starts as "Normal"; later values come from SetEditorMode, which toggles from
		// PrefMgr.GetEditorMode().
		m_EditorModeVal.guiText.text = "Normal";
		SetLevelDesign();
		SetLanguage();
		// ResetFont runs last and replaces the fonts that FindAndResize chose per type with the
		// title font and its material on every registered text.
		ResetFont();
	}


	/// <summary>
	/// The named object must exist in the scene, because its guiText is read right away. Only
	/// objects that carry a GUIText get a font and are registered in m_LGO, but the object is
	/// returned either way.
	/// </summary>
	GameObject FindAndResize(string _GOName, FontMgr.Type _FontChoice = FontMgr.Type.Tuto)
	{
		GameObject lGO = GameObject.Find(_GOName);
		if (lGO.guiText != null)
		{
			lGO.guiText.font = FontMgr.GetFont(_FontChoice, 3).font;
			m_LGO.Add(lGO.guiText);
		}
		return lGO;
	}


	void ResetFont()
	{
		Font lFont = FontMgr.GetFontTitle(3).font;
		for (int idx = 0; idx < m_LGO.Count; ++idx)
		{
			m_LGO[idx].font = lFont;
			m_LGO[idx].material = lFont.material;
		}
	}

	void SetLevelDesign()
	{
		m_LevelDesignVal.guiText.text = PrefMgr.GetSelectedLevelDesignLoaderKey();
		m_LevelDesignVal2.guiText.text = PrefMgr.m_Game.ToString();
	}

	void SetEditorMode()
	{
		if (PrefMgr.GetEditorMode() == PrefMgr.EditorMode.Debug)
		{
			PrefMgr.m_EditorMode = PrefMgr.EditorMode.Normal;
		}
		else
		{
			PrefMgr.m_EditorMode = PrefMgr.EditorMode.Debug;
		}
		m_EditorModeVal.guiText.text = PrefMgr.m_EditorMode.ToString();
	}

	void SetOptionTuto()
	{
		if (PrefMgr.GetShowTuto())
		{
			m_OptionTutoVal.guiText.text = TextMgr.Get("ON");
		}
		else
		{
			m_OptionTutoVal.guiText.text = TextMgr.Get("OFF");
		}
	}

	/// <summary>
	/// Refreshes every localized label and both volume readouts, so it is called again after each
	/// language change and each volume click. A volume of 0.7 is shown as 7.
	/// </summary>
	void SetLanguage()
	{
		m_LanguageTxt.guiText.text = TextMgr.Get("Language");
		m_LanguageVal.guiText.text = TextMgr.Get("LanguageName");
		m_LevelDesignTxt.guiText.text = TextMgr.Get("LevelDesign");
		m_OptionTutoTxt.guiText.text = TextMgr.Get("OptionTuto");
		SetOptionTuto();
		m_MusicTxt.guiText.text = TextMgr.Get("Music");
		m_SoundTxt.guiText.text = TextMgr.Get("Sound");
		m_MusicVal.guiText.text = Mathf.RoundToInt(GOMusicMgr.m_MusicVol * 10).ToString();
		m_SoundVal.guiText.text = Mathf.RoundToInt(GOMusicMgr.m_SoundEffectVol * 10).ToString();
		MthMultDivResources.ResetButtonMult();
	}

	public void Update()
	{
		// When DoUpdate returns true, nothing else runs this frame.
		if (DoUpdate()) return;

		for (int idx = 0; idx < m_LGO.Count; ++idx)
		{
			Color lC = m_LGO[idx].material.color;
			// Each channel moves toward 1 by a deltaTime fraction of the remaining gap. With green
			// at 0 and deltaTime 0.02 it becomes 0.02, then 0.0396, and so on. Alpha is left
			// unchanged.
			lC.g = lC.g + ((1 - lC.g) * Time.deltaTime);
			lC.b = lC.b + ((1 - lC.b) * Time.deltaTime);
			lC.r = lC.r + ((1 - lC.r) * Time.deltaTime);

			m_LGO[idx].material.color = lC;
		}
		GUIText lGUIText = m_LanguageVal.guiText;
		// A hit saves the language through PrefMgr, reloads the fonts and all texts in the new
		// language, then flashes the language name.
		for (int idx = 0; idx < 18; ++idx)
		{
			if (MouseFinger.TestButtonDown(m_LRFlag[idx]))
			{
				ScBase.PlayClickButtonSound();
				PrefMgr.SetCurrentLanguage((TextMgr.Language)idx);
				ResetFont();
				SetLanguage();
				lGUIText.material.color = m_ColorAction;
			}
		}

		lGUIText = m_EditorModeVal.guiText;
		if (IsWorkVersion() && MouseFinger.TestButtonDown(lGUIText))
		{
			ScBase.PlayClickButtonSound();
			SetEditorMode();
			lGUIText.material.color = m_ColorAction;
		}

		lGUIText = m_LevelDesignVal.guiText;
		if (IsWorkVersion() && MouseFinger.TestButtonDown(lGUIText))
		{
			ScBase.PlayClickButtonSound();
			PrefMgr.ToggleLevelDesign();
			SetLevelDesign();
			lGUIText.material.color = m_ColorAction;
		}

		lGUIText = m_LevelDesignVal2.guiText;
		if (IsWorkVersion() && MouseFinger.TestButtonDown(lGUIText))
		{
			ScBase.PlayClickButtonSound();
			// Cycles the game value between 0 and 1: 0 becomes 1 and 1 becomes 0.
			PrefMgr.SetGame((PrefMgr.Game)(((int)PrefMgr.m_Game + 1) % 2));
			SetLevelDesign();
			lGUIText.material.color = m_ColorAction;
		}

		lGUIText = m_OptionTutoVal.guiText;
		if (IsWorkVersion() && MouseFinger.TestButtonDown(lGUIText))
		{
			ScBase.PlayClickButtonSound();
			PrefMgr.ToggleShowTuto();
			SetOptionTuto();
			lGUIText.material.color = m_ColorAction;
		}

		lGUIText = m_MusicPlus.guiText;
		if (MouseFinger.TestButtonDown(lGUIText))
		{
			ScBase.PlayClickButtonSound();
			lGUIText.material.color = m_ColorAction;
			// Volumes change in steps of 0.1, which is one unit on the 0–10 readout that
			// SetLanguage refreshes.
			GOMusicMgr.AddMusicVol(0.1f);
			SetLanguage();
		}

		lGUIText = m_MusicMinus.guiText;
		if (MouseFinger.TestButtonDown(lGUIText))
		{
			ScBase.PlayClickButtonSound();
			lGUIText.material.color = m_ColorAction;
			GOMusicMgr.AddMusicVol(-0.1f);
			SetLanguage();
		}

		lGUIText = m_SoundPlus.guiText;
		if (MouseFinger.TestButtonDown(lGUIText))
		{
			ScBase.PlayClickButtonSound();
			lGUIText.material.color = m_ColorAction;
			GOMusicMgr.AddSoundEffectVol(0.1f);
			SetLanguage();
		}

		lGUIText = m_SoundMinus.guiText;
		if (MouseFinger.TestButtonDown(lGUIText))
		{
			ScBase.PlayClickButtonSound();
			lGUIText.material.color = m_ColorAction;
			GOMusicMgr.AddSoundEffectVol(-0.1f);
			SetLanguage();
		}

		// In the work version, a 30-pixel square in the top-right corner toggles debug.
		if (IsWorkVersion() && MouseFinger.TestButtonDown(new Rect(Screen.width - 30, 0, 30, 30)))
		{
			ScBase.PlayClickButtonSound();
			PrefMgr.ToggleDebug();
		}
	}

	void OnDestroy()
	{
		PrefMgr.SavePrefs();
	}

	protected override void OnGUI()
	{
		base.OnGUI();
		// While the scene is being left, only the base GUI is drawn.
		if (LeavingScene()) return;
		// The current GUI colour is kept so it can be restored after the flags are tinted.
		Color lC = GUI.color;

		for (int idx = 0; idx < 18; ++idx)
		{
			GUI.color = UnselectedFlagColor;
			if (idx == (int)PrefMgr.GetCurrentLanguage())
			{
				GUI.color = Color.white;
			}
			GUI.DrawTexture(m_LRFlag2[idx], m_LFlag[idx]);
		}
		GUI.color = lC;

		if (PrefMgr.GetShowDebug())
		{
			GUI.Label(new Rect(Screen.width - 100, 10, 100, 25), "Debug " + DebugMgr.m_ShowDebug.ToString());
		}

		ButtonMgr.getSingleton().BtMgrOnGUI();
	}

	protected override bool BackButtonReturnsWhereItBelongs()
	{
		return true;
	}
}
