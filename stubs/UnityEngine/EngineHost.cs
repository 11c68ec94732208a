// Part of the stand-in for the Unity engine (stubs/UnityEngine): the engine's own part, driven by the start
// (player/) or a test. It holds the scene and prefab stand-ins registered by the start, the live objects,
// and runs the frame loop in the engine's order:
//   Start (components not yet started, active and enabled), FixedUpdate (once: its step equals the frame's),
//   Update, coroutines, LateUpdate, OnGUI once (deeper GUI.depth first), the pending scene load
//   (Application.LoadLevel), OnApplicationQuit once after Application.Quit, then time advances 1/30 s.
// Messages are found by name, any visibility, inherited too; an exception thrown in one is reported as
// LogType.Exception (Application.RegisterLogCallback's callback and LogMessage) and the loop goes on.
// The GUI and input half of this class is in EngineHostGui.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		private const float c_FrameTime = 1f / 30f;

		// registries filled by the start
		private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		private static readonly List<string> s_SceneOrder = new List<string>();
		private static readonly Dictionary<string, Action<GameObject>> s_Prefabs =
			new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, GameObject> s_PrefabAssets =
			new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

		// live (scene) objects, in creation order
		private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		private static List<Component> s_Components = new List<Component>();

		// >0 while a scene stand-in is built: new components get Awake/OnEnable after the build
		private static int s_BuildDepth;
		private static List<Component> s_PendingAwake = new List<Component>();
		// while a prefab stand-in is built: new GameObjects are assets
		private static bool s_BuildingPrefab;

		private static string s_PendingLoad;
		private static bool s_QuitRequested;
		private static bool s_QuitSent;
		private static readonly List<KeyValuePair<Object, double>> s_DelayedDestroys = new List<KeyValuePair<Object, double>>();

		private static string s_RootPath;
		private static string s_PersistentPath;
		private static bool s_InLogCallback;

		private struct MessageMethods
		{
			public MethodInfo NoArg;
			public MethodInfo OneArg;
		}

		private static readonly Dictionary<Type, Dictionary<string, MessageMethods>> s_MessageCache =
			new Dictionary<Type, Dictionary<string, MessageMethods>>();
		private static readonly Dictionary<string, Type> s_ComponentTypes = new Dictionary<string, Type>();

		public static event Action<string> SceneLoaded;
		public static event Action<string, string, LogType> LogMessage;

		// ---------------------------------------------------------------- registries

		public static void RegisterScene(string _Name, Action _Build)
		{
			if (!s_Scenes.ContainsKey(_Name))
				s_SceneOrder.Add(_Name);
			s_Scenes[_Name] = _Build;
		}

		public static void RegisterPrefab(string _Path, Action<GameObject> _Build)
		{
			_Path = Resources.NormalizePath(_Path);
			s_Prefabs[_Path] = _Build;
			s_PrefabAssets.Remove(_Path);
		}

		public static bool HasScene(string _Name)
		{
			return _Name != null && s_Scenes.ContainsKey(_Name);
		}

		// the prefab registered under that Resources path, built once; null if none is registered
		internal static GameObject GetPrefab(string _Path)
		{
			Action<GameObject> l_Build;
			if (!s_Prefabs.TryGetValue(_Path, out l_Build))
				return null;
			GameObject l_Prefab;
			if (s_PrefabAssets.TryGetValue(_Path, out l_Prefab) && !l_Prefab.m_Destroyed)
				return l_Prefab;
			bool l_WasBuilding = s_BuildingPrefab;
			s_BuildingPrefab = true;
			try
			{
				l_Prefab = new GameObject(Resources.LastPart(_Path));
				l_Build(l_Prefab);
			}
			catch (Exception l_Ex)
			{
				ReportException(l_Ex);
			}
			finally
			{
				s_BuildingPrefab = l_WasBuilding;
			}
			s_PrefabAssets[_Path] = l_Prefab;
			return l_Prefab;
		}

		// ---------------------------------------------------------------- paths

		// the repo root: the first folder up from the current directory holding "Assets" and "src"
		public static string RootPath
		{
			get
			{
				if (s_RootPath == null)
				{
					string l_Dir = Directory.GetCurrentDirectory();
					for (string l_Try = l_Dir; l_Try != null; l_Try = Path.GetDirectoryName(l_Try))
					{
						if (Directory.Exists(Path.Combine(l_Try, "Assets")) && Directory.Exists(Path.Combine(l_Try, "src")))
						{
							l_Dir = l_Try;
							break;
						}
					}
					s_RootPath = l_Dir;
				}
				return s_RootPath;
			}
			set { s_RootPath = value == null ? null : Path.GetFullPath(value).TrimEnd('/', '\\'); }
		}

		public static string PersistentPath
		{
			get
			{
				if (s_PersistentPath == null)
					s_PersistentPath = RootPath + "/PlayerData";
				Directory.CreateDirectory(s_PersistentPath);
				return s_PersistentPath;
			}
			set { s_PersistentPath = value == null ? null : Path.GetFullPath(value).TrimEnd('/', '\\'); }
		}

		public static bool QuitRequested
		{
			get { return s_QuitRequested; }
		}

		// ---------------------------------------------------------------- running

		// destroys everything without messages and starts again from nothing (the registries stay)
		public static void Reset()
		{
			foreach (GameObject l_Go in s_GameObjects)
				MarkDestroyed(l_Go);
			foreach (GameObject l_Prefab in s_PrefabAssets.Values)
				MarkDestroyed(l_Prefab);
			s_GameObjects.Clear();
			s_Components = new List<Component>();
			s_PrefabAssets.Clear();
			s_PendingAwake = new List<Component>();
			s_BuildDepth = 0;
			s_BuildingPrefab = false;
			s_DelayedDestroys.Clear();
			s_PendingLoad = null;
			s_QuitRequested = false;
			s_QuitSent = false;
			CoroutineRunner.Clear();
			Resources.ClearCache();
			Application.ResetState();
			Time.ResetState();
			GuiReset();
		}

		private static void MarkDestroyed(GameObject _Go)
		{
			_Go.m_Destroyed = true;
			foreach (Component l_Comp in _Go.m_Components)
				l_Comp.m_Destroyed = true;
			foreach (Transform l_Child in _Go.m_Transform.m_Children)
				MarkDestroyed(l_Child.gameObject);
		}

		public static void LoadFirstScene(string _Name)
		{
			LoadScene(_Name, true);
		}

		public static void Frame()
		{
			ProcessDelayedDestroys();

			Component[] l_Comps = s_Components.ToArray();
			foreach (Component l_Comp in l_Comps)
			{
				MonoBehaviour l_Mb = l_Comp as MonoBehaviour;
				if (l_Mb != null && !l_Mb.m_Started && IsRunning(l_Mb))
				{
					l_Mb.m_Started = true;
					Send(l_Mb, "Start");
				}
			}
			// Unity calls FixedUpdate zero or more times a frame, stepping by Time.fixedDeltaTime
			// (0.02 s by default). Here each started, running script gets exactly one call a
			// frame, so a script that counts FixedUpdate calls sees one per 1/30 s.
			SendToStarted(l_Comps, "FixedUpdate");
			SendToStarted(l_Comps, "Update");
			CoroutineRunner.Step();
			SendToStarted(l_Comps, "LateUpdate");

			GuiFrameBegin();
			List<MonoBehaviour> l_Gui = new List<MonoBehaviour>();
			foreach (Component l_Comp in s_Components.ToArray())
			{
				MonoBehaviour l_Mb = l_Comp as MonoBehaviour;
				if (l_Mb != null && l_Mb.m_Started && IsRunning(l_Mb) && HasMessage(l_Mb, "OnGUI"))
				{
					// stable: deeper GUI.depth first, then creation order
					int l_At = l_Gui.Count;
					while (l_At > 0 && l_Gui[l_At - 1].m_GuiDepth < l_Mb.m_GuiDepth)
						--l_At;
					l_Gui.Insert(l_At, l_Mb);
				}
			}
			foreach (MonoBehaviour l_Mb in l_Gui)
			{
				if (!IsRunning(l_Mb))
					continue;
				GuiBeforeOnGUI();
				GUI.depth = l_Mb.m_GuiDepth;
				Send(l_Mb, "OnGUI");
				l_Mb.m_GuiDepth = GUI.depth;
			}

			if (s_PendingLoad != null)
			{
				string l_Name = s_PendingLoad;
				s_PendingLoad = null;
				LoadScene(l_Name, false);
			}
			if (s_QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				foreach (Component l_Comp in s_Components.ToArray())
				{
					if (l_Comp is MonoBehaviour && !l_Comp.m_Destroyed)
						Send(l_Comp, "OnApplicationQuit");
				}
			}

			InputFrameEnd();
			// Time always moves by the fixed 1/30 s, however long the frame really took, whereas
			// Unity measures each frame's real duration.
			Time.Advance(c_FrameTime);
		}

		private static bool IsRunning(Behaviour _B)
		{
			return !_B.m_Destroyed && _B.m_Enabled && _B.m_Awoken && _B.m_GameObject.activeInHierarchy;
		}

		private static void SendToStarted(Component[] _Comps, string _Message)
		{
			foreach (Component l_Comp in _Comps)
			{
				MonoBehaviour l_Mb = l_Comp as MonoBehaviour;
				if (l_Mb != null && l_Mb.m_Started && IsRunning(l_Mb))
					Send(l_Mb, _Message);
			}
		}

		// a scene that is not in the build is not loaded: the engine logs its error and stays on the scene
		internal static void RequestLoad(string _Name)
		{
			if (HasScene(_Name))
				s_PendingLoad = _Name;
			else
				Debug.LogError("Level '" + _Name + "' (-1) couldn't be loaded because it has not been added to the build settings.\nTo add a level to the build settings use the menu File->Build Settings...");
		}

		internal static void RequestQuit()
		{
			s_QuitRequested = true;
		}

		// ends the scene (objects not kept by DontDestroyOnLoad), builds the named one, then Awake/OnEnable,
		// SceneLoaded and (but for the first scene) OnLevelWasLoaded
		private static void LoadScene(string _Name, bool _First)
		{
			foreach (GameObject l_Go in s_GameObjects.ToArray())
			{
				if (!l_Go.m_Destroyed && ReferenceEquals(l_Go.m_Transform.m_Parent, null) && !l_Go.m_DontDestroyOnLoad)
					DestroyObject(l_Go);
			}
			Application.s_LoadedLevelName = _Name;
			s_BuildDepth++;
			try
			{
				Action l_Build;
				if (_Name != null && s_Scenes.TryGetValue(_Name, out l_Build))
					l_Build();
				else
					Debug.LogError("Scene not registered: " + _Name);
			}
			catch (Exception l_Ex)
			{
				ReportException(l_Ex);
			}
			finally
			{
				s_BuildDepth--;
			}
			if (s_BuildDepth == 0)
			{
				List<Component> l_Pending = s_PendingAwake;
				s_PendingAwake = new List<Component>();
				foreach (Component l_Comp in l_Pending)
					AwakeAndEnable(l_Comp);
			}
			Action<string> l_Loaded = SceneLoaded;
			if (l_Loaded != null)
				l_Loaded(_Name);
			if (!_First)
			{
				// The index passed to OnLevelWasLoaded is the scene's place in registration order,
				// standing in for Unity's build index.
				object l_Level = s_SceneOrder.IndexOf(_Name);
				foreach (Component l_Comp in s_Components.ToArray())
				{
					if (l_Comp is MonoBehaviour && !l_Comp.m_Destroyed)
						Send(l_Comp, "OnLevelWasLoaded", true, l_Level);
				}
			}
		}

		// components of live (scene) GameObjects, in creation order
		internal static IEnumerable<Component> LiveComponents()
		{
			List<Component> l_Live = new List<Component>(s_Components.Count);
			foreach (Component l_Comp in s_Components)
			{
				if (!l_Comp.m_Destroyed)
					l_Live.Add(l_Comp);
			}
			return l_Live;
		}

		// ---------------------------------------------------------------- objects

		internal static void RegisterGameObject(GameObject _Go)
		{
			if (s_BuildingPrefab)
				_Go.m_IsAsset = true;
			else
				s_GameObjects.Add(_Go);
		}

		internal static void AttachComponent(GameObject _Go, Component _Comp)
		{
			_Comp.m_GameObject = _Go;
			_Go.m_Components.Add(_Comp);
			if (!_Go.m_IsAsset)
				s_Components.Add(_Comp);
		}

		// a new component; outside a scene build it gets Awake and OnEnable at once (on an active object)
		internal static Component AddComponent(GameObject _Go, Type _Type)
		{
			if (_Go.m_Destroyed)
				throw new InvalidOperationException("AddComponent on a destroyed GameObject: " + _Go.name);
			if (_Type == typeof(Transform))
				return _Go.transform;
			if (_Type.IsAbstract || !typeof(Component).IsAssignableFrom(_Type))
			{
				Debug.LogError("AddComponent: '" + _Type.Name + "' is not a component class that can be added");
				return null;
			}
			foreach (RequireComponent l_Req in _Type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (l_Req.m_Type0 != null && _Go.GetComponent(l_Req.m_Type0) == null)
					AddComponent(_Go, l_Req.m_Type0);
			}
			Component l_Comp;
			try
			{
				l_Comp = (Component)Activator.CreateInstance(_Type, true);
			}
			catch (TargetInvocationException l_Ex)
			{
				ExceptionDispatchInfo.Capture(l_Ex.InnerException).Throw();
				throw;
			}
			AttachComponent(_Go, l_Comp);
			if (!_Go.m_IsAsset)
			{
				if (s_BuildDepth > 0)
					s_PendingAwake.Add(l_Comp);
				else
					AwakeAndEnable(l_Comp);
			}
			return l_Comp;
		}

		// a component class by its name (or full name), in the engine or the game
		internal static Type FindComponentType(string _Name)
		{
			if (string.IsNullOrEmpty(_Name))
				return null;
			Type l_Found;
			if (s_ComponentTypes.TryGetValue(_Name, out l_Found))
				return l_Found;
			List<Assembly> l_Assemblies = new List<Assembly>();
			l_Assemblies.Add(typeof(Component).Assembly);
			foreach (Assembly l_Asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (l_Asm != typeof(Component).Assembly && !l_Asm.IsDynamic)
					l_Assemblies.Add(l_Asm);
			}
			foreach (Assembly l_Asm in l_Assemblies)
			{
				Type[] l_Types;
				try
				{
					l_Types = l_Asm.GetTypes();
				}
				catch (ReflectionTypeLoadException l_Ex)
				{
					l_Types = l_Ex.Types;
				}
				foreach (Type l_Type in l_Types)
				{
					if (l_Type != null && (l_Type.Name == _Name || l_Type.FullName == _Name)
						&& typeof(Component).IsAssignableFrom(l_Type))
					{
						s_ComponentTypes[_Name] = l_Type;
						return l_Type;
					}
				}
			}
			return null;
		}

		private static void AwakeAndEnable(Component _Comp)
		{
			if (_Comp.m_Destroyed || _Comp.m_GameObject.m_IsAsset || !_Comp.m_GameObject.activeInHierarchy)
				return;
			if (!_Comp.m_Awoken)
			{
				_Comp.m_Awoken = true;
				Send(_Comp, "Awake");
			}
			Behaviour l_B = _Comp as Behaviour;
			if (l_B != null && !l_B.m_Destroyed && l_B.m_Enabled && !l_B.m_EnableSent && l_B.m_GameObject.activeInHierarchy)
			{
				l_B.m_EnableSent = true;
				Send(l_B, "OnEnable");
			}
		}

		private static void Disable(Component _Comp)
		{
			Behaviour l_B = _Comp as Behaviour;
			if (l_B != null && l_B.m_EnableSent)
			{
				l_B.m_EnableSent = false;
				Send(l_B, "OnDisable");
			}
		}

		internal static void SetEnabled(Behaviour _B, bool _Value)
		{
			if (_B.m_Enabled == _Value)
				return;
			_B.m_Enabled = _Value;
			if (_B.m_Destroyed || ReferenceEquals(_B.m_GameObject, null) || _B.m_GameObject.m_IsAsset)
				return;
			if (!_Value)
				Disable(_B);
			else if (_B.m_Awoken)
				AwakeAndEnable(_B);
		}

		internal static void SetActive(GameObject _Go, bool _Value)
		{
			if (_Go.m_ActiveSelf == _Value)
				return;
			if (_Go.m_IsAsset || _Go.m_Destroyed)
			{
				_Go.m_ActiveSelf = _Value;
				return;
			}
			List<GameObject> l_Tree = Subtree(_Go);
			bool[] l_WasActive = new bool[l_Tree.Count];
			for (int i = 0; i < l_Tree.Count; i++)
				l_WasActive[i] = l_Tree[i].activeInHierarchy;
			_Go.m_ActiveSelf = _Value;
			for (int i = 0; i < l_Tree.Count; i++)
			{
				GameObject l_Go = l_Tree[i];
				bool l_Now = l_Go.activeInHierarchy;
				if (l_WasActive[i] == l_Now)
					continue;
				foreach (Component l_Comp in l_Go.m_Components.ToArray())
				{
					if (l_Now)
					{
						// components still waiting for the scene build's end get their Awake then
						if (s_BuildDepth > 0 && !l_Comp.m_Awoken)
							continue;
						AwakeAndEnable(l_Comp);
					}
					else
					{
						Disable(l_Comp);
						if (l_Comp is MonoBehaviour)
							CoroutineRunner.StopAll((MonoBehaviour)l_Comp);
					}
				}
			}
		}

		// the object and all its descendants, parents first
		private static List<GameObject> Subtree(GameObject _Go)
		{
			List<GameObject> l_List = new List<GameObject>();
			l_List.Add(_Go);
			for (int i = 0; i < l_List.Count; i++)
			{
				foreach (Transform l_Child in l_List[i].m_Transform.m_Children)
					l_List.Add(l_Child.gameObject);
			}
			return l_List;
		}

		internal static GameObject FindGameObject(string _Name)
		{
			if (_Name == null)
				return null;
			bool l_FromRoot = _Name.StartsWith("/");
			string[] l_Parts = _Name.Trim('/').Split('/');
			string l_Last = l_Parts[l_Parts.Length - 1];
			foreach (GameObject l_Go in s_GameObjects)
			{
				if (l_Go.m_Destroyed || l_Go.name != l_Last || !l_Go.activeInHierarchy)
					continue;
				Transform l_Tr = l_Go.m_Transform;
				bool l_Match = true;
				for (int i = l_Parts.Length - 2; i >= 0 && l_Match; i--)
				{
					l_Tr = l_Tr.m_Parent;
					l_Match = !ReferenceEquals(l_Tr, null) && l_Tr.gameObject.name == l_Parts[i];
				}
				if (l_Match && l_FromRoot && !ReferenceEquals(l_Tr.m_Parent, null))
					l_Match = false;
				if (l_Match)
					return l_Go;
			}
			return null;
		}

		internal static void SendMessageToObject(GameObject _Go, string _Message, object _Value)
		{
			bool l_Received = false;
			foreach (Component l_Comp in _Go.m_Components.ToArray())
			{
				if (l_Comp is MonoBehaviour && !l_Comp.m_Destroyed && Send(l_Comp, _Message, true, _Value))
					l_Received = true;
			}
			if (!l_Received)
				Debug.LogError("SendMessage " + _Message + " has no receiver!");
		}

		// ---------------------------------------------------------------- copies

		internal static Object CloneObject(Object _Original)
		{
			GameObject l_Go = _Original as GameObject;
			Component l_Comp = _Original as Component;
			if (l_Go == null && l_Comp == null)
			{
				Object l_Copy = _Original.ShallowCopy();
				l_Copy.name = _Original.name + "(Clone)";
				return l_Copy;
			}
			GameObject l_Source = l_Go != null ? l_Go : l_Comp.gameObject;
			Dictionary<Object, Object> l_Map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> l_NewComps = new List<Component>();
			bool l_WasBuildingPrefab = s_BuildingPrefab;
			s_BuildingPrefab = false;
			GameObject l_Root;
			try
			{
				l_Root = CopyTree(l_Source, null, l_Map, l_NewComps);
			}
			finally
			{
				s_BuildingPrefab = l_WasBuildingPrefab;
			}
			l_Root.name = l_Source.name + "(Clone)";
			foreach (Component l_New in l_NewComps)
				RemapReferences(l_New, l_Map);
			if (s_BuildDepth > 0)
				s_PendingAwake.AddRange(l_NewComps);
			else
			{
				foreach (Component l_New in l_NewComps)
					AwakeAndEnable(l_New);
			}
			if (l_Go != null)
				return l_Root;
			return (Object)l_Map[l_Comp];
		}

		private static GameObject CopyTree(GameObject _Source, Transform _Parent, Dictionary<Object, Object> _Map,
			List<Component> _NewComps)
		{
			GameObject l_Go = new GameObject(_Source.name);
			l_Go.m_ActiveSelf = _Source.m_ActiveSelf;
			Transform l_Tr = l_Go.m_Transform;
			_Map[_Source] = l_Go;
			_Map[_Source.m_Transform] = l_Tr;
			if (ReferenceEquals(_Parent, null))
			{
				l_Tr.localPosition = _Source.m_Transform.position;
				l_Tr.localScale = _Source.m_Transform.lossyScale;
			}
			else
			{
				l_Tr.m_Parent = _Parent;
				_Parent.m_Children.Add(l_Tr);
				l_Tr.localPosition = _Source.m_Transform.localPosition;
				l_Tr.localScale = _Source.m_Transform.localScale;
			}
			foreach (Component l_Comp in _Source.m_Components)
			{
				if (l_Comp is Transform || l_Comp.m_Destroyed)
					continue;
				Component l_Copy = (Component)l_Comp.ShallowCopy();
				l_Copy.m_Awoken = false;
				l_Copy.m_Started = false;
				Behaviour l_B = l_Copy as Behaviour;
				if (l_B != null)
					l_B.m_EnableSent = false;
				AttachComponent(l_Go, l_Copy);
				_Map[l_Comp] = l_Copy;
				_NewComps.Add(l_Copy);
			}
			foreach (Transform l_Child in _Source.m_Transform.m_Children.ToArray())
			{
				if (!l_Child.m_Destroyed)
					CopyTree(l_Child.gameObject, l_Tr, _Map, _NewComps);
			}
			return l_Go;
		}

		// fields of the copy that point into the source's tree point into the copy's
		private static void RemapReferences(Component _Copy, Dictionary<Object, Object> _Map)
		{
			for (Type l_Type = _Copy.GetType(); l_Type != null && l_Type != typeof(Component); l_Type = l_Type.BaseType)
			{
				FieldInfo[] l_Fields = l_Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
					| BindingFlags.DeclaredOnly);
				foreach (FieldInfo l_Field in l_Fields)
				{
					if (l_Field.FieldType.IsValueType)
						continue;
					object l_Value = l_Field.GetValue(_Copy);
					Object l_Obj = l_Value as Object;
					Object l_Mapped;
					if (!ReferenceEquals(l_Obj, null))
					{
						if (_Map.TryGetValue(l_Obj, out l_Mapped))
							l_Field.SetValue(_Copy, l_Mapped);
						continue;
					}
					// arrays and lists are the copy's own, as the engine's serialised copy makes them
					Array l_Array = l_Value as Array;
					if (l_Array != null && l_Array.Rank == 1)
					{
						Array l_NewArray = (Array)l_Array.Clone();
						for (int i = 0; i < l_Array.Length; i++)
						{
							Object l_Item = l_Array.GetValue(i) as Object;
							if (!ReferenceEquals(l_Item, null) && _Map.TryGetValue(l_Item, out l_Mapped))
								l_NewArray.SetValue(l_Mapped, i);
						}
						l_Field.SetValue(_Copy, l_NewArray);
						continue;
					}
					IList l_List = l_Value as IList;
					if (l_List != null && l_Field.FieldType.IsGenericType && l_Field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						IList l_NewList = (IList)Activator.CreateInstance(l_Field.FieldType);
						foreach (object l_Item in l_List)
						{
							Object l_ItemObj = l_Item as Object;
							l_NewList.Add(!ReferenceEquals(l_ItemObj, null) && _Map.TryGetValue(l_ItemObj, out l_Mapped) ? l_Mapped : l_Item);
						}
						l_Field.SetValue(_Copy, l_NewList);
					}
				}
			}
		}

		// ---------------------------------------------------------------- destruction

		// OnDisable then OnDestroy, and the object is null for the code at once
		internal static void DestroyObject(Object _Obj)
		{
			// The object is destroyed at once, whereas Unity's Destroy waits until after the
			// current Update loop. Code that destroys an object and then reads it in the same
			// frame sees it already gone here.
			if (ReferenceEquals(_Obj, null) || _Obj.m_Destroyed || _Obj.m_Destroying)
				return;
			GameObject l_Go = _Obj as GameObject;
			if (l_Go != null)
			{
				DestroyGameObject(l_Go);
				return;
			}
			Component l_Comp = _Obj as Component;
			if (l_Comp == null)
			{
				_Obj.m_Destroyed = true;
				return;
			}
			if (l_Comp is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + l_Comp.name
					+ "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			l_Comp.m_Destroying = true;
			bool l_Live = !ReferenceEquals(l_Comp.m_GameObject, null) && !l_Comp.m_GameObject.m_IsAsset;
			if (l_Live)
			{
				Disable(l_Comp);
				if (l_Comp is MonoBehaviour)
					CoroutineRunner.StopAll((MonoBehaviour)l_Comp);
				if (l_Comp.m_Awoken)
					Send(l_Comp, "OnDestroy");
			}
			l_Comp.m_Destroyed = true;
			if (!ReferenceEquals(l_Comp.m_GameObject, null))
				l_Comp.m_GameObject.m_Components.Remove(l_Comp);
			s_Components.Remove(l_Comp);
		}

		private static void DestroyGameObject(GameObject _Go)
		{
			List<GameObject> l_Tree = Subtree(_Go);
			foreach (GameObject l_Go in l_Tree)
				l_Go.m_Destroying = true;
			if (!_Go.m_IsAsset)
			{
				foreach (GameObject l_Go in l_Tree)
				{
					foreach (Component l_Comp in l_Go.m_Components.ToArray())
					{
						Disable(l_Comp);
						if (l_Comp is MonoBehaviour)
							CoroutineRunner.StopAll((MonoBehaviour)l_Comp);
					}
				}
				foreach (GameObject l_Go in l_Tree)
				{
					foreach (Component l_Comp in l_Go.m_Components.ToArray())
					{
						if (l_Comp.m_Awoken && !l_Comp.m_Destroyed)
							Send(l_Comp, "OnDestroy");
					}
				}
			}
			Transform l_Parent = _Go.m_Transform.m_Parent;
			if (!ReferenceEquals(l_Parent, null))
				l_Parent.m_Children.Remove(_Go.m_Transform);
			foreach (GameObject l_Go in l_Tree)
			{
				l_Go.m_Destroyed = true;
				foreach (Component l_Comp in l_Go.m_Components)
					l_Comp.m_Destroyed = true;
			}
			s_GameObjects.RemoveAll(g => g.m_Destroyed);
			s_Components.RemoveAll(c => c.m_Destroyed);
		}

		internal static void DestroyLater(Object _Obj, float _Delay)
		{
			if (ReferenceEquals(_Obj, null))
				return;
			s_DelayedDestroys.Add(new KeyValuePair<Object, double>(_Obj, Time.s_Time + _Delay));
		}

		private static void ProcessDelayedDestroys()
		{
			if (s_DelayedDestroys.Count == 0)
				return;
			List<KeyValuePair<Object, double>> l_Due = new List<KeyValuePair<Object, double>>();
			foreach (KeyValuePair<Object, double> l_Entry in s_DelayedDestroys)
			{
				if (l_Entry.Value <= Time.s_Time + 1e-6)
					l_Due.Add(l_Entry);
			}
			foreach (KeyValuePair<Object, double> l_Entry in l_Due)
			{
				s_DelayedDestroys.Remove(l_Entry);
				DestroyObject(l_Entry.Key);
			}
		}

		// ---------------------------------------------------------------- messages

		private static bool HasMessage(Component _Comp, string _Message)
		{
			MessageMethods l_M = FindMessage(_Comp.GetType(), _Message);
			return l_M.NoArg != null || l_M.OneArg != null;
		}

		private static MessageMethods FindMessage(Type _Type, string _Message)
		{
			Dictionary<string, MessageMethods> l_ForType;
			if (!s_MessageCache.TryGetValue(_Type, out l_ForType))
			{
				l_ForType = new Dictionary<string, MessageMethods>();
				s_MessageCache[_Type] = l_ForType;
			}
			MessageMethods l_Found;
			if (l_ForType.TryGetValue(_Message, out l_Found))
				return l_Found;
			// most derived first; an override is called through its virtual slot anyway
			for (Type l_Type = _Type; l_Type != null && l_Type != typeof(MonoBehaviour) && l_Type != typeof(object); l_Type = l_Type.BaseType)
			{
				MethodInfo[] l_Methods = l_Type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
					| BindingFlags.DeclaredOnly);
				foreach (MethodInfo l_Method in l_Methods)
				{
					if (l_Method.Name != _Message || l_Method.IsGenericMethodDefinition)
						continue;
					int l_Count = l_Method.GetParameters().Length;
					if (l_Count == 0 && l_Found.NoArg == null)
						l_Found.NoArg = l_Method;
					else if (l_Count == 1 && l_Found.OneArg == null)
						l_Found.OneArg = l_Method;
				}
			}
			l_ForType[_Message] = l_Found;
			return l_Found;
		}

		private static bool Send(Component _Comp, string _Message)
		{
			return Send(_Comp, _Message, false, null);
		}

		// calls the message on a script if it has it (with the value when the method takes one); a thrown
		// exception is reported and swallowed, as the engine does; a returned IEnumerator runs as a coroutine
		private static bool Send(Component _Comp, string _Message, bool _HasValue, object _Value)
		{
			MonoBehaviour l_Mb = _Comp as MonoBehaviour;
			if (l_Mb == null)
				return false;
			MessageMethods l_M = FindMessage(_Comp.GetType(), _Message);
			MethodInfo l_Method;
			object[] l_Args = null;
			if (_HasValue && l_M.OneArg != null)
			{
				l_Method = l_M.OneArg;
				l_Args = new object[] { _Value };
			}
			else if (l_M.NoArg != null)
				l_Method = l_M.NoArg;
			else
				return false;
			try
			{
				object l_Result = l_Method.Invoke(_Comp, l_Args);
				IEnumerator l_Routine = l_Result as IEnumerator;
				if (l_Routine != null)
					l_Mb.StartCoroutine(l_Routine);
			}
			catch (TargetInvocationException l_Ex)
			{
				ReportException(l_Ex.InnerException ?? l_Ex);
			}
			catch (ArgumentException l_Ex)
			{
				ReportException(l_Ex);
			}
			return true;
		}

		// ---------------------------------------------------------------- logs

		// to Application.RegisterLogCallback's callback (not again from inside it) and to LogMessage
		internal static void ReportLog(string _Condition, string _StackTrace, LogType _Type)
		{
			Application.LogCallback l_Callback = Application.s_LogCallback;
			if (l_Callback != null && !s_InLogCallback)
			{
				s_InLogCallback = true;
				try
				{
					l_Callback(_Condition, _StackTrace, _Type);
				}
				catch (Exception l_Ex)
				{
					Action<string, string, LogType> l_Handler = LogMessage;
					if (l_Handler != null)
						l_Handler(ExceptionCondition(l_Ex), l_Ex.StackTrace ?? string.Empty, LogType.Exception);
				}
				finally
				{
					s_InLogCallback = false;
				}
			}
			Action<string, string, LogType> l_Log = LogMessage;
			if (l_Log != null)
				l_Log(_Condition, _StackTrace, _Type);
		}

		internal static void ReportException(Exception _Ex)
		{
			ReportLog(ExceptionCondition(_Ex), _Ex.StackTrace ?? string.Empty, LogType.Exception);
		}

		internal static string ExceptionCondition(Exception _Ex)
		{
			return _Ex.GetType().Name + ": " + _Ex.Message;
		}
	}
}
