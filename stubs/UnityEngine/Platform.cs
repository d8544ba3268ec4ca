// Stand-in for the Unity engine's application, time, input, screen, saved settings and Android
// bridge (UnityEngine). Unity and the device can't run here: a host sets the input for each frame,
// and calls into Java print the class, the method and the arguments.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		WindowsEditor,
		IPhonePlayer,
		Android
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public static class Application
	{
		/// <summary>Set by Quit; the host stops when it sees it.</summary>
		public static bool QuitRequested;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static bool isLoadingLevel { get { return Engine.sPendingLevel != null; } }

		/// <summary>The level loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.sPendingLevel = name; }

		public static void Quit() { QuitRequested = true; }
	}

	/// <summary>Each frame lasts a fixed 0.02 s.</summary>
	public static class Time
	{
		public static float timeScale = 1;
		public static float time { get; private set; }
		public static float fixedTime { get { return time; } }
		public static float deltaTime { get { return 0.02f * timeScale; } }
		public static float fixedDeltaTime { get { return 0.02f; } }

		internal static void Advance() { time += 0.02f; }

		internal static void Reset()
		{
			time = 0;
			timeScale = 1;
		}
	}

	public static class Screen
	{
		public static int width = 1200;
		public static int height = 800;
	}

	public static class Input
	{
		static bool sDown, sHeld, sUp;
		static KeyCode sKeyUp;

		/// <summary>Pixels, origin bottom left.</summary>
		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && sDown; }
		public static bool GetMouseButton(int button) { return button == 0 && sHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && sUp; }
		public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && key == sKeyUp; }

		/// <summary>For the host: the mouse for the next frame.</summary>
		public static void SetMouse(Vector3 pixels, bool down, bool held, bool up)
		{
			mousePosition = pixels;
			sDown = down;
			sHeld = held;
			sUp = up;
		}

		/// <summary>For the host: a key released in the next frame.</summary>
		public static void SetKeyUp(KeyCode key) { sKeyUp = key; }

		internal static void EndFrame()
		{
			sDown = false;
			sUp = false;
			sKeyUp = KeyCode.None;
		}
	}

	/// <summary>Kept in memory and, where the host names a file, saved to it as key=value lines.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> sValues = new Dictionary<string, int>();
		static string sFile;

		/// <summary>For the host: forgets every value, then reads the file, if any, and saves to it.</summary>
		public static void UseFile(string path)
		{
			sValues.Clear();
			sFile = path;
			if (path == null || !File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path))
			{
				int at = line.IndexOf('=');
				int v;
				if (at > 0 && int.TryParse(line.Substring(at + 1), out v))
					sValues[line.Substring(0, at)] = v;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return sValues.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			sValues[key] = value;
			if (sFile == null)
				return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in sValues)
				lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(sFile, lines);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class AndroidJavaObject
	{
		protected string mClassName;

		public AndroidJavaObject(string className, params object[] args) { mClassName = className; }

		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine("device: " + mClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		/// <summary>Static fields of Java classes are objects of their own here.</summary>
		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(mClassName + "." + fieldName);
		}
	}
}
