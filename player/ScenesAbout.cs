// The scene stand-in of the About screen (Intro's web button), built like those of Scenes.cs: ScAbout
// draws the scrolling credits (with the version) in the right half itself; the left half holds its
// buttons, each a GUITexture the code finds by name and draws a label on.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterAbout()
	{
		EngineHost.RegisterScene("ScAbout", BuildAbout);
	}

	// Rate and Share (their labels drawn 50 above them), the two sites, Privacy and EULA, and the version
	// plate; the font of the credits' version line comes from the inspector.
	static void BuildAbout()
	{
		AddMainCamera();

		ScAbout about = new GameObject("ScAbout").AddComponent<ScAbout>();
		about.m_DefaultFont = new Font("Default 20");

		AddGUITexture("Background", 0, 0, 1024, 768, 0);
		AddGUITexture("Rate", 80, 480, 160, 80, 5);
		AddGUITexture("Share", 280, 480, 160, 80, 5);
		AddGUITexture("DBA", 80, 320, 160, 80, 5);
		AddGUITexture("VALROVIA", 280, 320, 160, 80, 5);
		AddGUITexture("Privacy", 80, 160, 160, 80, 5);
		AddGUITexture("EULA", 280, 160, 160, 80, 5);
		AddGUITexture("Version", 80, 40, 360, 40, 5);
	}
}
