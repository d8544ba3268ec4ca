/*
 * Builds a scrollable grid of level buttons for the scenario selected in MainScript, chosen by
 * mCurrentScenarioID from the edition config. The constructor loads the tile images, adds and
 * sizes a GScrollView, and scrolls near the last unlocked level. It then adds one button per level
 * file name in scenario order, and AddLevel derives each tile's grid cell and label from that
 * order. Lock state is looked up through GetScenario on every check, not stored once. A click maps
 * the button back to its level file name and loads that scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelScrollViewWrapper2 : GScrollView.ScrollButtonClickListener
{
	/// <summary>
	/// Layout in GUI units: a column step is 110 plus 15, 125, and a row step is 110 plus 20, 130.
	/// </summary>
	const float ItemSize = 110;
	const float ItemDistX = 15;
	const float ItemDistY = 20;
	const float BorderDist = 20;
	const int ItemsPerRow = 4;
	const int UnlockNextRow = 3;
	
	Texture mLevelLocked;
	Texture mLevelStar0;
	Texture mLevelStar1;
	Texture mLevelStar2;
	Texture mLevelStar3;
	GScrollView mScrollView;
	/// <summary>
	/// Maps each button to its level file name; Count gives AddLevel the next tile index.
	/// </summary>
	Dictionary<GScrollView.ScrollButton, string> mButtons = new Dictionary<GScrollView.ScrollButton, string>();
	
	public LevelScrollViewWrapper2(GameObject gameobject, Texture background, float backgroundwidth, float backgroundheight)
	{
		mLevelLocked = (Texture)Resources.Load("textures/levellocked");
		mLevelStar0 = (Texture)Resources.Load("textures/levelstar0");
		mLevelStar1 = (Texture)Resources.Load("textures/levelstar1");
		mLevelStar2 = (Texture)Resources.Load("textures/levelstar2");
		mLevelStar3 = (Texture)Resources.Load("textures/levelstar3");
		
		mScrollView = gameobject.AddComponent<GScrollView>();
		
		mScrollView.mBackground = background;
		
		// With GUIWidth returning 600, the left border passed below is 100.
		float xleftborder = MainScript.GUIWidth() - 500;
		float xrightborder = ItemDistX;
		mScrollView.SetBorderDist(BorderDist+2, xleftborder, xrightborder);
		
		mScrollView.mBackgroundHeight = backgroundheight * MainScript.GUIHeight();
		mScrollView.mBackgroundWidth = backgroundwidth* MainScript.GUIWidth();
		
		GlobalSettings.Scenario scen = GetScenario();
		
		int ind = 0;
		// Keeps the last unlocked index across all levels; 0 if none is unlocked.
		for(int i=0;i<scen.GetLevelCount();i++)
			if(scen.IsLevelUnlocked(scen.GetLevelFileName(i)))
				ind = i;
		
		// One row above the last unlocked row. ind 9 gives 1, and ind 0 to 3 give 0, the top.
		int row = Mathf.Max(ind / ItemsPerRow - 1, 0);
		
		// Offset moves up 130 per row, e.g. row 2 gives the top border minus 260.
		mScrollView.mScrollOffset.y = mScrollView.GetTopBottomBorderDist() - (ItemSize+ItemDistY) * row;
		
		for(int i=0;i<scen.GetLevelCount();i++)
			AddLevel(scen.GetLevelFileName(i));
	}
	
	GlobalSettings.Scenario GetScenario()
	{
		// Reread on every call, so AddLevel and ScrollButtonClicked see whatever scenario ID is
		// current at that moment.
		return MainScript.GetConfig().mScenarios[MainScript.mCurrentScenarioID];
	}
	
	void AddLevel(string name)
	{
		// Index 7, the eighth level, goes to row 1, column 3, at x 375 and y 130, with label 2-4.
		int index = mButtons.Count;
		int row = index / ItemsPerRow;
		float ypos = row * (ItemSize+ItemDistY);
		float xpos = (index%ItemsPerRow) * (ItemSize+ItemDistX);
		
		int stars = DataStore.GetStars(name);
		
		Texture back = GetBackTexture(stars);
		
		// A locked level replaces the star image with the locked image, whatever its stars.
		bool isLevelLocked = !GetScenario().IsLevelUnlocked(name);
		
		if(isLevelLocked)
			back = mLevelLocked;
		
		GScrollView.ScrollButton scrollbutton = mScrollView.AddButton(new Rect(xpos, ypos, ItemSize, ItemSize), back, this);
		
		GScrollView.Text scrolltext = new GScrollView.Text();
		scrolltext.mText = ""+(index/ItemsPerRow+1)+"-"+(index%ItemsPerRow+1);
		GUIStyle style = new GUIStyle();
		style.alignment = TextAnchor.UpperCenter;
		// Locked labels use grey 0.7, unlocked ones white, both at alpha 0.8.
		float col = isLevelLocked ? 0.7f : 1;
		style.normal.textColor = new Color(col, col, col, 0.8f);
		style.font = MainScript.GetFontBigDigits();
		scrolltext.mStyle = style;
		scrolltext.mRect = new Rect(-1, 15, ItemSize, ItemSize);
		scrollbutton.mTexts.Add(scrolltext);
		
		// Adding an already-registered button would throw, because Dictionary.Add rejects
		// duplicate keys.
		mButtons.Add(scrollbutton, name);
	}
	
	public void ScrollButtonClicked(GScrollView.ScrollButton sb)
	{
		// Throws for a button not registered by AddLevel.
		string lvlName = mButtons[sb];
		
		GlobalSettings.Scenario scen = GetScenario();
		
		// Locked levels are ignored silently unless MainScript allows locked access.
		if(!MainScript.AllowAccessLockedLevels() && !scen.IsLevelUnlocked(lvlName))
			return;
		
		MainScript.PlayButtonSound();
		Application.LoadLevel(lvlName);
	}
	
	Texture GetBackTexture(int stars)
	{
		// Any count other than 0 to 3 uses the zero-star image.
		switch(stars)
		{
		case 0:
			return mLevelStar0;
		case 1:
			return mLevelStar1;
		case 2:
			return mLevelStar2;
		case 3:
			return mLevelStar3;
		}
		return mLevelStar0;
	}
}
