// Part of the stand-in for the Unity engine (stubs/UnityEngine): the engine's enums, with the values the
// game uses (numbers as the engine's where it gives them).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WiiPlayer = 6,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		FlashPlayer = 15
	}

	public enum SystemLanguage
	{
		Basque = 2,
		Chinese = 6,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Finnish = 13,
		French = 14,
		German = 15,
		Korean = 23,
		Norwegian = 26,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		Swedish = 35,
		Turkish = 37,
		Unknown = 40
	}

	/// <summary>
	/// Only the keys listed here have names in this stub, unlike the engine's KeyCode, which also
	/// names many others such as Tab, Delete, the function keys and the mouse buttons; the numbers
	/// given match the engine's.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		KeyDown = 4,
		Repaint = 7,
		Layout = 8
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public enum FilterMode
	{
		Bilinear = 1
	}

	public enum RenderTextureReadWrite
	{
		Default = 0
	}

	public enum AudioType
	{
		WAV = 20
	}

	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleToFit = 2
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3
	}
}
