/*
 * Shows a modal prompt asking the player to rate the game, with three image buttons drawn over a
 * semi-transparent frame. Start raises the shared menu depth counter, keeps the new value as this
 * menu's depth and pushes an ad page. OnGUI draws only while that counter still equals this menu's
 * depth. Escape and each button end in Exit, which lowers the counter, removes the component and
 * pops the ad page, undoing what Start did.
 */
using UnityEngine;

public class RateItMenu : MonoBehaviour {
	private const float MenuTransparency = 0.6f;
	private const float MenuButtonWidth = 65f;
	
	private int mMenuDepth;

	void Start () {
		// Incrementing before reading places this menu one level above whatever opened it, for
		// example the base depth becomes base + 1.
		MainScript.mCurrentMenuDepth++;
		mMenuDepth = MainScript.mCurrentMenuDepth;

		MainScript.PushAdPage("RateItMenu", false, false);
	}

	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape)){
			Exit();
		}
	}

	void Exit() {
		MainScript.mCurrentMenuDepth--;
		Destroy(this);
		MainScript.PopAdPage();
	}
	
	void OnGUI () {
		// When another menu opens on top, the shared counter moves past this depth and the prompt
		// stops drawing until that menu closes.
		if(MainScript.mCurrentMenuDepth != mMenuDepth){
			return;
		}
		// Unity draws lower GUI.depth values in front, so negating the depth puts deeper menus on
		// top: depth 2 gives -2, in front of -1.
		GUI.depth = -MainScript.mCurrentMenuDepth;
				
		MainScript.SetGUIMatrix();

		GUI.color = new Color(1,1,1, 1);
		GUIStyle TextStyle = new GUIStyle();
		
		TextStyle.alignment = TextAnchor.UpperLeft;
		TextStyle.font = MainScript.GetAsignFont();
		
		GUI.color = Color.white;
		TextStyle.normal.textColor = Color.white;
		
		string MessageText = "If you like 101 Crane Missions help\nthis game to become more popular\nand rate it!";
		
		Texture Frame = MainScript.GetBigFrame();
		// The frame keeps its texture's aspect, flattened by 0.8. For example, a 1000x500 texture
		// gives a scale of 0.5 and a height of 530 * 0.5 * 0.8 = 212.
		float FrameScale =  (float)Frame.height / Frame.width;
		float FrameWidth = 530;
		float FrameHeight = FrameWidth*FrameScale*0.8f;
		float FrameX = (MainScript.GUIWidth() - FrameWidth) * 0.5f;
		float FrameY = 40;
		
		GUI.color = new Color(1, 1, 1, MenuTransparency);
		GUI.DrawTexture(new Rect(FrameX, FrameY, FrameWidth, FrameHeight), Frame);
		
		Texture ButtonImage1 = MainScript.GetTexture("rating/but_neverever");
		Texture ButtonImage2 = MainScript.GetTexture("rating/but_anothertime");
		Texture ButtonImage3 = MainScript.GetTexture("rating/but_ratenow");

		float ButtonHeight =  40;
		
		// Keeps the texture's aspect at height 40. For example, a 400x80 texture gives 400 * 40 / 80
		// = 200 wide.
		float Button1Width = ButtonImage1.width * ButtonHeight / ButtonImage1.height;
		float Button2Width = ButtonImage2.width * ButtonHeight / ButtonImage2.height;
		float Button3Width = ButtonImage3.width * ButtonHeight / ButtonImage3.height;
		
		// The first button row sits two button heights plus 35 above the frame's bottom edge; the
		// second row is 9 further down, below the first.
		float ButtonY = FrameY + FrameHeight - 35 - ButtonHeight * 2;
		float RightOffset = 25;
		
		GUI.color = Color.white;
		
		// The rate button is drawn 1.25 times larger, with its left edge 250 in from the frame's
		// right edge.
		if(GUI.Button(new Rect(FrameX + FrameWidth - RightOffset - 225, ButtonY, Button3Width *1.25f, ButtonHeight*1.25f), ButtonImage3, MainScript.NoStyle)){
			MainScript.RateIt();
			Exit ();
		}
		if(GUI.Button(new Rect(FrameX + RightOffset, ButtonY, Button2Width, ButtonHeight), ButtonImage2, MainScript.NoStyle)){
			Exit();
		}
		ButtonY += 9 + ButtonHeight;
		if(GUI.Button(new Rect(FrameX + RightOffset, ButtonY, Button1Width, ButtonHeight), ButtonImage1, MainScript.NoStyle)){
			// StartScreen adds this menu only while DataStore.GetShowRateItMenu() is true; this
			// button stores -1 in that state before closing.
			DataStore.SetShowRateItMenuState(-1);
			Exit();
		}	
		GUI.color = Color.white;

		MainScript.DrawShadowedGUILabel(new Rect(FrameX + 30, FrameY + 30, MainScript.GUIWidth(), 180), MessageText, TextStyle, 2);
		
		MainScript.ResetGUIMatrix();
	}	
}
