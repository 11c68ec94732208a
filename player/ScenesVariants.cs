// The scene and prefab stand-ins of the two other ways through the game, built like those of Scenes.cs:
// - practice (Intro side B): ScMenuChapPractice -> ScMenuLevelPractice -> MathPlay;
// - the Dream game (PlayerPrefs "GameName" = "Dream"): ScMenuChapitre_DB2 -> ScMenuLevel1_DB2 ..
//   ScMenuLevel5_DB2 -> MathPlay, and IntroDreamMovie (the boat of a level map).
// The practice menus hold their row "prefab" in an inspector field; the engine's host only makes prefab
// assets through its prefab registry, so those rows are registered there too (under Prefab/..Practice).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The Dream game's level maps: one scene per chapter, told apart by the inspector's m_NumChapter.
	const int c_NbDreamChapters = 5;

	static void RegisterVariants()
	{
		EngineHost.RegisterScene("ScMenuChapPractice", BuildMenuChapPractice);
		EngineHost.RegisterScene("ScMenuLevelPractice", BuildMenuLevelPractice);
		EngineHost.RegisterScene("ScMenuChapitre_DB2", BuildMenuChapDream);
		for (int i = 0; i < c_NbDreamChapters; i++)
		{
			int numChapter = i;
			EngineHost.RegisterScene("ScMenuLevel" + (i + 1) + "_DB2", delegate { BuildMenuLevelDream(numChapter); });
		}
		EngineHost.RegisterScene("IntroDreamMovie", BuildIntroDreamMovie);

		EngineHost.RegisterPrefab("Prefab/ChapRowPractice", BuildChapRowPractice);
		EngineHost.RegisterPrefab("Prefab/LevelLinePractice", BuildLevelLinePractice);

		// The boxes' effects of the levels not laid out in line (the AppStore design): MthDrawX copies
		// one FxBox per box, each FxBox copies trails now and then.
		EngineHost.RegisterPrefab("Anims/FxBox/FxBoxPrefab", BuildFxBox);
		EngineHost.RegisterPrefab("Anims/FxBoxTrail/FxBoxTrailPrefab", BuildFxBoxTrail);
	}

	//------------------------------------------------------------------------------------------------
	// Prefabs

	// One practice chapter tile; the code places the copies in columns of four (x, y set by the code) and
	// writes the chapter's name and stars on it. 100 high: the code steps the tiles 167 apart.
	static void BuildChapRowPractice(GameObject _Go)
	{
		PutGUITexture(_Go, 0, 0, 400, 100, 1);
	}

	// One practice exercise row (the code stacks the copies 110 apart and draws the equation in its
	// middle) with its stars ("Stars", placed by the code at the right edge, above the row's top).
	static void BuildLevelLinePractice(GameObject _Go)
	{
		PutGUITexture(_Go, 0, 0, 820, 100, 1);

		GameObject stars = new GameObject("Stars");
		stars.transform.parent = _Go.transform;
		PutGUITexture(stars, 0, 0, 120, 40, 2);
	}

	// The glow around a box: its frames, turned each by its own angle, drawn through a copy of the
	// material.
	static void BuildFxBox(GameObject _Go)
	{
		FxBox fx = _Go.AddComponent<FxBox>();
		fx.m_LTex = new List<Texture2D>();
		for (int i = 1; i <= 3; i++)
		{
			fx.m_LTex.Add(BlankTexture("FxBox" + i, 128, 128));
		}
		fx.m_TexMatRef = BlankMaterial("FxBox", 128, 128);
	}

	// A trail from a card of the other side to the box (a mesh the code builds).
	static void BuildFxBoxTrail(GameObject _Go)
	{
		_Go.AddComponent<MeshFilter>();
		_Go.AddComponent<FxBoxTrail>();
	}

	//------------------------------------------------------------------------------------------------
	// Practice

	// Practice chapters: the background and the chapter tiles (copies of the row prefab).
	static void BuildMenuChapPractice()
	{
		AddMainCamera();

		ScMenuChapPractice menu = new GameObject("ScMenuChapPractice").AddComponent<ScMenuChapPractice>();
		menu.m_ChapRowPrefab = Resources.Load("Prefab/ChapRowPractice") as GameObject;

		// Its texture is Images/fond/FondMaths, set by the code.
		AddGUITexture("Fondall", 0, 0, 1024, 768, 0);
	}

	// Practice exercises of a chapter: the background and one row per exercise (copies of the row
	// prefab), scrolled by the code.
	static void BuildMenuLevelPractice()
	{
		AddMainCamera();

		ScMenuLevelPractice menu = new GameObject("ScMenuLevelPractice").AddComponent<ScMenuLevelPractice>();
		menu.m_LevelLinePrefab = Resources.Load("Prefab/LevelLinePractice") as GameObject;

		AddGUITexture("Fondall", 0, 0, 1024, 768, 0);
	}

	//------------------------------------------------------------------------------------------------
	// Dream game

	// Sea map of the five islands; the sea, the islands and the marker are drawn by the code.
	static void BuildMenuChapDream()
	{
		AddMainCamera();

		new GameObject("ScMenuChap_DB2").AddComponent<ScMenuChap_DB2>();
	}

	// Level map of a chapter (ScMenuLevel): the background (its texture and centre set by the code from
	// the map file MenuLevel0n), the trail the code copies once per path of the map, and the skin of the
	// level numbers. The level buttons, the pawn and the boat are drawn by the code.
	static void BuildMenuLevelDream(int _NumChapter)
	{
		AddMainCamera();

		ScMenuLevel menu = new GameObject("ScMenuLevel").AddComponent<ScMenuLevel>();
		menu.m_NumChapter = _NumChapter;
		menu.m_GUISkin = Skin("MenuLevel", 24);
		// The pawn walks the map's paths at this many layout pixels a second.
		menu.m_AvatarPawnMvtSpeed = 300;

		AddGUITexture("Fond", -512, -384, 1024, 768, 0);

		GameObject trail = new GameObject("FxTrail");
		trail.AddComponent<MeshFilter>();
		trail.AddComponent<FxTrail>().m_LPnt = new List<Vector2>();
	}

	// The Dream intro movie (MobileMovieTexture, required by ScIntroDreamMovie) with the guide's
	// speeches and a skip button in the bottom-right corner.
	static void BuildIntroDreamMovie()
	{
		AddMainCamera();

		GameObject go = new GameObject("ScIntroDreamMovie");
		ScIntroDreamMovie movie = go.AddComponent<ScIntroDreamMovie>();
		go.GetComponent<MobileMovieTexture>().Path = "IntroDream.mp4";
		movie.m_ButSkip = AddGUITexture("ButSkip", 880, 20, 120, 64, 5);
	}

	//------------------------------------------------------------------------------------------------
	// Helpers

	// Gives _Go a screen-space texture at a pixel rect (bottom-left origin), as AddGUITexture does.
	static GUITexture PutGUITexture(GameObject _Go, float _X, float _Y, float _W, float _H, float _Z)
	{
		_Go.transform.localPosition = new Vector3(0, 0, _Z);
		_Go.transform.localScale = new Vector3(0, 0, 1);
		GUITexture gt = _Go.AddComponent<GUITexture>();
		gt.pixelInset = new Rect(_X, _Y, _W, _H);
		gt.texture = BlankTexture(_Go.name, (int)_W, (int)_H);
		return gt;
	}
}
