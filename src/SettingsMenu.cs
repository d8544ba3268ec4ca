/*
 * Settings overlay. Start claims a new menu depth and pushes an ad page, and Exit gives both back.
 * OnGUI draws only at this depth: a back button, then a column of toggles for sound, grip side,
 * clouds, background and control size. Each toggle shows the texture for the current state and
 * flips the stored setting when clicked, so the next GUI pass shows the other texture.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour
{
	int								mMenuDepth;
	
	// Use this for initialization
	void Start ()
	{
		MainScript.mCurrentMenuDepth++;
		mMenuDepth = MainScript.mCurrentMenuDepth;
		
		MainScript.PushAdPage("SettingsMenu", true, false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Back
			Exit();
		}
	}
	
	void Exit()
	{
		MainScript.mCurrentMenuDepth--;
		Destroy(this);
		
		MainScript.PopAdPage();
	}
	
	void OnGUI()
	{
		if (MainScript.mCurrentMenuDepth != mMenuDepth)
			return;
		
		// The depth is negated so that deeper menus get lower GUI depths and draw on top of
		// shallower ones.
		GUI.depth = -MainScript.mCurrentMenuDepth;
			
		MainScript.SetGUIMatrix();
		
		// Exit button
		GUIStyle 		lstyle = new GUIStyle();
		
		if (GUI.Button(new Rect(10.0f, 10.0f + MainScript.GetLeftSideAdHeight(), 60.0f, 60.0f), MainScript.GetTextureBackButton(), lstyle))
		{
			MainScript.PlayButtonSound();
			Exit();
		}

	
		
		// After the back button the same style is reused for the toggles. Each toggle stretches
		// its texture as the background behind an empty label.
		lstyle.imagePosition = ImagePosition.ImageOnly;
		lstyle.stretchHeight = true;
		lstyle.stretchWidth = true;
		
		// Now add the different buttons
		float		lx = 70.0f;
		float		ly = MainScript.GUIHeight() * 0.25f;
		
		// Rows are 13% of the GUI height apart and start at 25%, so the fifth row spans 77% to
		// 90%.
		float		lheight = MainScript.GUIHeight() * 0.13f;
		float		lbuttondist = lheight;
		float		lwidth = 0.0f;		
		
		
		Texture2D	ltex = (Texture2D)MainScript.GetTexture(MainScript.GetPlaySound() ? "soundon_text" : "soundoff_text");
		// The width keeps the texture's aspect ratio at the row height. The cast throws if
		// GetTexture returns a texture that is not a Texture2D.
		lwidth = ltex.width * lheight / ltex.height;
		lstyle.normal.background = ltex;
		if (GUI.Button(new Rect(lx, ly, lwidth, lheight), string.Empty, lstyle))
		{
			MainScript.SetPlaySound(!MainScript.GetPlaySound());
			MainScript.PlayButtonSound();
		}
		
		
		ly += lbuttondist;
		
		// Left / right grip
		ltex = (Texture2D)MainScript.GetTexture(DataStore.GetGrabLeft() ? "grableft" : "grabright");
		lwidth = ltex.width * lheight / ltex.height;
		lstyle.normal.background = ltex;
		if (GUI.Button(new Rect(lx, ly, lwidth, lheight), string.Empty, lstyle))
		{
			MainScript.PlayButtonSound();
			DataStore.SetGrabLeft(!DataStore.GetGrabLeft());
		}
		
		ly += lbuttondist;
		
		// Clouds
		ltex = (Texture2D)MainScript.GetTexture(DataStore.GetClouds() ? "cloudson" : "cloudsoff");
		lwidth = ltex.width * lheight / ltex.height;
		lstyle.normal.background = ltex;
		if (GUI.Button(new Rect(lx, ly, lwidth, lheight), string.Empty, lstyle))
		{
			MainScript.PlayButtonSound();
			DataStore.SetClouds(!DataStore.GetClouds());
		}

		ly += lbuttondist;
		
		// Background
		ltex = (Texture2D)MainScript.GetTexture(DataStore.GetBackground() ? "backgroundon" : "backgroundoff");
		lwidth = ltex.width * lheight / ltex.height;
		lstyle.normal.background = ltex;
		if (GUI.Button(new Rect(lx, ly, lwidth, lheight), string.Empty, lstyle))
		{
			MainScript.PlayButtonSound();
			DataStore.SetBackground(!DataStore.GetBackground());
		}

		ly += lbuttondist;
		
		// Small Controls
		ltex = (Texture2D)MainScript.GetTexture(DataStore.GetSmallControls() ? "smallcontrols" : "bigcontrols");
		lwidth = ltex.width * lheight / ltex.height;
		lstyle.normal.background = ltex;
		if (GUI.Button(new Rect(lx, ly, lwidth, lheight), string.Empty, lstyle))
		{
			MainScript.PlayButtonSound();
			DataStore.SetSmallControls(!DataStore.GetSmallControls());
		}

		ly += lbuttondist;
		
		
		MainScript.ResetGUIMatrix();
	}
}
