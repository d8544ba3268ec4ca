// The console example: it plays the Unity engine's part for the game's scripts, on the engine
// stand-in in stubs/. It makes the boot scene, builds each scene the game loads, runs the frames,
// feeds clicks and keys read from standard input, and prints what a frame drew.
using System;
using UnityEngine;

public static class Program
{
	public const string PrefsFile = "playerprefs.txt";

	public static void Main(string[] args)
	{
		PlayerPrefs.UseFile(PrefsFile);
		Boot(args.Length > 0 ? (MainScript.GameEdition)Enum.Parse(typeof(MainScript.GameEdition), args[0]) : MainScript.GameEdition.CraneMissions_Full);
		string line;
		while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
			Command(line);
	}

	/// <summary>Makes the boot scene and runs its first frame, which loads the start scene.</summary>
	public static void Boot(MainScript.GameEdition edition)
	{
		Engine.Reset();
		Engine.SceneBuilder = BuildScene;
		new GameObject("Main").AddComponent<MainScript>().mEdition = edition;
		Engine.RunFrame();
	}

	public static void BuildScene(string name)
	{
		Console.WriteLine("scene: " + name);
		if (name == MainScript.Scene_StartScreen)
		{
			StartScreen start = new GameObject("StartScreen").AddComponent<StartScreen>();
			start.mBackground = Blank("background", 1200, 800);
			start.mPlayButton = Blank("playbutton", 120, 120);
			start.mRateIt = Blank("rateit", 120, 50);
			start.mCreditsButton = Blank("credits", 140, 50);
		}
		else if (name == MainScript.Scene_SceneryChooser)
		{
			new GameObject("ChooseScenery").AddComponent<ChooseScenery>();
		}
		else if (MainScript.GetConfig().mScenarios.Exists(s => s.mSceneChooser == name))
		{
			ChooseLevel choose = new GameObject("ChooseLevel").AddComponent<ChooseLevel>();
			choose.mBackgroundTexture = Blank("levelbackground", 600, 800);
			choose.mBackGroundWidth = 1;
			choose.mBackGroundHeight = 1.5f;
		}
	}

	static Texture Blank(string name, int width, int height)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	/// <summary>Runs one command: click X Y, drag X1 Y1 X2 Y2, key escape, frames N or screen. X and
	/// Y are GUI units: the 600 wide layout, y down. The mouse first moves there for a frame, as a
	/// hand would.</summary>
	public static void Command(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		switch (w[0])
		{
		case "click":
			Mouse(float.Parse(w[1]), float.Parse(w[2]), false, false, false);
			Mouse(float.Parse(w[1]), float.Parse(w[2]), true, true, false);
			Mouse(float.Parse(w[1]), float.Parse(w[2]), false, false, true);
			break;
		case "drag":
			float x1 = float.Parse(w[1]), y1 = float.Parse(w[2]), x2 = float.Parse(w[3]), y2 = float.Parse(w[4]);
			Mouse(x1, y1, false, false, false);
			Mouse(x1, y1, true, true, false);
			for (int i = 1; i <= 10; i++)
				Mouse(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10, false, true, false);
			Mouse(x2, y2, false, false, true);
			break;
		case "key":
			if (w[1] == "escape")
				Input.SetKeyUp(KeyCode.Escape);
			Engine.RunFrame();
			break;
		case "frames":
			for (int i = int.Parse(w[1]); i > 0 && !Application.QuitRequested; i--)
				Engine.RunFrame();
			break;
		case "screen":
			Engine.RunFrame();
			float scale = Screen.width / MainScript.GUIWidth();
			foreach (GUIEntry e in GUI.Drawn)
				Console.WriteLine(string.Format("{0} {1:0.#} {2:0.#} {3:0.#} {4:0.#} {5}", e.Kind, e.Rect.x / scale, e.Rect.y / scale, e.Rect.width / scale, e.Rect.height / scale, e.Content));
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
	}

	static void Mouse(float x, float y, bool down, bool held, bool up)
	{
		float scale = Screen.width / MainScript.GUIWidth();
		Input.SetMouse(new Vector3(x * scale, Screen.height - y * scale, 0), down, held, up);
		Engine.RunFrame();
	}
}
