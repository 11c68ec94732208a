// The scene stand-ins of the makers' tools, built like those of Scenes.cs: the chapter map editor
// (ScCreateChapter), the level editor (MathPlay with ScPlayEditor2, added by ScPlayableSelection in
// editor mode) and the older solver sandbox (ScPlayEditor, which nothing adds: a scene of its own).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterEditors()
	{
		EngineHost.RegisterScene("ScCreateChapter", BuildCreateChapter);
		EngineHost.RegisterScene("ScPlayEditor", BuildPlayEditor);
	}

	// The chapter map editor (ScCreateLvl): its tools, fields and the folder browser are drawn by the
	// code.
	static void BuildCreateChapter()
	{
		AddMainCamera();
		AddWorkFolders();

		// The engine gives a public list field an empty list (the equations shown beside the nodes).
		new GameObject("ScCreateLvl").AddComponent<ScCreateLvl>().m_LEquationFile = new List<string>();
	}

	// The older solver sandbox (ScPlayEditor, on ScPlayBase): a level's scene with it in place of
	// ScPlayableSelection.
	static void BuildPlayEditor()
	{
		AddMainCamera();

		new GameObject("ScPlayEditor").AddComponent<ScPlayEditor>();
		AddPlayObjects();
	}

	// The folders of the makers' work tree beside Assets that the editors write into and do not
	// create: the game's extern data folder (FileUtil.GetExternDataPath, Data/: the saved chapters'
	// copies) and Target/Records (the play-test recordings).
	static void AddWorkFolders()
	{
		Directory.CreateDirectory(FileUtil.GetExternDataPath());
		Directory.CreateDirectory(FileUtil.GetExternDataPath() + "/../Target/Records");
	}
}
