using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scenery chooser: a row with one button per scenario of the edition. A pick opens the scenario's
/// level chooser; a scenario that is only advertised opens the full version's store page instead.
/// </summary>
public class ChooseScenery : MonoBehaviour, GScrollView.ScrollButtonClickListener
{
	const float ItemSize = 160;
	const float ItemDist = 20;
	
	GScrollView		mScrollView;
	Dictionary<GScrollView.ScrollButton, int> mButtons = new Dictionary<GScrollView.ScrollButton, int>();
	
	void Start ()
	{
		MainScript.SetPage("/start/scenery", false, false);
		
		mScrollView = gameObject.AddComponent<GScrollView>();
		
		// The row is centred vertically and scrolls sideways.
		mScrollView.SetBorderDist((MainScript.GUIHeight() - ItemSize) * 0.5f, ItemDist, ItemDist);
		mScrollView.mScrollOffset.x = ItemDist;
		
		List<GlobalSettings.Scenario> lscenarios = MainScript.GetConfig().mScenarios;
		for (int i = 0; i < lscenarios.Count; i++)
		{
			GlobalSettings.Scenario lscen = lscenarios[i];
			GScrollView.ScrollButton lbutton = mScrollView.AddButton(new Rect(i * (ItemSize + ItemDist), 0, ItemSize, ItemSize), MainScript.GetTexture(lscen.mButtonTexture), this);
			
			if (lscen.mShowLevelsDone)
			{
				GScrollView.Text ltext = new GScrollView.Text();
				ltext.mText = lscen.GetLevelsDone() + " / " + lscen.GetLevelCount();
				GUIStyle lstyle = new GUIStyle();
				lstyle.alignment = TextAnchor.UpperCenter;
				lstyle.normal.textColor = Color.white;
				lstyle.font = MainScript.GetFont25();
				ltext.mStyle = lstyle;
				ltext.mRect = new Rect(0, ItemSize - 35, ItemSize, 30);
				lbutton.mTexts.Add(ltext);
			}
			
			mButtons.Add(lbutton, i);
		}
	}
	
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
			Application.LoadLevel(MainScript.Scene_StartScreen);
	}
	
	void OnGUI()
	{
		MainScript.SetGUIMatrix();
		
		GUI.depth = 10;
		
		GUIStyle 		lstyle = new GUIStyle();
		
		if (GUI.Button(new Rect(10.0f, 10.0f + MainScript.GetLeftSideAdHeight(), 60.0f, 60.0f), MainScript.GetTextureBackButton(), lstyle))
		{
			MainScript.PlayButtonSound();
			Application.LoadLevel(MainScript.Scene_StartScreen);
		}
		
		MainScript.ResetGUIMatrix();
		GUI.depth = 0;
	}
	
	public void ScrollButtonClicked(GScrollView.ScrollButton sb)
	{
		int lid = mButtons[sb];
		GlobalSettings.Scenario lscen = MainScript.GetConfig().mScenarios[lid];
		
		MainScript.PlayButtonSound();
		
		// This edition only advertises the scenario: the full version has it.
		if (lscen.mOnlyAdvertise)
		{
			MainScript.BuyCraneMissions(lscen.mSceneChooser);
			return;
		}
		
		MainScript.mCurrentScenarioID = lid;
		Application.LoadLevel(lscen.mSceneChooser);
	}
}
