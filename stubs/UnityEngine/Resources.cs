// Part of the stand-in for the Unity engine (stubs/UnityEngine): Resources, reading the repo's
// Assets/Resources folder. Load(path) looks for Assets/Resources/<path>.<any extension> (the exact case first,
// then ignoring case: the code mixes "Images/fx" and "Images/Fx"). The asset is, in this order:
//  - a prefab registered by the start (EngineHost.RegisterPrefab) under that path: the prefab GameObject;
//  - an image file (.png, .jpg, ...): a Texture2D of the size in its header, named after the file;
//  - a sound file (.wav, .ogg, .mp3, ...): an AudioClip (a WAV's length is read from its header);
//  - any other file: when a ScriptableObject type is asked (Load("AppConfig", typeof(AppConfig))), an
//    instance whose public fields (by name) are filled from the file's JSON object; else a
//    TextAsset (text and bytes) named after the file.
// Art is missing from the repo. When no file fits, the type asked (Load<T>, Load(path, type)) decides, or,
// for the untyped Load(path), the path (see gaps/resources_literal.txt for what the code expects there):
//    "Prefab/..." and "Anims/Fx..." are prefabs, "ImagesBandes/..." are image bytes read as TextAssets;
//    under "Anims/" a name starting or ending with "Mat" is a Material; "Images/...", "Anims/...",
//    "Dragons...", "Languages/Flag...", "Vide" are textures; "Sons/...", "SonsDream/...", "Music/..." are
//    sounds.
// A missing texture, sound, material (or font, mesh...) comes back as a blank placeholder named after the
// last part of its path (textures 64x64, sounds 0 s long, a material whose texture slots give blank
// textures); a missing TextAsset, prefab or ScriptableObject comes back null, as the engine says. Each
// path gives the same object on every call. LoadAll(folder) loads every file of the folder (and its
// subfolders) like the untyped Load; a folder that does not exist gives an empty array.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Resources
	{
		private enum Kind
		{
			None,
			Texture,
			Audio,
			Material
		}

		private static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".tif", ".tiff", ".exr" };
		private static readonly string[] s_AudioExtensions = { ".wav", ".ogg", ".mp3", ".aif", ".aiff", ".mod", ".it", ".xm", ".s3m" };

		// loaded assets by path (any case)
		private static readonly Dictionary<string, List<Object>> s_Cache =
			new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

		private Resources()
		{
		}

		public static Object Load(string _Path)
		{
			return LoadAsset(_Path, null);
		}

		public static Object Load(string _Path, Type _Type)
		{
			return LoadAsset(_Path, _Type == typeof(Object) ? null : _Type);
		}

		public static T Load<T>(string _Path) where T : Object
		{
			return LoadAsset(_Path, typeof(T) == typeof(Object) ? null : typeof(T)) as T;
		}

		public static Object[] LoadAll(string _Path)
		{
			List<Object> l_All = new List<Object>();
			string l_Path = NormalizePath(_Path);
			string l_Dir = FindDirectory(l_Path);
			if (l_Dir != null)
			{
				List<string> l_Names = new List<string>();
				List<string> l_Files = new List<string>(Directory.GetFiles(l_Dir, "*", SearchOption.AllDirectories));
				l_Files.Sort(StringComparer.Ordinal);
				foreach (string l_File in l_Files)
				{
					if (l_File.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
						continue;
					string l_Rel = Path.GetRelativePath(l_Dir, l_File).Replace('\\', '/');
					string l_Name = l_Rel.Substring(0, l_Rel.Length - Path.GetExtension(l_Rel).Length);
					if (l_Names.Contains(l_Name))
						continue;
					l_Names.Add(l_Name);
					Object l_Asset = LoadAsset(l_Path.Length == 0 ? l_Name : l_Path + "/" + l_Name, null);
					if (l_Asset != null)
						l_All.Add(l_Asset);
				}
			}
			else if (FindFiles(l_Path).Count > 0)
			{
				Object l_Asset = LoadAsset(l_Path, null);
				if (l_Asset != null)
					l_All.Add(l_Asset);
			}
			return l_All.ToArray();
		}

		// nothing is held that is not used
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static string NormalizePath(string _Path)
		{
			return _Path == null ? string.Empty : _Path.Replace('\\', '/').Trim('/');
		}

		internal static string LastPart(string _Path)
		{
			int l_At = _Path.LastIndexOf('/');
			return l_At < 0 ? _Path : _Path.Substring(l_At + 1);
		}

		internal static void ClearCache()
		{
			s_Cache.Clear();
		}

		private static Object LoadAsset(string _Path, Type _Type)
		{
			string l_Path = NormalizePath(_Path);
			if (l_Path.Length == 0)
				return null;

			GameObject l_Prefab = EngineHost.GetPrefab(l_Path);
			if (l_Prefab != null)
			{
				if (_Type == null || _Type.IsAssignableFrom(typeof(GameObject)))
					return l_Prefab;
				if (typeof(Component).IsAssignableFrom(_Type))
					return l_Prefab.GetComponent(_Type);
				return null;
			}

			List<Object> l_Cached;
			if (s_Cache.TryGetValue(l_Path, out l_Cached))
			{
				foreach (Object l_Obj in l_Cached)
				{
					if (!l_Obj.m_Destroyed && (_Type == null || _Type.IsInstanceOfType(l_Obj)))
						return l_Obj;
				}
			}

			Object l_Asset = null;
			List<string> l_Files = FindFiles(l_Path);
			foreach (string l_File in l_Files)
			{
				l_Asset = FromFile(l_File, LastPart(l_Path), _Type);
				if (l_Asset != null)
					break;
			}
			if (l_Asset == null)
				l_Asset = Placeholder(l_Path, _Type);
			if (l_Asset != null)
			{
				if (l_Cached == null)
				{
					l_Cached = new List<Object>();
					s_Cache[l_Path] = l_Cached;
				}
				l_Cached.RemoveAll(o => o.m_Destroyed);
				l_Cached.Add(l_Asset);
			}
			return l_Asset;
		}

		private static bool HasExtension(string _File, string[] _Extensions)
		{
			string l_Ext = Path.GetExtension(_File).ToLowerInvariant();
			return Array.IndexOf(_Extensions, l_Ext) >= 0;
		}

		private static Object FromFile(string _File, string _Name, Type _Type)
		{
			byte[] l_Bytes = File.ReadAllBytes(_File);
			if (HasExtension(_File, s_ImageExtensions))
			{
				if (_Type != null && !_Type.IsAssignableFrom(typeof(Texture2D)))
					return null;
				Texture2D l_Tex = new Texture2D(64, 64);
				l_Tex.LoadImage(l_Bytes);
				l_Tex.name = _Name;
				return l_Tex;
			}
			if (HasExtension(_File, s_AudioExtensions))
			{
				if (_Type != null && !_Type.IsAssignableFrom(typeof(AudioClip)))
					return null;
				return new AudioClip(_Name, WavLength(l_Bytes));
			}
			if (_Type != null && typeof(ScriptableObject).IsAssignableFrom(_Type) && !_Type.IsAbstract)
			{
				Object l_Obj = null;
				try
				{
					l_Obj = (Object)JsonSerializer.Deserialize(new TextAsset(_Name, l_Bytes).text, _Type, s_JsonFields);
				}
				catch (Exception)
				{
				}
				if (l_Obj == null)
				{
					Debug.LogError("Resources: " + _File + " does not hold a JSON object for " + _Type.Name);
					return null;
				}
				l_Obj.name = _Name;
				return l_Obj;
			}
			if (_Type == null || _Type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(_Name, l_Bytes);
			return null;
		}

		private static Object Placeholder(string _Path, Type _Type)
		{
			string l_Name = LastPart(_Path);
			Kind l_Kind = Kind.None;
			if (_Type == null)
				l_Kind = KindFromPath(_Path);
			else if (_Type.IsAssignableFrom(typeof(Texture2D)))
				l_Kind = Kind.Texture;
			else if (_Type == typeof(AudioClip))
				l_Kind = Kind.Audio;
			else if (_Type == typeof(Material))
				l_Kind = Kind.Material;
			else if (typeof(Object).IsAssignableFrom(_Type) && !_Type.IsAbstract && !typeof(Component).IsAssignableFrom(_Type)
				&& _Type != typeof(GameObject) && _Type != typeof(TextAsset) && !typeof(ScriptableObject).IsAssignableFrom(_Type)
				&& _Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				// another kind of art (a font, a mesh...): a blank one of that type
				Object l_Obj = (Object)Activator.CreateInstance(_Type, true);
				l_Obj.name = l_Name;
				return l_Obj;
			}
			switch (l_Kind)
			{
				case Kind.Texture:
					Texture2D l_Tex = new Texture2D(64, 64);
					l_Tex.name = l_Name;
					return l_Tex;
				case Kind.Audio:
					return new AudioClip(l_Name, 0f);
				case Kind.Material:
					return Material.Placeholder(l_Name);
			}
			return null;
		}

		private static bool StartsWith(string _Path, string _Start)
		{
			return _Path.StartsWith(_Start, StringComparison.OrdinalIgnoreCase);
		}

		// what an untyped Load of a missing file stands for, from the folders the code loads from
		private static Kind KindFromPath(string _Path)
		{
			string l_Name = LastPart(_Path);
			if (StartsWith(_Path, "Prefab/") || StartsWith(_Path, "Anims/Fx") || StartsWith(_Path, "ImagesBandes/"))
				return Kind.None;
			if (StartsWith(_Path, "Anims/") && (l_Name.StartsWith("Mat") || l_Name.EndsWith("Mat")))
				return Kind.Material;
			if (StartsWith(_Path, "Images/") || StartsWith(_Path, "Anims/") || StartsWith(_Path, "Dragons")
				|| StartsWith(_Path, "Languages/Flag") || string.Equals(_Path, "Vide", StringComparison.OrdinalIgnoreCase))
				return Kind.Texture;
			if (StartsWith(_Path, "Sons/") || StartsWith(_Path, "SonsDream/") || StartsWith(_Path, "Music/"))
				return Kind.Audio;
			return Kind.None;
		}

		// ---------------------------------------------------------------- files

		private static string ResourcesRoot
		{
			get { return Path.Combine(EngineHost.RootPath, "Assets", "Resources"); }
		}

		// a folder under Assets/Resources, matched part by part (the exact case first, then any case)
		private static string FindDirectory(string _Path)
		{
			string l_Dir = ResourcesRoot;
			if (!Directory.Exists(l_Dir))
				return null;
			if (_Path.Length == 0)
				return l_Dir;
			foreach (string l_Part in _Path.Split('/'))
			{
				string l_Exact = Path.Combine(l_Dir, l_Part);
				if (Directory.Exists(l_Exact))
				{
					l_Dir = l_Exact;
					continue;
				}
				string l_Found = null;
				foreach (string l_Sub in Directory.GetDirectories(l_Dir))
				{
					if (string.Equals(Path.GetFileName(l_Sub), l_Part, StringComparison.OrdinalIgnoreCase))
					{
						l_Found = l_Sub;
						break;
					}
				}
				if (l_Found == null)
					return null;
				l_Dir = l_Found;
			}
			return l_Dir;
		}

		// the files <path>.<extension> (exact-case names first), without the engine's .meta files
		private static List<string> FindFiles(string _Path)
		{
			List<string> l_Files = new List<string>();
			int l_At = _Path.LastIndexOf('/');
			string l_Dir = FindDirectory(l_At < 0 ? string.Empty : _Path.Substring(0, l_At));
			if (l_Dir == null)
				return l_Files;
			string l_Name = LastPart(_Path);
			List<string> l_Others = new List<string>();
			string[] l_All = Directory.GetFiles(l_Dir);
			Array.Sort(l_All, StringComparer.Ordinal);
			foreach (string l_File in l_All)
			{
				if (l_File.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				string l_FileName = Path.GetFileNameWithoutExtension(l_File);
				if (l_FileName == l_Name)
					l_Files.Add(l_File);
				else if (string.Equals(l_FileName, l_Name, StringComparison.OrdinalIgnoreCase))
					l_Others.Add(l_File);
			}
			l_Files.AddRange(l_Others);
			return l_Files;
		}

		// seconds of sound in a WAV file (data size over bytes per second); 0 when it can't be read
		private static float WavLength(byte[] _Bytes)
		{
			if (_Bytes.Length < 12 || Encoding.ASCII.GetString(_Bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(_Bytes, 8, 4) != "WAVE")
				return 0f;
			int l_ByteRate = 0;
			int i = 12;
			while (i + 8 <= _Bytes.Length)
			{
				string l_Id = Encoding.ASCII.GetString(_Bytes, i, 4);
				int l_Size = BitConverter.ToInt32(_Bytes, i + 4);
				if (l_Size < 0)
					return 0f;
				if (l_Id == "fmt " && i + 20 <= _Bytes.Length)
					l_ByteRate = BitConverter.ToInt32(_Bytes, i + 16);
				else if (l_Id == "data")
					return l_ByteRate > 0 ? (float)l_Size / l_ByteRate : 0f;
				i += 8 + l_Size + (l_Size & 1);
			}
			return 0f;
		}

		// ---------------------------------------------------------------- JSON into fields

		// a ScriptableObject's public fields, by name, from the file's JSON object
		private static readonly JsonSerializerOptions s_JsonFields = new JsonSerializerOptions { IncludeFields = true };
	}
}
