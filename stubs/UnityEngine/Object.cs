// Part of the stand-in for the Unity engine (stubs/UnityEngine): the object model. Object (name; ==, != and
// bool treat a destroyed object as null, like the engine), GameObject (components, a Transform with parent
// and children, active state, Find with "A/B" paths), Component, Behaviour (enabled), MonoBehaviour
// (coroutines) and Transform (positions and scales; no rotation is used by the game). The messages and the
// life cycle (Awake, OnEnable, OnDisable, OnDestroy) are sent by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = string.Empty;
		// destroyed objects compare equal to null
		internal bool m_Destroyed;
		// OnDisable/OnDestroy are being sent
		internal bool m_Destroying;

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName()
		{
			return m_Name;
		}

		internal virtual void SetObjectName(string _Name)
		{
			m_Name = _Name;
		}

		private static bool IsNull(Object _Obj)
		{
			return ReferenceEquals(_Obj, null) || _Obj.m_Destroyed;
		}

		public static bool operator ==(Object _A, Object _B)
		{
			bool l_ANull = IsNull(_A);
			bool l_BNull = IsNull(_B);
			if (l_ANull || l_BNull)
				return l_ANull && l_BNull;
			return ReferenceEquals(_A, _B);
		}

		public static bool operator !=(Object _A, Object _B)
		{
			return !(_A == _B);
		}

		public static implicit operator bool(Object _Obj)
		{
			return !IsNull(_Obj);
		}

		public override bool Equals(object _Other)
		{
			if (!ReferenceEquals(_Other, null) && !(_Other is Object))
				return false;
			return this == (Object)_Other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal Object ShallowCopy()
		{
			Object l_Copy = (Object)MemberwiseClone();
			l_Copy.m_Destroyed = false;
			l_Copy.m_Destroying = false;
			l_Copy.AfterCopy();
			return l_Copy;
		}

		// after a shallow copy: gives the copy its own held values
		internal virtual void AfterCopy()
		{
		}

		// a copy of the object; a GameObject (or a component's GameObject) is copied with its whole tree
		public static Object Instantiate(Object _Original)
		{
			if (IsNull(_Original))
				throw new ArgumentException("The thing you want to instantiate is null.");
			return EngineHost.CloneObject(_Original);
		}

		public static Object Instantiate(Object _Original, Vector3 _Position, Quaternion _Rotation)
		{
			Object l_Copy = Instantiate(_Original);
			GameObject l_Go = l_Copy as GameObject;
			if (ReferenceEquals(l_Go, null) && l_Copy is Component)
				l_Go = ((Component)l_Copy).gameObject;
			if (!ReferenceEquals(l_Go, null))
				l_Go.transform.position = _Position;
			return l_Copy;
		}

		public static void Destroy(Object _Obj)
		{
			EngineHost.DestroyObject(_Obj);
		}

		// destroyed once that much game time has passed
		public static void Destroy(Object _Obj, float _Delay)
		{
			EngineHost.DestroyLater(_Obj, _Delay);
		}

		public static void DestroyImmediate(Object _Obj)
		{
			EngineHost.DestroyObject(_Obj);
		}

		// the object (its whole tree, from the root) survives scene loads
		public static void DontDestroyOnLoad(Object _Obj)
		{
			if (IsNull(_Obj))
				return;
			GameObject l_Go = _Obj as GameObject;
			if (ReferenceEquals(l_Go, null) && _Obj is Component)
				l_Go = ((Component)_Obj).gameObject;
			if (ReferenceEquals(l_Go, null))
				return;
			l_Go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// the first live component of that type on an active GameObject, or null
		public static Object FindObjectOfType(Type _Type)
		{
			foreach (Component l_Comp in EngineHost.LiveComponents())
			{
				if (_Type.IsInstanceOfType(l_Comp) && l_Comp.gameObject.activeInHierarchy)
					return l_Comp;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// a prefab (built for Resources.Load): not in the scene, gets no messages
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;

		public GameObject()
			: this("New Game Object")
		{
		}

		public GameObject(string _Name)
		{
			name = _Name;
			EngineHost.RegisterGameObject(this);
			m_Transform = new Transform();
			EngineHost.AttachComponent(this, m_Transform);
		}

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf)
					return false;
				Transform l_Parent = m_Transform.m_Parent;
				return ReferenceEquals(l_Parent, null) || l_Parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool _Value)
		{
			EngineHost.SetActive(this, _Value);
		}

		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)EngineHost.AddComponent(this, typeof(T));
		}

		// the class is looked up by name in the loaded assemblies (engine and game)
		public Component AddComponent(string _ClassName)
		{
			Type l_Type = EngineHost.FindComponentType(_ClassName);
			if (l_Type == null)
			{
				Debug.LogError("AddComponent asking for invalid class name '" + _ClassName + "'");
				return null;
			}
			return EngineHost.AddComponent(this, l_Type);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(string _Type)
		{
			Type l_Type = EngineHost.FindComponentType(_Type);
			return l_Type == null ? null : GetComponent(l_Type);
		}

		internal Component GetComponent(Type _Type)
		{
			foreach (Component l_Comp in m_Components)
			{
				if (!l_Comp.m_Destroyed && _Type.IsInstanceOfType(l_Comp))
					return l_Comp;
			}
			return null;
		}

		// calls the method of that name on every script of the object (with the value when it takes one)
		public void SendMessage(string _MethodName, object _Value)
		{
			EngineHost.SendMessageToObject(this, _MethodName, _Value);
		}

		// an active object by name; "A/B" is B under a parent A, "/A/B" starts at a root
		public static GameObject Find(string _Name)
		{
			return EngineHost.FindGameObject(_Name);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Started;

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform
		{
			get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.transform; }
		}

		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public T GetComponent<T>() where T : Component
		{
			return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(string _Type)
		{
			return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.GetComponent(_Type);
		}

		// a component is named after its GameObject
		internal override string GetObjectName()
		{
			return ReferenceEquals(m_GameObject, null) ? base.GetObjectName() : m_GameObject.name;
		}

		internal override void SetObjectName(string _Name)
		{
			if (ReferenceEquals(m_GameObject, null))
				base.SetObjectName(_Name);
			else
				m_GameObject.name = _Name;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		// OnEnable was sent and OnDisable not yet
		internal bool m_EnableSent;

		// OnEnable/OnDisable when toggled on an active object
		public bool enabled
		{
			get { return m_Enabled; }
			set { EngineHost.SetEnabled(this, value); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// GUI.depth this script set in its last OnGUI (orders the OnGUI calls: deeper first)
		internal int m_GuiDepth;

		// runs the routine up to its first yield now, then once a frame after Update
		public Coroutine StartCoroutine(IEnumerator _Routine)
		{
			return CoroutineRunner.Start(this, _Routine);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		private Vector3 m_LocalPosition = Vector3.zero;
		private Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		// setting the parent keeps the world position, as the engine does
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		internal Transform root
		{
			get
			{
				Transform l_Tr = this;
				while (!ReferenceEquals(l_Tr.m_Parent, null))
					l_Tr = l_Tr.m_Parent;
				return l_Tr;
			}
		}

		internal void SetParent(Transform _Parent, bool _KeepWorld)
		{
			if (ReferenceEquals(_Parent, m_Parent))
				return;
			for (Transform l_Tr = _Parent; !ReferenceEquals(l_Tr, null); l_Tr = l_Tr.m_Parent)
			{
				if (ReferenceEquals(l_Tr, this))
				{
					Debug.LogError("Cannot make a Transform the child of itself or of its own children: " + name);
					return;
				}
			}
			Vector3 l_World = position;
			Vector3 l_WorldScale = lossyScale;
			if (!ReferenceEquals(m_Parent, null))
				m_Parent.m_Children.Remove(this);
			m_Parent = _Parent;
			if (!ReferenceEquals(_Parent, null))
				_Parent.m_Children.Add(this);
			if (_KeepWorld)
			{
				Vector3 l_ParentScale = ReferenceEquals(_Parent, null) ? Vector3.one : _Parent.lossyScale;
				m_LocalScale = new Vector3(Div(l_WorldScale.x, l_ParentScale.x), Div(l_WorldScale.y, l_ParentScale.y),
					Div(l_WorldScale.z, l_ParentScale.z));
				position = l_World;
			}
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		internal Vector3 lossyScale
		{
			get
			{
				if (ReferenceEquals(m_Parent, null))
					return m_LocalScale;
				Vector3 l_P = m_Parent.lossyScale;
				return new Vector3(l_P.x * m_LocalScale.x, l_P.y * m_LocalScale.y, l_P.z * m_LocalScale.z);
			}
		}

		// world position: the parents' positions and scales applied to localPosition
		public Vector3 position
		{
			get
			{
				if (ReferenceEquals(m_Parent, null))
					return m_LocalPosition;
				Vector3 l_P = m_Parent.position;
				Vector3 l_S = m_Parent.lossyScale;
				return new Vector3(l_P.x + l_S.x * m_LocalPosition.x, l_P.y + l_S.y * m_LocalPosition.y,
					l_P.z + l_S.z * m_LocalPosition.z);
			}
			set
			{
				if (ReferenceEquals(m_Parent, null))
				{
					m_LocalPosition = value;
					return;
				}
				Vector3 l_P = m_Parent.position;
				Vector3 l_S = m_Parent.lossyScale;
				m_LocalPosition = new Vector3(Div(value.x - l_P.x, l_S.x), Div(value.y - l_P.y, l_S.y),
					Div(value.z - l_P.z, l_S.z));
			}
		}

		// world to local space: the inverse of the translation and scale down the parents
		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Vector3 l_P = position;
				Vector3 l_S = lossyScale;
				Matrix4x4 l_M = new Matrix4x4();
				l_M.m00 = Div(1f, l_S.x);
				l_M.m11 = Div(1f, l_S.y);
				l_M.m22 = Div(1f, l_S.z);
				l_M.m03 = -l_P.x * l_M.m00;
				l_M.m13 = -l_P.y * l_M.m11;
				l_M.m23 = -l_P.z * l_M.m22;
				l_M.m33 = 1f;
				return l_M;
			}
		}

		private static float Div(float _A, float _B)
		{
			return _B == 0f ? 0f : _A / _B;
		}

		// the children, in order
		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_Children).GetEnumerator();
		}

		// a child by name, or by a path of names "a/b" down the children; null if none
		public Transform FindChild(string _Name)
		{
			Transform l_Current = this;
			foreach (string l_Part in _Name.Split('/'))
			{
				if (l_Part.Length == 0)
					continue;
				Transform l_Found = null;
				foreach (Transform l_Child in l_Current.m_Children)
				{
					if (!l_Child.m_Destroyed && l_Child.gameObject.name == l_Part)
					{
						l_Found = l_Child;
						break;
					}
				}
				if (ReferenceEquals(l_Found, null))
					return null;
				l_Current = l_Found;
			}
			return l_Current;
		}
	}
}
