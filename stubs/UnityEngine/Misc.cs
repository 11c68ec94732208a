// Part of the stand-in for the Unity engine (stubs/UnityEngine): Touch, the engine's attributes, SystemInfo
// (this machine's plain values; no graphics device here) and the Android Java bridge (no Android here:
// a Java object stands for how it was made, and calling a method on it prints the call).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// marks for the engine's Flash exporter: no effect here
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class NotRenamedAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class NotConvertedAttribute : Attribute
	{
	}

	// the component type that must be on the same GameObject (m_Type0, as the engine names it)
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type _RequiredComponent)
		{
			m_Type0 = _RequiredComponent;
		}
	}

	public static class SystemInfo
	{
		private static string s_DeviceUniqueIdentifier;

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }

		// in megabytes
		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024L * 1024L)); }
		}

		public static string deviceModel
		{
			get
			{
				try
				{
					string l_Path = "/sys/class/dmi/id/product_name";
					if (File.Exists(l_Path))
					{
						string l_Name = File.ReadAllText(l_Path).Trim();
						if (l_Name.Length > 0)
							return l_Name;
					}
				}
				catch (Exception)
				{
				}
				return "Unknown";
			}
		}

		// stable for this machine: SHA-1 of the machine name, in hex
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_DeviceUniqueIdentifier == null)
				{
					using (SHA1 l_Sha = SHA1.Create())
					{
						byte[] l_Hash = l_Sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
						StringBuilder l_Sb = new StringBuilder();
						foreach (byte l_B in l_Hash)
							l_Sb.Append(l_B.ToString("x2"));
						s_DeviceUniqueIdentifier = l_Sb.ToString();
					}
				}
				return s_DeviceUniqueIdentifier;
			}
		}

		public static DeviceType deviceType { get { return DeviceType.Desktop; } }

		// no graphics device in the stand-in
		public static int graphicsMemorySize { get { return 0; } }
		public static string graphicsDeviceName { get { return "none"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "none"; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static int graphicsPixelFillrate { get { return 0; } }
		public static int supportedRenderTargetCount { get { return 0; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		public static bool supportsVibration { get { return false; } }
	}

	// a Java object of the Android runtime; there is none here: an object stands for the Java value it was
	// made as (a constructor call, a static field, a static method's result), and Call prints the call
	public class AndroidJavaObject : IDisposable
	{
		protected string m_ClassName;
		private string m_Made;

		public AndroidJavaObject(string _ClassName, params object[] _Args)
		{
			m_ClassName = _ClassName;
			m_Made = "new " + _ClassName + "(" + string.Join(", ", _Args) + ")";
		}

		public void Call(string _MethodName, params object[] _Args)
		{
			Console.WriteLine("[AndroidJavaObject] " + m_Made + "." + _MethodName + "(" + string.Join(", ", _Args) + ")");
		}

		public ReturnType CallStatic<ReturnType>(string _MethodName, params object[] _Args)
		{
			return MadeAs<ReturnType>(m_ClassName + "." + _MethodName + "(" + string.Join(", ", _Args) + ")");
		}

		public FieldType GetStatic<FieldType>(string _FieldName)
		{
			return MadeAs<FieldType>(m_ClassName + "." + _FieldName);
		}

		// a Java object of the type asked for standing for _Made (other types: their default)
		private static T MadeAs<T>(string _Made)
		{
			if (!typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
				return default(T);
			AndroidJavaObject l_Obj = new AndroidJavaObject(typeof(T).Name);
			l_Obj.m_Made = _Made;
			return (T)(object)l_Obj;
		}

		public override string ToString()
		{
			return m_Made;
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _ClassName)
			: base(_ClassName)
		{
		}
	}
}
