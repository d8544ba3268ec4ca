/*
 * Runs the start screen. Start resets the shared menu depth, shows either the dev message or the
 * main menu depending on a stored flag, and may open the rate prompt on top. Update and most of
 * OnGUI act only while no submenu has raised the depth. OnGUI always draws the background, then
 * draws the sound, settings, shop, play, rate and credits buttons once mPlayIt is set. The dev
 * message overlay stays until its fade reaches zero.
 */
using UnityEngine;


public class StartScreen : MonoBehaviour  {
	public Texture mBackground;
	public Texture mPlayButton;
	public Texture mRateIt;
	public Texture mCreditsButton;

	/// <summary>
	/// This stays false while the dev message waits for OK; the main buttons are drawn only after
	/// it becomes true.
	/// </summary>
	bool mPlayIt = false;
	
	/// <summary>
	/// This is the overlay's alpha. It falls at 2 per second, so a full fade takes 0.5 seconds.
	/// </summary>
	float mDevMessageFade = 0;
	
	void Start () {
		// Submenus count up from this base value, so this screen starts with none open.
		MainScript.mCurrentMenuDepth = MainScript.BaseMenuDepth;

		if(DataStore.GetCurrentDevMessageSeen()){
			MainScript.SetPage("/start", true, false);
			mPlayIt = true;
			mDevMessageFade = 0;
		}else{
			MainScript.SetPage("/devmessage", false, false);
			mPlayIt = false;
			mDevMessageFade = 1;
		}

		// Rate IT!
		if(DataStore.GetShowRateItMenu()) {
			// RateItMenu raises the depth in its Start, so this screen's Update and buttons stand
			// aside until it exits.
			gameObject.AddComponent<RateItMenu>();
		}
	}

	
	// Update is called once per frame
	void Update () {	
		// While a submenu is open, Escape is left to that menu instead of quitting.
		if(MainScript.mCurrentMenuDepth != MainScript.BaseMenuDepth){
			return;
		}
		if(Input.GetKeyUp(KeyCode.Escape)){
			Application.Quit();
		}
		
		if(mPlayIt){
			mDevMessageFade -= Time.deltaTime * 2.0f;
		}
		
		// Clamping stops the fade at zero, which ends the overlay drawn below.
		mDevMessageFade = Mathf.Clamp01(mDevMessageFade);
	}
	
	void OnGUI(){
		// A GUI.depth of 10 keeps this screen behind submenus, which use negative depths.
		GUI.depth = 10;
		
		MainScript.SetGUIMatrix();
		
		if(mBackground != null){
			GUI.DrawTexture(new Rect(0,0,MainScript.GUIWidth(),MainScript.GUIHeight()), mBackground);
		}
		
		// The background is drawn before this check, so it stays visible behind open submenus.
		if(MainScript.mCurrentMenuDepth != MainScript.BaseMenuDepth){
			MainScript.ResetGUIMatrix();
			return;
		}
		
		GUIStyle ButtonStyle = new GUIStyle();

		if(mPlayIt){

			Texture SoundTexture = MainScript.GetPlaySound() ? MainScript.GetTextureSoundOn() : MainScript.GetTextureSoundOff();
			
			float Offset = 5;
			
			GUI.color = new Color(1,1,1,1);	

			float XPos = 10;
			// The icon column starts below the left-side ad, with rows 65 apart: YPos, YPos + 65,
			// YPos + 130.
			float YPos = 10 + MainScript.GetLeftSideAdHeight();
			
			
			if(GUI.Button(new Rect(XPos, YPos + (60+Offset)*0, 60, 60), SoundTexture, ButtonStyle)){
				MainScript.SetPlaySound(!MainScript.GetPlaySound());
				MainScript.PlayButtonSound();
			}
			
			if(GUI.Button(new Rect(XPos, YPos + (60+Offset)*1, 60, 60), MainScript.GetTextureSettings(), ButtonStyle)){
				MainScript.PlayButtonSound();
				gameObject.AddComponent<SettingsMenu>();
			}
			if(MainScript.GetConfig().mBuyMenu){ 
				if(MainScript.IsBillingSupported() && !BuyMenu.BoughtEverything()){
					if(GUI.Button(new Rect(XPos, YPos + (60+Offset)*2, 60, 60), MainScript.GetTextureShop(), ButtonStyle)){
						MainScript.PlayButtonSound();
						gameObject.AddComponent<BuyMenu>();
					}
				}
			}
			
			float Width = 120;
			
			// The play button is a 120-unit square centered on the screen.
			if(GUI.Button(new Rect(MainScript.GUIWidth()*0.5f - Width*0.5f, MainScript.GUIHeight()*0.5f-Width*0.5f, Width, Width), mPlayButton, ButtonStyle)){
				MainScript.PlayButtonSound();
				Application.LoadLevel(MainScript.Scene_SceneryChooser);
			}				
			
			float ButtonW = 120;
			float ButtonH = 50;
			if(MainScript.ShowRateIt() && GUI.Button(new Rect(20, MainScript.GUIHeight()-ButtonH-5, ButtonW, ButtonH), mRateIt,ButtonStyle)){
				MainScript.PlayButtonSound();
				MainScript.RateIt();
			}
			
			float ButtonW2 = 140;
			float ButtonH2 = 50;
			if(mCreditsButton != null && GUI.Button(new Rect(MainScript.GUIWidth()-20 - ButtonW2, MainScript.GUIHeight()-ButtonH2-5, ButtonW2, ButtonH2), mCreditsButton,ButtonStyle)){
				MainScript.PlayButtonSound();
				Application.LoadLevel("creditsscene");
			}
		}
		
		// The dev message lies on top while it fades; OK marks it seen and starts the fade.
		if(mDevMessageFade > 0){
			float MessageW = 500;
			float MessageH = 250;
			float MessageX = (MainScript.GUIWidth() - MessageW) * 0.5f;
			float MessageY = (MainScript.GUIHeight() - MessageH) * 0.5f;
			
			GUI.color = new Color(1,1,1,mDevMessageFade);
			GUI.DrawTexture(new Rect(MessageX, MessageY, MessageW, MessageH), MainScript.GetTexture("devmessage"));
			GUI.color = new Color(1,1,1,1);
			
			// OK is offered only before play is enabled; during the fade the message is visible
			// but has no button.
			if(!mPlayIt && GUI.Button(new Rect(MessageX + (MessageW - 60) * 0.5f, MessageY + MessageH - 65, 60, 60), MainScript.GetOKButton(), ButtonStyle)){
				MainScript.PlayButtonSound();
				DataStore.SetCurrentDevMessageSeen(true);
				MainScript.SetPage("/start", true, false);
				mPlayIt = true;
			}
		}
		
		MainScript.ResetGUIMatrix();
	}	
}
