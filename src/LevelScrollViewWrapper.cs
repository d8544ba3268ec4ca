/*
 * Builds a scrollable grid of level buttons from a LevelList. The constructor loads the tile
 * textures, adds a GScrollView to the given object and sizes it from the GUI width and height. It
 * then scrolls so the last unlocked level shows near the top, and calls AddLevel once per level in
 * list order. Since AddLevel places each tile by how many buttons already exist, that call order
 * fixes every tile's position and label. The wrapper is the click listener for all its buttons,
 * and mButtons maps a clicked button back to the scene it loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelScrollViewWrapper : GScrollView.ScrollButtonClickListener
{
	/// <summary>
	/// Layout in GUI units: one column step is ItemSize plus ItemDistX, 125, and one row step is
	/// ItemSize plus ItemDistY, 130.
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
	/// Button-to-level-name map; its Count doubles as the index of the next tile AddLevel places.
	/// </summary>
	Dictionary<GScrollView.ScrollButton, string> mButtons = new Dictionary<GScrollView.ScrollButton, string>();
	LevelList mList;
	
	public LevelScrollViewWrapper(GameObject gameobject, Texture background, float backgroundwidth, float backgroundheight, LevelList llist)
	{
		mList = llist;
		mLevelLocked = (Texture)Resources.Load("textures/levellocked");
		mLevelStar0 = (Texture)Resources.Load("textures/levelstar0");
		mLevelStar1 = (Texture)Resources.Load("textures/levelstar1");
		mLevelStar2 = (Texture)Resources.Load("textures/levelstar2");
		mLevelStar3 = (Texture)Resources.Load("textures/levelstar3");
		
		mScrollView = gameobject.AddComponent<GScrollView>();
		
		mScrollView.mBackground = background;
		
		// GUIWidth is fixed at 600, so this left border comes to 100.
		float xleftborder = MainScript.GUIWidth() - 500;
		float xrightborder = ItemDistX;
		mScrollView.SetBorderDist(BorderDist+2, xleftborder, xrightborder);
		
		mScrollView.mBackgroundHeight = backgroundheight * MainScript.GUIHeight();
		mScrollView.mBackgroundWidth = backgroundwidth* MainScript.GUIWidth();
		
		int ind = 0;
		// Scans every level and keeps the highest unlocked index; stays 0 when none is unlocked or
		// the list is empty.
		for(int i=0;i<llist.GetCount();i++)
			if(llist.IsLevelUnlocked(llist.GetLevelData(i).mName))
				ind = i;
		
		// The row above the last unlocked one, so one earlier row stays visible. For example, ind
		// 9 gives row 1. Any ind from 0 to 3 gives row 0, the top.
		int row = Mathf.Max(ind / ItemsPerRow - 1, 0);
		
		// Each row moves the content up by one row step of 130, so row 1 sets the offset to the
		// top border minus 130.
		mScrollView.mScrollOffset.y = mScrollView.GetTopBottomBorderDist() - (ItemSize+ItemDistY) * row;
		
		for(int i=0;i<llist.GetCount();i++)
			AddLevel(llist.GetLevelData(i).mName);
	}
	
	void AddLevel(string name)
	{
		// Tiles fill four per row, left to right. For example the sixth level, index 5, lands in
		// row 1, column 1, at x 125 and y 130, and is labelled 2-2.
		int index = mButtons.Count;
		int row = index / ItemsPerRow;
		float ypos = row * (ItemSize+ItemDistY);
		float xpos = (index%ItemsPerRow) * (ItemSize+ItemDistX);
		
		int stars = DataStore.GetStars(name);
		
		// The star image is chosen first, then replaced by the locked image, so a locked level
		// never shows its stars.
		Texture back = GetBackTexture(stars);
		
		bool isLevelLocked = !mList.IsLevelUnlocked(name);

		if(isLevelLocked)
			back = mLevelLocked;
		
		GScrollView.ScrollButton scrollbutton = mScrollView.AddButton(new Rect(xpos, ypos, ItemSize, ItemSize), back, this);
		
		GScrollView.Text scrolltext = new GScrollView.Text();
		scrolltext.mText = ""+(index/ItemsPerRow+1)+"-"+(index%ItemsPerRow+1);
		GUIStyle style = new GUIStyle();
		style.alignment = TextAnchor.UpperCenter;
		// Locked labels are drawn in grey at 0.7 instead of white, both at 0.8 alpha.
		float col = isLevelLocked ? 0.7f : 1;
		style.normal.textColor = new Color(col, col, col, 0.8f);
		style.font = MainScript.GetFontBigDigits();
		scrolltext.mStyle = style;
		scrolltext.mRect = new Rect(-1, 15, ItemSize, ItemSize);
		scrollbutton.mTexts.Add(scrolltext);
		
		// Dictionary.Add throws if the same button object is added twice.
		mButtons.Add(scrollbutton, name);
	}
	
	public void ScrollButtonClicked(GScrollView.ScrollButton sb)
	{
		// The indexer throws for a button that AddLevel did not register here.
		string lvlName = mButtons[sb];
		
		// A click on a locked level returns before any sound or scene load, unless locked access
		// is allowed.
		if(!MainScript.AllowAccessLockedLevels() && !mList.IsLevelUnlocked(lvlName))
			return;
		
		MainScript.PlayButtonSound();
		Application.LoadLevel(lvlName);
	}
	
	Texture GetBackTexture(int stars)
	{
		// Star counts outside 0 to 3 fall through to the zero-star image.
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
