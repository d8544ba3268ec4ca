/*
 * Level-selection scene. Start resets the time scale, sets the ad page named after the current
 * scenario and builds the level scroll view. Escape or the back button loads the scenery chooser
 * scene.
 */
using UnityEngine;

public class ChooseLevel : MonoBehaviour
{
	public Texture			mBackgroundTexture;
	public float			mBackGroundHeight;
	public float			mBackGroundWidth;
	
	LevelScrollViewWrapper2		mLevelChooser;
	
	static ChooseLevel()
	{
	}
	
	void Start ()
	{
		// Time.timeScale persists across scene loads, so it is reset here so that this scene runs
		// at normal speed.
		Time.timeScale = 1.0f;
		
		string ladpagename = GetAdPageName();
		MainScript.SetPage(ladpagename, false, false);
		
		mLevelChooser = new LevelScrollViewWrapper2(gameObject, mBackgroundTexture, mBackGroundWidth, mBackGroundHeight);
	}
	
	public static string GetAdPageName()
	{
		return "/start/scenery/" + MainScript.GetScenario().mSceneChooser;
	}
	
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
			Application.LoadLevel(MainScript.Scene_SceneryChooser);
	}
	
	void OnGUI()
	{
		MainScript.SetGUIMatrix();
		
		// A higher GUI.depth is drawn behind GUI with a lower depth. The value is put back to 0
		// after the back button.
		GUI.depth = 10;
		
		GUIStyle 		lstyle = new GUIStyle();
		
		if (GUI.Button(new Rect(10.0f, 10.0f + MainScript.GetLeftSideAdHeight(), 60.0f, 60.0f), MainScript.GetTextureBackButton(), lstyle))
		{
			MainScript.PlayButtonSound();
			Application.LoadLevel(MainScript.Scene_SceneryChooser);
		}
		
		MainScript.ResetGUIMatrix();
		GUI.depth = 0;
	}
}
