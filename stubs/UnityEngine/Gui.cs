// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine). Unity can't run here: nothing
// is drawn; each frame's buttons, labels and textures are recorded in GUI.Drawn for a host to show.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter
	}

	public enum ImagePosition
	{
		ImageOnly
	}

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public Font font;
		public ImagePosition imagePosition;
		public bool stretchHeight;
		public bool stretchWidth;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			normal.textColor = other.normal.textColor;
			normal.background = other.normal.background;
			alignment = other.alignment;
			font = other.font;
			imagePosition = other.imagePosition;
			stretchHeight = other.stretchHeight;
			stretchWidth = other.stretchWidth;
		}
	}

	/// <summary>One thing drawn: its kind, its rect in screen pixels (y down) and its texture name or
	/// text.</summary>
	public class GUIEntry
	{
		public string Kind;
		public Rect Rect;
		public string Content;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static int depth;

		/// <summary>What the last frame drew, in drawing order.</summary>
		public static readonly List<GUIEntry> Drawn = new List<GUIEntry>();

		static bool sClickUsed;

		internal static void BeginFrame()
		{
			Drawn.Clear();
			sClickUsed = false;
		}

		internal static void BeginCall()
		{
			matrix = Matrix4x4.identity;
			color = Color.white;
			depth = 0;
		}

		/// <summary>True, once a frame, when this frame's mouse-up falls inside the drawn rect.</summary>
		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return Button(Record("button", position, image == null ? null : image.name));
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			string content = text.Length == 0 && style.normal.background != null ? style.normal.background.name : text;
			return Button(Record("button", position, content));
		}

		public static bool Button(Rect position, string text)
		{
			return Button(Record("button", position, text));
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("label", position, text);
		}

		public static void Label(Rect position, string text)
		{
			Record("label", position, text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("texture", position, image == null ? null : image.name);
		}

		static Rect Record(string kind, Rect r, string content)
		{
			Vector3 a = matrix.MultiplyPoint(new Vector3(r.xMin, r.yMin, 0));
			Vector3 b = matrix.MultiplyPoint(new Vector3(r.xMax, r.yMax, 0));
			Rect screen = new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
			GUIEntry e = new GUIEntry();
			e.Kind = kind;
			e.Rect = screen;
			e.Content = content;
			Drawn.Add(e);
			return screen;
		}

		static bool Button(Rect screen)
		{
			Vector3 m = Input.mousePosition;
			if (sClickUsed || !Input.GetMouseButtonUp(0) || !screen.Contains(new Vector2(m.x, Screen.height - m.y)))
				return false;
			sClickUsed = true;
			return true;
		}
	}
}
