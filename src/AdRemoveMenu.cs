/*
 * Shows a small modal prompt with a cancel button and a remove-ads buy button, centred on the GUI
 * surface. Start claims a new menu depth and pushes an ad page, and Quit gives both back. OnGUI
 * draws only while this menu is the topmost depth. Escape, cancel and buy all end in Quit.
 */
using UnityEngine;

public class AdRemoveMenu : MonoBehaviour
{
	int								mMenuDepth;
	
	// Use this for initialization
	void Start ()
	{
		MainScript.mCurrentMenuDepth++;
		// The stored depth lets OnGUI skip drawing once another menu has raised the shared depth
		// above this one.
		mMenuDepth = MainScript.mCurrentMenuDepth;
		
		MainScript.PushAdPage("AdRemoveMenu", false, false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Back
			Quit();
		}
	}
	
	void Quit()
	{
		MainScript.mCurrentMenuDepth--;
		Destroy(this);
		
		MainScript.PopAdPage();
	}
	
	void OnGUI()
	{
		if (MainScript.mCurrentMenuDepth != mMenuDepth)
			return;
		
		MainScript.SetGUIMatrix();

		// Exit button
		GUIStyle 		lstyle = new GUIStyle();

		float		lbuyheight = 100.0f;

		Texture		lbuytex = MainScript.GetTexture("removeadsbutton");
		Texture		lcancel = MainScript.GetTexture("cancelbutton");
		
		float		lcancelwidth = 90.0f;
		float		lbuttonxdist = 20.0f;
		float		lbuywidth = 250.0f;
		
		float		ltotalwidth = lcancelwidth + lbuttonxdist + lbuywidth;
		
		// The button pair is centred as one block 90 + 20 + 250 = 360 units wide; for example, a
		// GUI width of 960 would put the left edge at lx = 300.
		float		lx = (MainScript.GUIWidth() - ltotalwidth) * 0.5f;
		float		ly = MainScript.GUIHeight() * 0.5f;
		
		
		if (GUI.Button(new Rect(lx, ly - lcancelwidth * 0.5f, lcancelwidth, lcancelwidth), lcancel, lstyle))
		{
			MainScript.PlayButtonSound();
			
			// Back
			Quit();
		}
		
		// The buy button starts 20 units right of the cancel button, and each button subtracts
		// half its own height from ly so both are vertically centred on the same line.
		if (GUI.Button(new Rect(lx + lcancelwidth + lbuttonxdist, ly - lbuyheight * 0.5f, lbuywidth, lbuyheight), lbuytex, lstyle))
		{
			BuyMenu.Article_AdRemover.GetInstance().Buy();
			
			MainScript.PlayButtonSound();
			
			Quit();
			
		}

		MainScript.ResetGUIMatrix();
	}
}
