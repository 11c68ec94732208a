// The scene stand-ins of the two older profile screens, built like those of Scenes.cs. Both work on the
// saved players of the main profile screen (ScProfile3): PlPlayerMgr's player list and PrefMgr's slots.
// - ScProfile2 (ScMenuProfile2): the four slots, select, create (picture, then name), modify, delete;
//   reached from its own options screen (Back) and from the screenshot tool.
// - ScProfileSelect and ScProfileEdit (ScMenuProfile, told apart by the inspector's m_WhichMenu): every
//   saved player, and a new player's name and picture; each screen loads the other.
// Both bring the managers themselves through the boot loader, as Intro does, so that they also run
// when started directly.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterProfiles()
	{
		EngineHost.RegisterScene("ScProfile2", BuildProfile2);
		EngineHost.RegisterScene("ScProfileSelect", delegate { BuildProfileSelectOrEdit(ScMenuProfile.MenuProfile.Select); });
		EngineHost.RegisterScene("ScProfileEdit", delegate { BuildProfileSelectOrEdit(ScMenuProfile.MenuProfile.Edit); });
	}

	// The four slots in a row (the code writes each player's name below its picture), the halo behind
	// the first one, the create/modify and delete buttons (captions below, drawn by the code), and the
	// play and practice buttons with the practice lock (the code moves Play left of the screen centre and
	// keeps all three hidden on this screen). The picture and name steps are drawn by the code.
	static void BuildProfile2()
	{
		AddBootLoader();
		AddMainCamera();

		new GameObject("ScMenuProfile2").AddComponent<ScMenuProfile2>();

		AddAvatarSlots(1, 4, 200);
		AddGUITexture("Av_Halo", -16, -16, 160, 160, 1);
		AddGUITexture("AvModif", 380, 192, 96, 96, 5);
		AddGUITexture("AvSuppr", 548, 192, 96, 96, 5);
		AddGUITexture("BtnPlay", -90, 20, 140, 80, 5).transform.localPosition = new Vector3(0.5f, 0, 5);
		AddGUITexture("BtnPractice", 20, 20, 140, 80, 5).transform.localPosition = new Vector3(0.5f, 0, 5);
		AddGUITexture("KadnaPractice", 70, 40, 40, 40, 6).transform.localPosition = new Vector3(0.5f, 0, 6);
	}

	// Eight pictures in two rows (every saved player, or a page of the avatar pictures), the halo the code
	// moves behind the chosen one, Back, Play, the page arrows and, on the select screen, the button to
	// the edit screen; the captions and the name field are drawn by the code.
	static void BuildProfileSelectOrEdit(ScMenuProfile.MenuProfile _WhichMenu)
	{
		AddBootLoader();
		AddMainCamera();

		new GameObject("ScMenuProfile").AddComponent<ScMenuProfile>().m_WhichMenu = _WhichMenu;

		AddAvatarSlots(1, 4, 120);
		AddAvatarSlots(2, 4, 300);
		AddGUITexture("Av_Halo", -16, -16, 160, 160, 1);
		AddGUITexture("BackButton", 40, 28, 200, 80, 5);
		AddGUITexture("BtnPlay", 412, 28, 200, 80, 5);
		if (_WhichMenu == ScMenuProfile.MenuProfile.Select)
		{
			AddGUITexture("BtnEdit", 784, 28, 200, 80, 5);
		}
		AddGUITexture("BtnLeft", 40, 424, 64, 64, 5);
		AddGUITexture("BtnRight", 920, 424, 64, 64, 5);
	}

	// One row of 128x128 pictures Av_L<row>_1.. whose top edge is _Top pixels from the top of the screen.
	// The code reads their place from the position (screen fractions, at the bottom-left corner) and
	// scales only the inset's size.
	static void AddAvatarSlots(int _Row, int _Count, float _Top)
	{
		for (int i = 0; i < _Count; i++)
		{
			GameObject go = AddGUITexture("Av_L" + _Row + "_" + (i + 1), 0, 0, 128, 128, 2);
			go.transform.localPosition = new Vector3((160 + 192 * i) / 1024f, (768 - _Top - 128) / 768f, 2);
		}
	}
}
