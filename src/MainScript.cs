/*
 * Persistent game controller whose static members serve the whole program. It holds the edition
 * config, a sound setting saved in PlayerPrefs and lazily loaded fonts, textures and clips. It
 * also scales GUI drawing to a 600-wide virtual canvas and wraps billing and ad plugin calls.
 * Awake must run first: it sets mThis, which GetConfig and GetEdition read, preloads assets and
 * keeps the object alive across scenes. Start refreshes purchase state, sets the ad flag and loads
 * the start scene. After that, each Update drains pending billing updates, refreshes the matching
 * article and notifies registered listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainScript : MonoBehaviour 
{
	public enum GameEdition
	{
		CraneMissions_Full,
		CraneMissions_Lite,
		BuildingGame
	};
	
	public const float SoundUpdateIntervall = 0.0333f;
	/// <summary>
	/// PlayerPrefs key for the sound flag, stored as 1 for on and 0 for off.
	/// </summary>
	private const string PlaySoundKey = "PlaySound2";
	
	static float LastInterstitialTime = 0;
	
	public static string Scene_StartScreen = "startscene";
	public static string Scene_SceneryChooser = "choosescene";
	
	public const int BaseMenuDepth = 10;
	
	public GameEdition mEdition;
	/// <summary>
	/// Set in Awake; until then GetConfig returns null and GetEdition throws a
	/// NullReferenceException.
	/// </summary>
	static MainScript mThis;
	
	static bool mShowAds;
	static bool mSound = true;
	
	/// <summary>
	/// Index into the edition's scenario list used by GetScenario; -1 until a scenario is chosen.
	/// </summary>
	public static int mCurrentScenarioID = -1;
	
	public static bool mShowedPrototypeWarning = false;
	
	static Font mFont15;
	static Font mFont20;
	static Font mFont25;
	static Font mFont30;
	static Font mAsignFont;
	static Font mFontBigDigits;
	
	static AudioClip mButtonClip;
	static AudioClip mFiveClockTickClip;
	static AudioClip mDrop1Clip;
	static AudioClip mDrop2Clip;
	
	static AudioClip mLooseClip;
	static AudioClip mWin1Clip;
	static AudioClip mWin2Clip;
	static AudioClip mContinueClip;
	
	static AudioClip mExplodeClip;
	static AudioClip mWaterSplashClip;
	static AudioClip mLeaveWaterClip;
	
	static Object mExplodePrefab;
	
	public static GUIStyle NoStyle = new GUIStyle();
	
	static AndroidJavaObject mJava;
	
	static int mRandomExtraSeconds;
	
	/// <summary>
	/// Texture cache keyed by the full resource path, created on the first GetTexture call.
	/// </summary>
	static Dictionary<string, Texture> mTextures;
	
	/// <summary>
	/// A set, so a listener added twice is still notified once per update.
	/// </summary>
	static HashSet<PurchaseUpdateListener> mPurchaseUpdateListener = new HashSet<PurchaseUpdateListener>();
	
	static float mPhysicsTimeScale = 1;
	
	public static int mCurrentMenuDepth;
	
	/// <summary>
	/// Matrix saved by SetGUIMatrix and restored by ResetGUIMatrix.
	/// </summary>
	static Matrix4x4 mOrigGUI = new Matrix4x4();
	
	static Stack<PageSetting> mPageAdSettingStack = new Stack<PageSetting>();
	
	struct PageSetting
	{
		public PageSetting(string page, bool allowads, bool dontRemoveAds)
		{
			mPage = page;
			mAllowAds = allowads;
			mDontRemoveAds = dontRemoveAds;
		}
		
		public string mPage;
		public bool mAllowAds;
		public bool mDontRemoveAds;
	}
	
	void Awake()
	{
		// Fonts, clips and textures are loaded here into the static caches, so later getter calls
		// return them without loading.
		GUICreator.Init();

		GetFont15();
		GetFont20();
		GetFont25();
		mThis = this;
		GetFont30();
		GetAsignFont();

		GetExplodeClip();
		GetExplodePrefab();

		GetFontBigDigits();

		mButtonClip = (AudioClip)Resources.Load("sounds/button");
		// A missing key reads as 1, so sound starts on by default.
		mSound = PlayerPrefs.GetInt(PlaySoundKey, 1) == 1;

		// Keeps this object, and with it mThis, alive through the scene load that Start begins.
		DontDestroyOnLoad(transform.gameObject);

		GetTextureSoundOn();
		GetTextureSoundOff();

		mRandomExtraSeconds = (int)(Random.value*1000);

		mPhysicsTimeScale = 1.0f;
	}

    public static GlobalSettings.Scenario GetScenario()
    {
        return GetConfig().mScenarios[mCurrentScenarioID];
    }

    public static GlobalSettings.EditionConfig GetConfig()
    {
        // Null before Awake; callers that use the result directly, such as enableAdUnit and
        // ShowRateIt, rely on Awake having run.
        if (mThis == null)
            return null;

        return GlobalSettings.GetEditionConfig (mThis.mEdition);
    }

	void OnGUI()
	{
	}
	
	public static GameEdition GetEdition()
	{
		return mThis.mEdition;
	}
	
	public static float GetPhysicsTimeScale()
	{
		return mPhysicsTimeScale;
	}

    public static bool AllowAccessLockedLevels () {
        // Returning false makes the level wrappers ignore clicks on locked levels.
        return false;
    }
	
	public static bool ShowFPS () {
		return GlobalSettings.IsTestMode ();
	}
	
	public static void DrawGUILabel(Rect position, string text, GUIStyle style) 
	{
		//Fix for 0.6 engine bug
		if(Application.isLoadingLevel)
			return;
		
		GUI.Label(position, text, style);
	}
	
	public static void DrawShadowedGUILabel(Rect position, string text, GUIStyle style, float offset) 
	{	
		//Fix for 0.6 engine bug
		if(Application.isLoadingLevel)
			return;
			
		// Copies the style, so turning the shadow black leaves the caller's style unchanged.
		GUIStyle shadowStyle = new GUIStyle(style);
		shadowStyle.normal.textColor = Color.black;
			
		// The black copy is drawn first, shifted down-right by offset, so the normal label lands
		// on top; position is a struct copy, so the caller's Rect is not moved.
		position.x += offset;
		position.y += offset;
		
		GUI.Label(position, text, shadowStyle);
		
		position.x -= offset;
		position.y -= offset;
		
		GUI.Label(position, text, style);
	}
	
	void Start()
	{
        // Bought states are refreshed before deciding on ads, so an earlier ad-remover purchase
        // turns ads off at startup.
        foreach (BuyMenu.Article a in BuyMenu.mArticleList) {
            a.UpdateBoughtState ();
        }
        enableAdUnit (!BuyMenu.Article_AdRemover.GetInstance ().IsBought ());

		Application.LoadLevel (Scene_StartScreen);
	}
	
	void Update()
	{
		// Drains every pending billing update each frame; ids with no matching article are popped
		// and dropped.
		while (HasUpdatedShopItem()) 
		{
			string itemid = PopLastUpdatedShopItem();
			if(!BuyMenu.mArticleDictionary.ContainsKey(itemid))
			{
				continue;
			}
			BuyMenu.Article a = BuyMenu.mArticleDictionary[itemid];
			a.UpdateBoughtState();

			if(a.IsBought())
			{
                TrackEvent("Purchase", "Bought", itemid, 0);
				a.Enable(); //Enable now if it is bought!
			}
			// Each listener hears about every known article update, bought or not; adding or
			// removing listeners inside PurchaseUpdated would throw, because a HashSet can't
			// change during foreach.
			foreach(PurchaseUpdateListener l in mPurchaseUpdateListener)
			{
				l.PurchaseUpdated(a);
			}
		}
	}
	
	public static void DoSoundButton(float transp)
	{
		// The icon shows the current state. The sound plays after the toggle, so switching on
		// plays the click and switching off is silent.
		Texture tex = GetPlaySound() ? GetTextureSoundOn() : GetTextureSoundOff();
		GUI.color = new Color(1, 1, 1, transp);
		
		Rect texrect = new Rect(10, 10, 60, 60);
		
		if(GUI.Button(texrect, tex, NoStyle))
		{
			SetPlaySound(!GetPlaySound());
			PlayButtonSound();
		}
	}
	
	public static Texture GetTexture(string texturename)
	{
		if(mTextures == null)
		{
			mTextures = new Dictionary<string, Texture>();
		}
		string resname = "textures/" + texturename;
		// A failed load caches null under the key, and later calls return that null without
		// retrying.
		if(!mTextures.ContainsKey(resname))
		{
			mTextures.Add(resname, (Texture)Resources.Load(resname));
		}
		
		return mTextures[resname];
	}
	
	public static Texture GetRateItButton()
	{
		return GetTexture("menu/ratebutton");
		
	}
	
	public static Texture GetTextureBlack()
	{
		return GetTexture("menu/blacksquare");
	}
	
	public static Texture GetBigFrame()
	{
		return GetTexture("menu/bigframe");
	}
	
	public static Texture GetSmallFrame()
	{
		return GetTexture("menu/smallframe");
	}
	
	public static Texture GetTextureCraneMissionsAd()
	{
		return GetTexture("cranemissionsad");
	}
	
	public static Texture GetContinueButton()
	{
		return GetTexture("menu/but_continue");
	}
	
	public static Texture GetNextButton()
	{
		return GetTexture("menu/but_next");
	}
	
	public static Texture GetMenuButton()
	{
		return GetTexture("menu/but_menu");
	}
	
	public static Texture GetOKButton()
	{
		return GetTexture("menu/but_ok");
	}
	
	public static Texture GetRetryButton()
	{
		return GetTexture("menu/but_retry");
	}
	
	public static Texture GetTextureNewRecord()
	{
		return GetTexture("menu/newrecord");
	}
	
	public static Texture GetTextureBigStar()
	{
		return GetTexture("menu/star");
	}
	
	public static Texture GetTextureCancel()
	{
		return GetTexture("cancelbutton");
	}
	
	public static Texture GetTextureSettings()
	{
		return GetTexture("settings");
	}
	
	public static Texture GetTextureBackButton()
	{
		return GetTexture("backbutton");
	}
	
	public static Texture GetTexturePause()
	{
		return GetTexture("pause");
	}
	
	public static Texture GetTextureShop()
	{
		return GetTexture("shopbutton");
	}
	
	public static Texture GetTextureSoundOn()
	{
		return GetTexture("soundon");
	}
	
	public static Texture GetTextureSoundOff()
	{
		return GetTexture("soundoff");
	}
	
	public static AudioClip GetPauseContinueClip()
	{
		// Clip getters reload while the cached value is null, so unlike GetTexture a failed load
		// is retried on the next call.
		if(mContinueClip == null)
			mContinueClip = (AudioClip)Resources.Load("sounds/pausecontinue");
		return mContinueClip;
	}
	
	public static Object GetExplodePrefab()
	{
		if(mExplodePrefab == null)
			mExplodePrefab = Resources.Load("prefabs/Exploding");
		return mExplodePrefab;
	}
	
	public static AudioClip GetExplodeClip()
	{
		if(mExplodeClip == null)
			mExplodeClip = (AudioClip)Resources.Load("sounds/explode");
		return mExplodeClip;
	}
	
	public static AudioClip GetWaterSplashSound()
	{
		if(mWaterSplashClip == null)
			mWaterSplashClip = (AudioClip)Resources.Load("sounds/water_splash");
		return mWaterSplashClip;
	}
	
	public static AudioClip GetLeaveWaterSound()
	{
		if(mLeaveWaterClip == null)
			mLeaveWaterClip = (AudioClip)Resources.Load("sounds/outofwater");
		return mLeaveWaterClip;
	}
	
	public static AudioClip GetFiveClockTickClip()
	{
		if(mFiveClockTickClip == null)
			mFiveClockTickClip = (AudioClip)Resources.Load("sounds/5clockticks");
		return mFiveClockTickClip;
	}
	
	public static AudioClip GetDrop1Clip()
	{
		if(mDrop1Clip == null)
			mDrop1Clip = (AudioClip)Resources.Load("sounds/drop1");
		return mDrop1Clip;
	}
	
	public static AudioClip GetDrop2Clip()
	{
		if(mDrop2Clip == null)
			mDrop2Clip = (AudioClip)Resources.Load("sounds/drop2");
		return mDrop2Clip;
	}
	
	public static AudioClip GetLooseClip()
	{
		if(mLooseClip == null)
			mLooseClip = (AudioClip)Resources.Load("sounds/loose");
		return mLooseClip;
	}
	
	public static AudioClip GetWin1()
	{
		if(mWin1Clip == null)
			mWin1Clip = (AudioClip)Resources.Load("sounds/win1");
		return mWin1Clip;
	}
	
	public static AudioClip GetWin2()
	{
		if(mWin2Clip == null)
			mWin2Clip = (AudioClip)Resources.Load("sounds/win2");
		return mWin2Clip;
	}
	
	public static void PlayButtonSound()
	{
		// Reloads the button clip if missing, and plays it at the world origin only while sound is
		// on.
		if(mButtonClip == null)
			mButtonClip = (AudioClip)Resources.Load("sounds/button");
		if(mSound && mButtonClip != null)
			AudioSource.PlayClipAtPoint(mButtonClip, Vector3.zero);
	}
	
	public static bool GetPlaySound()
	{
		return mSound;
	}
	
	public static void SetPlaySound(bool v)
	{
		mSound = v;
		// Persists the choice so Awake restores it on the next launch.
		PlayerPrefs.SetInt(PlaySoundKey, v ? 1 : 0);
	}
	
	public static void enableAdUnit(bool v)
	{
		mShowAds = v;
		// Only enabling ads reads the config's interstitial ID, which needs Awake to have run;
		// disabling just clears the flag.
		if (v)
			CalnevioPlugin.SetInterstitial_AdUnitID (GetConfig ().mInterstitialID);
	}
	
	public static float GUIWidth()
	{
		// Virtual canvas width; GUIHeight scales it by the screen aspect, so a 1200 by 800 screen
		// gives a height of 400.
		return 600;
	}
	
	public static Font GetFont15()
	{
		if(mFont15 == null)
		{
			mFont15 = (Font) Resources.Load("fonts/Font15");
		}
		
		return mFont15;
	}
	
	public static Font GetFont20()
	{
		if(mFont20 == null)
		{
			mFont20 = (Font) Resources.Load("fonts/Font20");
		}
		
		return mFont20;
	}
	
	public static Font GetFont25()
	{
		if(mFont25 == null)
		{
			mFont25 = (Font) Resources.Load("fonts/Font25");
		}
		
		return mFont25;
	}
	
	public static Font GetAsignFont()
	{
		if(mAsignFont == null)
		{
			mAsignFont = (Font) Resources.Load("fonts/asignfont");
		}
		
		return mAsignFont;
	}
	
	public static Font GetFont30()
	{
		if(mFont30 == null)
		{
			mFont30 = (Font) Resources.Load("fonts/Font30");
		}
		
		return mFont30;
	}
	
	public static Font GetFontBigDigits()
	{
		if(mFontBigDigits == null)
		{
			mFontBigDigits = (Font) Resources.Load("fonts/FontBigDigits");
		}
		
		return mFontBigDigits;
	}
	
	public static float GUIHeight()
	{
		return GUIWidth() / Screen.width * Screen.height;
	}
	
	public static void SetGUIMatrix()
	{
		// On a 1200-pixel-wide screen the scale is 2; using the same scale for x and y keeps the
		// aspect ratio.
		float scale = Screen.width / GUIWidth();
		Matrix4x4 matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, new Vector3(scale, scale, 1));
		
		// Only one matrix is saved, so each call should be paired with ResetGUIMatrix before
		// SetGUIMatrix is called again, or the earlier saved matrix is overwritten.
		mOrigGUI = GUI.matrix;
		GUI.matrix = matrix;
	}
	
	public static void ResetGUIMatrix()
	{
		GUI.matrix = mOrigGUI;
	}
	
	public static bool ShowRateIt()
	{
		// A total of 13 stars is the lowest that passes, and the config flag must also be set.
		return DataStore.GetTotalStars() > 12 && GetConfig().mShowRateButton;
	}
	
	public void QuitPlaying()
	{
	}
	
	public static void ConsiderFullscreenAd()
	{
		// An interstitial is shown only while ads are enabled and the edition config allows
		// interstitials.
		if (mShowAds && GetConfig().mShowInterstitials)
		{	
            CalnevioPlugin.ShowInterstitial();
		}
	}
	
	public static void SetPage(string page, bool allowads, bool dontremovead)
	{
	}
	
	public static void PushAdPage(string page, bool allowads, bool dontremovead)
	{
	}
	
	public static void PopAdPage()
	{
	}

	public static bool IsAdShown()
	{	
		return false;
	}
	
	public static float GetAdWidth()
	{
		return 0.0f;
	}
	
	public static float GetLeftSideAdHeight()
	{
		return 0;
	}
	
	public static float GetRightSideAdHeight()
	{
		return 0;
	}
	
	public static void TrackEvent(string category, string action, string label, int value)
	{
	}
	
	public static void DisplayBuildingGameOnPlayStore()
	{
		string url = "market://details?id=com.calnevio.buildinggame";
        CalnevioPlugin.Start_URI_Intent(url);
	}
	
	public static void DisplayCraneMissionsFullOnPlayStore(string adidentifier)
	{
		string packageName = "com.calnevio.cranemissions";
		string storeUrl;
		string referrer = "&referrer=utm_source%3Dbuildinggame%26utm_medium%3Dapp%26utm_content%3D";
		
		// adidentifier is appended as is, unescaped, at the end of the referrer value.
		referrer += adidentifier;
		
		storeUrl = "market://details?id=" + packageName + referrer; 
        CalnevioPlugin.Start_URI_Intent(storeUrl);
	}
	
	public static void RateIt()
	{
		// Stores the rate-it menu state as 1 before opening the store page.
		DataStore.SetShowRateItMenuState (1);

		DisplayBuildingGameOnPlayStore();
	}

	public static void ExportPreferences()
	{
		CalnevioPlugin.ExportApplicationPreferences ();
	}
	
	public static void BuyCraneMissions(string adidentifier)
	{
		DisplayCraneMissionsFullOnPlayStore(adidentifier);
	}
	
	//SHOP
	
	public static void RestoreShopItems()
	{
		Billing.Restore();
	}
	
	/// <summary>
	/// The billing wrappers below pass straight through to Billing; Update uses the two private
	/// ones to drain its queue.
	/// </summary>
	static bool HasUpdatedShopItem()
	{
		return Billing.HasUpdatedItem();
	}
	
	static string PopLastUpdatedShopItem()
	{
		return Billing.PopUpdatedItem();
	}
	
	public static bool IsShopItemBought(string itemid)
	{
		return Billing.IsBought(itemid);
	}
	
	public static bool IsBillingSupported()
	{
		return Billing.IsSupported();
	}
	
	public static void PurchaseShopItem(string itemid)
	{
		Billing.Purchase(itemid);
	}
	
	/// <summary>
	/// Implemented by anything that must react when Update processes a billing change for an
	/// article.
	/// </summary>
	public interface PurchaseUpdateListener
	{
		void PurchaseUpdated(BuyMenu.Article article);
	}
	
	public static void AddPurchaseUpdateListener(PurchaseUpdateListener l)
	{
		// Set semantics make adding a registered listener, or removing an unknown one, do nothing.
		mPurchaseUpdateListener.Add(l);
	}
	
	public static void RemovePurchaseUpdateListener(PurchaseUpdateListener l)
	{
		mPurchaseUpdateListener.Remove(l);
	}
}
