// The scene and prefab stand-ins: what the engine's scene files and prefabs held for the code, rebuilt by
// hand (the scene files are not here). Each scene gets one Build method that creates the controller
// classes, the objects the code looks up by name (GameObject.Find, .guiTexture, .guiText), each with the
// component the code reads, and the inspector values the code reads. Layouts are on the code's
// 1024x768 reference screen, pixelInset with the engine's bottom-left origin. Art is missing: a
// GUITexture gets a blank texture named after its object, of the size of its inset.
// Later scenes are added the same way: a Build method here and one line in RegisterAll.
using UnityEngine;

public static partial class Scenes
{
	// The first scene of the build. Its name is not in the code.
	public const string c_BootScene = "Boot";

	public static void RegisterAll()
	{
		// Registration order is the build order (the level index OnLevelWasLoaded gets).
		EngineHost.RegisterScene(c_BootScene, BuildBoot);
		EngineHost.RegisterScene("Intro", BuildIntro);
		EngineHost.RegisterScene("ScOption", BuildOption);
		EngineHost.RegisterScene("ScProfile3", BuildProfile3);
		EngineHost.RegisterScene("IntroLevel1", BuildIntroLevel1);
		EngineHost.RegisterScene("ScMenuChap", BuildMenuChap);
		EngineHost.RegisterScene("ScMenuLevel", BuildMenuLevel);
		EngineHost.RegisterScene("MathPlay", BuildMathPlay);

		EngineHost.RegisterPrefab("Prefab/GOAllMgrPref", BuildGOAllMgrPref);
		EngineHost.RegisterPrefab("Anims/FxSnap/FxSnap", BuildFxSnap);
		EngineHost.RegisterPrefab("Prefab/MenuWin", BuildMenuWin);
		// The trail a tutorial's hand leaves (MthTuto2MoveHandAnim moves and destroys it; it draws nothing here).
		EngineHost.RegisterPrefab("Anims/FxTrail/FxSwipeTrail", delegate(GameObject _Go) { });

		RegisterVariants();
		RegisterAbout();
		RegisterTools();
		RegisterProfiles();
		RegisterVictory();
		RegisterTestScenes();
		RegisterServer();
		RegisterEditors();
	}

	//------------------------------------------------------------------------------------------------
	// Prefabs

	// The managers kept across scenes: GOAllMgr (GOAllMgr.Create instantiates this prefab; GOAllMgr.Start
	// keeps an instance), GOMusicMgr (music and sound) and FontMgr (the GUI skins every OnGUI reads
	// through FontMgr.m_Inst).
	static void BuildGOAllMgrPref(GameObject _Go)
	{
		_Go.AddComponent<GOAllMgr>();
		_Go.AddComponent<GOMusicMgr>();

		FontMgr fontMgr = _Go.AddComponent<FontMgr>();
		// One skin per size, indexed by FontMgr.GetFont's size argument (0..4). The font's name ends
		// with its point size (the engine stand-in measures text by it).
		fontMgr.m_SkinTitle = SkinSet("Title", new int[] { 16, 20, 24, 32, 40 });
		fontMgr.m_SkinTuto = SkinSet("Tuto", new int[] { 12, 14, 16, 20, 24 });
		fontMgr.m_SkinKorean = SkinSet("Korean", new int[] { 16, 20, 24, 32, 40 });
		fontMgr.m_SkinCBOGreen = Skin("CBOGreen", 24);
		fontMgr.m_SkinCBOBlue = Skin("CBOBlue", 24);
	}

	// The beam between a dragged card and the card it can snap to (RlSnapMgr instantiates it for each
	// level; FxSnap keeps itself across scenes). Its materials hold the beam strip (4x2 frames) and
	// the dot drawn at both ends.
	static void BuildFxSnap(GameObject _Go)
	{
		FxSnap fx = _Go.AddComponent<FxSnap>();
		fx.m_BeamTexMat = BlankMaterial("SnapBeam", 128, 128);
		fx.m_SnapOriginTexMat = BlankMaterial("SnapOrigin", 32, 32);
	}

	// The score menu of a won level (MthMenuWin3 instantiates it and finds its parts by name): the
	// halo over the opened box, the medal for 1, 2 or 3 stars and the stars on it, the "better than
	// the best solution" badge and the play-next button. The code shows each part when its time comes.
	static void BuildMenuWin(GameObject _Go)
	{
		string[] names = { "VictoryHaloOpen", "Medal1", "Medal2", "Medal3",
			"EtoileM1_1", "EtoileM2_1", "EtoileM2_2", "EtoileM3_1", "EtoileM3_2", "EtoileM3_3",
			"BetterThanBest", "ButPlay" };
		float[] rects = {
			312, 234, 400, 400,
			387, 309, 250, 250,   387, 309, 250, 250,   387, 309, 250, 250,
			462, 400, 100, 100,
			402, 400, 100, 100,   522, 400, 100, 100,
			352, 390, 100, 100,   462, 420, 100, 100,   572, 390, 100, 100,
			700, 330, 160, 160,
			448, 120, 128, 128 };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject part = AddGUITexture(names[i], rects[4 * i], rects[4 * i + 1], rects[4 * i + 2], rects[4 * i + 3], 6 + i / 4);
			part.transform.parent = _Go.transform;
			part.guiTexture.enabled = false;
		}
	}

	//------------------------------------------------------------------------------------------------
	// Scenes

	// ScInit loads "Intro" from its Awake. The BootLoader brings the managers prefab once and keeps it.
	static void BuildBoot()
	{
		AddBootLoader();
		AddGameServerLoader();

		new GameObject("ScInit").AddComponent<ScInit>();
	}

	// Title screen (ScIntro with ActionFirstPage and ScQuestion).
	static void BuildIntro()
	{
		// ScIntro, unlike the other menus, does not call GOAllMgr.Create: the scene brings the managers
		// itself (once per run, thanks to the loader's key), also when it is started directly.
		AddBootLoader();
		AddMainCamera();

		ScIntro intro = new GameObject("ScIntro").AddComponent<ScIntro>();
		intro.m_State = ScIntro.State.Intro;
		intro.m_DisableBubbleShader = false;

		// Background; its texture is set by ActionFirstPage from the side (Images/IntroDB2/fondA/B).
		AddGUITexture("Fond", 0, 0, 1024, 768, 0);

		// Plane stretched by ScIntro.Start on screens wider than 4:3.
		new GameObject("PlaneCacheY");

		// Islands 1..10 (one per chapter); ScIntro puts each chapter's dragon on its top edge.
		float[] islandX = { 60, 215, 370, 525, 680, 835, 40, 180, 724, 864 };
		float[] islandY = { 548, 548, 548, 548, 548, 548, 378, 378, 378, 378 };
		for (int i = 0; i < islandX.Length; i++)
		{
			AddGUITexture("Island" + (i + 1), islandX[i], islandY[i], 120, 90, 1);
		}

		// Buttons (the current avatar is drawn by ScIntro at 286 from the top, centred: 488..552 for a
		// 64 wide texture; the options button is added by ScBase in the bottom-left corner).
		AddGUITexture("ButWeb", 20, 684, 64, 64, 5);
		AddGUITexture("ButQuit", 940, 684, 64, 64, 5);
		AddGUITexture("ButPrevProfile", 330, 426, 48, 48, 5);
		AddGUITexture("ButNextProfile", 646, 426, 48, 48, 5);
		AddGUITexture("ButProfileName", 412, 304, 200, 40, 5);
		AddGUITexture("ButModifyProfile", 636, 300, 48, 48, 5);
		AddGUITexture("ButEditor", 124, 188, 200, 80, 5);
		AddGUITexture("ButPlay", 412, 188, 200, 80, 5);
		AddGUITexture("ButCreateProfile", 700, 188, 200, 80, 5);
		AddGUITexture("ButPractice", 412, 88, 200, 80, 5);
		// Its texture is set by ActionFirstPage (Images/IntroDB2/btnSideA/B).
		AddGUITexture("ButSide", 880, 20, 120, 80, 5);

		// The fireflies wandering over the title screen.
		new GameObject("Lucioles").AddComponent<ScIntroLuciole>();
	}

	// Options: languages (flags drawn by the code), music and sound volumes, and the work-build settings.
	static void BuildOption()
	{
		AddMainCamera();

		new GameObject("ScOption").AddComponent<ScOption>();

		AddGUITexture("Background", 0, 0, 1024, 768, 0);

		// Texts hang below their position (x, y from the top-left, in pixels); the code fills them in.
		AddGUIText("LanguageTxt", 60, 140, string.Empty);
		AddGUIText("LanguageVal", 60, 190, string.Empty);
		AddGUIText("MusicTxt", 60, 380, string.Empty);
		AddGUIText("MusicMinus", 300, 380, "-");
		AddGUIText("MusicVal", 360, 380, string.Empty);
		AddGUIText("MusicPlus", 420, 380, "+");
		AddGUIText("SoundTxt", 60, 440, string.Empty);
		AddGUIText("SoundMinus", 300, 440, "-");
		AddGUIText("SoundVal", 360, 440, string.Empty);
		AddGUIText("SoundPlus", 420, 440, "+");
		AddGUIText("OptionTutoTxt", 60, 500, string.Empty);
		AddGUIText("OptionTutoVal", 360, 500, string.Empty);
		AddGUIText("LevelDesignTxt", 60, 560, string.Empty);
		AddGUIText("LevelDesignVal", 360, 560, string.Empty);
		AddGUIText("LevelDesignVal2", 600, 560, string.Empty);
		AddGUIText("EditorModeTxt", 60, 620, string.Empty);
		AddGUIText("EditorModeVal", 360, 620, string.Empty);
	}

	// Profile editor (ScMenuEditProfile): avatar carousel in the top 35% of the screen, name, on-screen
	// keyboard in the lower half, OK and delete buttons; all drawn by the code.
	static void BuildProfile3()
	{
		AddMainCamera();

		new GameObject("ScMenuEditProfile").AddComponent<ScMenuEditProfile>();

		AddGUITexture("Fond", 0, 0, 1024, 768, 0);
		// Halo behind the centred avatar: the carousel moves its rect onto the middle slot and draws
		// its texture itself (the component is switched off by the code).
		AddGUITexture("Av_Halo", 0, 0, 120, 120, 1);
	}

	// Cut-scene before the first level: the forest edge (drawn by the code from the "Forest" texture,
	// once upright at the top and once turned over), the box with its eyes and halo, and the fade to
	// black; its next button goes to MathPlay.
	static void BuildIntroLevel1()
	{
		AddMainCamera();

		new GameObject("ScIntroLevel1").AddComponent<ScIntroLevel1>();

		AddGUITexture("Background", 0, 0, 1024, 768, 0);
		AddGUITexture("Forest", 0, 0, 1024, 200, 1).guiTexture.enabled = false;
		AddGUITexture("Halo", 384, 256, 256, 256, 2);
		AddGUITexture("Box", 448, 320, 128, 128, 3);
		AddGUITexture("BoxEyes", 472, 368, 80, 32, 4);
		AddGUITexture("FadeToBlack", 0, 0, 1024, 768, 9).guiTexture.color = new Color(0, 0, 0, 0);
	}

	// Chapter menu (ScMenuChap): the sky and ten islands, placed and moved by the code (half a screen
	// apart, centred on the current chapter); the code adds a dragon on each.
	static void BuildMenuChap()
	{
		AddMainCamera();

		new GameObject("ScMenuChap").AddComponent<ScMenuChap>();

		AddGUITexture("Fondall", -50, 0, 2048, 768, 0);
		for (int i = 0; i < ScMenuChapBase.NB_ISLANDS; i++)
		{
			AddGUITexture("ile" + (i + 1), 0, 0, 240, 180, 1);
		}
	}

	// Level menu of a chapter (ScMenuLevel2): the chapter's background, centred by the code; the grid
	// of dragons is drawn by the code.
	static void BuildMenuLevel()
	{
		AddMainCamera();

		new GameObject("ScMenuLevel2").AddComponent<ScMenuLevel2>();

		AddGUITexture("Fond", -512, -384, 1024, 768, 0);
	}

	// The level (ScPlayableSelection adds ScPlayHelp): the background and its fading copy (centred:
	// the code sets their insets around the screen centre), the front camera, the tutorial buttons,
	// and the holder of the boxes' effects.
	static void BuildMathPlay()
	{
		AddMainCamera();

		new GameObject("ScPlayableSelection").AddComponent<ScPlayableSelection>();
		AddPlayObjects();
	}

	// The objects of a level's scene that the play classes look up.
	static void AddPlayObjects()
	{
		// Switched off by FrontCameraMgr and rendered by hand after the GUI.
		new GameObject("CameraFront").AddComponent<Camera>();

		AddGUITexture("Fond", -512, -384, 1024, 768, 0).transform.localPosition = new Vector3(0.5f, 0.5f, 0);
		AddGUITexture("FondFade", -512, -384, 1024, 768, 0).transform.localPosition = new Vector3(0.5f, 0.5f, 0.1f);

		// Tutorial buttons (OK / Skip and Replay), drawn by MthTutoMgr from these rects and textures,
		// on the right between the board and the level's emblem.
		AddGUITexture("ButOK", 860, 110, 120, 64, 8);
		AddGUITexture("ButReplay", 860, 190, 120, 64, 8);

		// Parent of the boxes' effects (MthDrawX), and the sparks emitter it copies for each box card
		// (the copies emit; the model does not).
		new GameObject("ParticleCaisseAll");
		GameObject sparks = new GameObject("ParticleCaisseSeule");
		sparks.AddComponent<ParticleEmitter>().emit = false;
		sparks.AddComponent<ParticleAnimator>();
		// The emitter ActionAnimX moves around the freed box at the win.
		new GameObject("ParticleCaisse").AddComponent<ParticleEmitter>().emit = false;

		// The bursts a popped bubble plays (RlRuleKillBubble, RlRuleKillBubble2).
		Transform bursts = new GameObject("PartKillBubble").transform;
		string[] burstNames = { "CercleExplose", "Cercle0", "Cercle1", "Cercle2", "Cercle3" };
		foreach (string name in burstNames)
		{
			GameObject burst = new GameObject(name);
			burst.transform.parent = bursts;
			burst.AddComponent<ParticleSystem>();
		}
	}

	//------------------------------------------------------------------------------------------------
	// Helpers

	// Camera.main (GOMusicMgr places its sounds at the camera).
	static void AddMainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.transform.localPosition = new Vector3(0, 1, -10);
		go.AddComponent<Camera>();
	}

	// Instantiates the managers prefab once per key and keeps it across scenes.
	static void AddBootLoader()
	{
		BootLoader loader = new GameObject("BootLoader").AddComponent<BootLoader>();
		loader.prefab = Resources.Load("Prefab/GOAllMgrPref");
		loader.key = "GOAllMgrPref";
	}

	// A screen-space texture at a pixel rect (bottom-left origin): position 0 and scale 0 so that the
	// rect is the pixelInset alone; z orders the drawing (higher on top).
	static GameObject AddGUITexture(string _Name, float _X, float _Y, float _W, float _H, float _Z)
	{
		GameObject go = new GameObject(_Name);
		go.transform.localPosition = new Vector3(0, 0, _Z);
		go.transform.localScale = new Vector3(0, 0, 1);
		GUITexture gt = go.AddComponent<GUITexture>();
		gt.pixelInset = new Rect(_X, _Y, _W, _H);
		gt.texture = BlankTexture(_Name, (int)_W, (int)_H);
		return go;
	}

	// A screen-space text whose upper-left corner is at _X, _Y pixels from the top-left.
	static GameObject AddGUIText(string _Name, float _X, float _Y, string _Text)
	{
		GameObject go = new GameObject(_Name);
		go.transform.localPosition = new Vector3(_X / 1024f, (768f - _Y) / 768f, 5);
		GUIText text = go.AddComponent<GUIText>();
		text.text = _Text;
		return go;
	}

	static Texture2D BlankTexture(string _Name, int _W, int _H)
	{
		Texture2D tex = new Texture2D(_W, _H);
		tex.name = _Name;
		return tex;
	}

	// A material (no shader here) whose main texture is a blank one of its name.
	static Material BlankMaterial(string _Name, int _W, int _H)
	{
		Material mat = new Material((Shader)null);
		mat.name = _Name;
		mat.mainTexture = BlankTexture(_Name, _W, _H);
		return mat;
	}

	static GUISkin[] SkinSet(string _Name, int[] _Sizes)
	{
		GUISkin[] skins = new GUISkin[_Sizes.Length];
		for (int i = 0; i < _Sizes.Length; i++)
		{
			skins[i] = Skin(_Name, _Sizes[i]);
		}
		return skins;
	}

	static GUISkin Skin(string _Name, int _Size)
	{
		GUISkin skin = new GUISkin();
		skin.name = "Skin" + _Name + _Size;
		skin.font = new Font(_Name + " " + _Size);
		return skin;
	}
}
