// Stand-in for the Unity engine's assets, meshes, rendering and sound (UnityEngine). Unity can't run
// here: nothing is drawn and no sound is heard; a played clip prints a line with its name.
using System;
using System.IO;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class AudioClip : Object
	{
	}

	public class Font : Object
	{
	}

	public class Material : Object
	{
	}

	public class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];

		public Bounds bounds { get; private set; }
		public Vector2[] uv;
		public Color[] colors;
		public int[] triangles = new int[0];

		public Vector3[] vertices
		{
			get { return mVertices; }
			set { mVertices = value; RecalculateBounds(); }
		}

		public int vertexCount { get { return mVertices.Length; } }

		public void RecalculateBounds() { bounds = Bounds.FromPoints(mVertices); }

		/// <summary>Nothing is lit here, so there are no normals to compute.</summary>
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public Material material;

		public Material sharedMaterial { get { return material; } }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float pitch = 1;
		public float volume = 1;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("sound: " + (clip == null ? "(no clip)" : clip.name) + " playing on " + name);
		}

		public void Stop() { isPlaying = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Console.WriteLine("sound: " + (clip == null ? "(no clip)" : clip.name));
		}
	}

	public static class Graphics
	{
		/// <summary>Draws nothing: there is no renderer here.</summary>
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
	}

	/// <summary>Loads from the Resources folder next to the running program: a PNG gives a
	/// Texture2D of its size, a WAV an AudioClip, anything else null.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".png"))
			{
				byte[] header = new byte[24];
				using (FileStream s = File.OpenRead(file + ".png"))
					s.ReadExactly(header, 0, header.Length);
				Texture2D t = new Texture2D(BigEndian(header, 16), BigEndian(header, 20));
				t.name = path;
				return t;
			}
			if (File.Exists(file + ".wav"))
			{
				AudioClip clip = new AudioClip();
				clip.name = path;
				return clip;
			}
			return null;
		}

		static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
	}
}
