// The start: does the engine's part. Registers the scene and prefab stand-ins (Scenes.cs), starts the boot
// scene (or the one given with --scene, as the engine's editor would), then reads commands on standard
// input, one a line, runs the frames they ask for and prints every scene load and every log line as it
// happens. --page KEY=VALUE (repeated) sends the hosting page's keys (web build) as the boot scene starts.
//   dotnet run --project player [-- --scene NAME] [--platform NAME] [--data DIR] [--page KEY=VALUE ...]
// Commands: frames N | click X Y | drag X1 Y1 X2 Y2 [N] | key NAME | type TEXT | show | quit
// (X, Y: screen pixels from the top-left, as `show` prints the rects).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	static bool m_Done = false;

	public static int Main(string[] _Args)
	{
		string scene = Scenes.c_BootScene;
		List<KeyValue> page = new List<KeyValue>();
		for (int i = 0; i < _Args.Length; i++)
		{
			string arg = _Args[i];
			bool hasValue = i + 1 < _Args.Length;
			if (arg == "--scene" && hasValue)
			{
				scene = _Args[++i];
			}
			else if (arg == "--platform" && hasValue)
			{
				// Read by the engine stand-in at the first use of Application.platform.
				Environment.SetEnvironmentVariable("UNITY_PLATFORM", _Args[++i]);
			}
			else if (arg == "--data" && hasValue)
			{
				EngineHost.PersistentPath = _Args[++i];
			}
			else if (arg == "--page" && hasValue && _Args[i + 1].Contains("="))
			{
				string[] keyValue = _Args[++i].Split(new char[] { '=' }, 2);
				KeyValue kv = new KeyValue();
				kv.key = keyValue[0];
				kv.val = keyValue[1];
				page.Add(kv);
			}
			else
			{
				Console.Error.WriteLine("usage: Player [--scene NAME] [--platform NAME] [--data DIR] [--page KEY=VALUE ...]");
				return 2;
			}
		}

		EngineHost.SceneLoaded += OnSceneLoaded;
		EngineHost.LogMessage += OnLogMessage;
		Scenes.RegisterAll();

		if (!EngineHost.HasScene(scene))
		{
			Console.Error.WriteLine("unknown scene: " + scene);
			return 2;
		}
		// The expiry check holds for a start on any scene, as ScIntro holds it after the boot scene.
		if (scene != Scenes.c_BootScene)
		{
			PrefMgr.EnsureLoaded();
			if (!PrefMgr.GameCanRunNow())
			{
				scene = "ScGameExpired";
			}
		}
		EngineHost.LoadFirstScene(scene);
		// The hosting page's part: its keys reach the object "FlashBinding" as the page sends them.
		foreach (KeyValue kv in page)
		{
			FlashToUnity.notify("FlashBinding", "NotifyKeyValue", kv);
		}

		string line;
		while (!m_Done && !EngineHost.QuitRequested && (line = Console.In.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				continue;
			}
			try
			{
				RunCommand(line);
			}
			catch (FormatException)
			{
				Console.WriteLine("error: bad number in '" + line + "'");
			}
		}
		return 0;
	}

	static void RunCommand(string _Line)
	{
		string[] parts = _Line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		string cmd = parts[0];
		switch (cmd)
		{
			case "frames":
				if (parts.Length != 2) { Usage("frames N"); return; }
				Frames(ParseInt(parts[1]));
				break;

			case "click":
				if (parts.Length != 3) { Usage("click X Y"); return; }
				{
					float x = ParseFloat(parts[1]);
					float y = ParseFloat(parts[2]);
					Mouse(x, y, true);
					if (!Frames(1)) return;
					Mouse(x, y, false);
					Frames(1);
				}
				break;

			case "drag":
				if (parts.Length != 5 && parts.Length != 6) { Usage("drag X1 Y1 X2 Y2 [N]"); return; }
				{
					float x1 = ParseFloat(parts[1]);
					float y1 = ParseFloat(parts[2]);
					float x2 = ParseFloat(parts[3]);
					float y2 = ParseFloat(parts[4]);
					int steps = parts.Length == 6 ? ParseInt(parts[5]) : 10;
					Mouse(x1, y1, true);
					if (!Frames(1)) return;
					for (int i = 1; i <= steps; i++)
					{
						float t = (float)i / steps;
						Mouse(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, true);
						if (!Frames(1)) return;
					}
					Mouse(x2, y2, false);
					Frames(1);
				}
				break;

			case "key":
				if (parts.Length != 2) { Usage("key NAME"); return; }
				{
					KeyCode key;
					if (!Enum.TryParse<KeyCode>(parts[1], true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
					{
						Console.WriteLine("error: unknown key '" + parts[1] + "'");
						return;
					}
					EngineHost.PressKey(key);
					Frames(1);
				}
				break;

			case "type":
				{
					string text = _Line.Length > 4 ? _Line.Substring(4).TrimStart() : string.Empty;
					EngineHost.TypeText(text);
					Frames(1);
				}
				break;

			case "show":
				Show();
				break;

			case "quit":
				m_Done = true;
				break;

			default:
				Console.WriteLine("error: unknown command '" + cmd + "' (frames, click, drag, key, type, show, quit)");
				break;
		}
	}

	// Runs up to _Count frames; false once the game has asked to quit.
	static bool Frames(int _Count)
	{
		for (int i = 0; i < _Count; i++)
		{
			if (EngineHost.QuitRequested)
			{
				return false;
			}
			EngineHost.Frame();
		}
		return !EngineHost.QuitRequested;
	}

	// _X, _Y from the top-left; the engine's mouse has its origin at the bottom-left.
	static void Mouse(float _X, float _Y, bool _Down)
	{
		EngineHost.SetMouse(_X, Screen.height - _Y, _Down);
	}

	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (DrawRecord draw in EngineHost.LastFrameDraws)
		{
			string text = draw.Text != null ? " \"" + Escape(draw.Text) + "\"" : string.Empty;
			string tex = draw.Texture != null ? " tex=" + draw.Texture : string.Empty;
			Rect r = draw.Rect;
			Console.WriteLine("  " + draw.Kind + text + tex + " @ "
				+ Round(r.x) + "," + Round(r.y) + "," + Round(r.width) + "," + Round(r.height));
		}
	}

	static void OnSceneLoaded(string _Name)
	{
		Console.WriteLine("[scene] " + _Name);
	}

	static void OnLogMessage(string _Condition, string _StackTrace, LogType _Type)
	{
		switch (_Type)
		{
			case LogType.Log:
				Console.WriteLine("[log] " + _Condition);
				break;
			case LogType.Warning:
				Console.WriteLine("[warning] " + _Condition);
				break;
			case LogType.Exception:
				Console.WriteLine("[exception] " + _Condition);
				PrintStackHead(_StackTrace, 3);
				break;
			default:
				Console.WriteLine("[error] " + _Condition);
				break;
		}
	}

	static void PrintStackHead(string _StackTrace, int _MaxLines)
	{
		if (string.IsNullOrEmpty(_StackTrace))
		{
			return;
		}
		string[] lines = _StackTrace.Split('\n');
		int printed = 0;
		for (int i = 0; i < lines.Length && printed < _MaxLines; i++)
		{
			string l = lines[i].Trim();
			// the engine's own calls into the message (reflection) say nothing about the game
			if (l.Length > 0 && !l.StartsWith("at InvokeStub_") && !l.StartsWith("at System.Reflection."))
			{
				Console.WriteLine("    " + l);
				printed++;
			}
		}
	}

	static void Usage(string _Form)
	{
		Console.WriteLine("error: usage: " + _Form);
	}

	static int ParseInt(string _S)
	{
		return int.Parse(_S, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	static float ParseFloat(string _S)
	{
		return float.Parse(_S, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static string Round(float _V)
	{
		return Mathf.RoundToInt(_V).ToString(CultureInfo.InvariantCulture);
	}

	static string Escape(string _S)
	{
		return _S.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
	}
}
