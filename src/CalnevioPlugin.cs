/*
 * Wraps a Java-side plugin object and an AdMob interstitial behind static methods, so callers need
 * no instance. Initialize creates the Java object once from the current Unity activity, and the
 * URI-intent and preference-export calls forward to it. For ads, SetInterstitial_AdUnitID stores
 * the unit ID and loads an ad. ShowInterstitial then shows it if it is loaded and otherwise
 * requests again, and closing an ad loads the next one. All state lives in static fields shared by
 * every caller.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class CalnevioPlugin
{
    private static bool initialized = false;
    private static AndroidJavaObject calnevioPlugin = null;
    
    
    public static void Initialize()
    {
        if (initialized)
            return;
        
        // The flag is set before the activity lookup, so a platform that yields no activity is
        // never retried, and IsPluginReady stays false there.
        initialized = true;
        
        // GetUnityActivity returns null in the Windows and macOS editors and on iOS, which leaves
        // calnevioPlugin null.
        AndroidJavaObject activity =  GetUnityActivity();
        if (activity != null)
        {
            calnevioPlugin = new AndroidJavaObject("com.unityplugin.calnevio.CalnevioPlugin", activity);
        }
    }
    
    public static void SetTestInterstital_AdUnitID()
    {
        // Goes through the normal setter, so the fixed ID is stored and an ad is requested at
        // once.
        SetInterstitial_AdUnitID("ca-app-pub-3940256099942544/1033173712");
    }
    
    public static void SetInterstitial_AdUnitID(string adunitid)
    {
        Debug.Log("Setting Admob Interstitial ID to " + adunitid);
        admob_InterstitialAdUnitID = adunitid;
        
        // The ID must be stored first, because RequestInterstitial reads
        // admob_InterstitialAdUnitID.
        RequestInterstitial();
    }
    
    /**
     * Check if plugin is ready to work. On error (e.g. device doesn't support this plugin), the plugin inner object is null.
     */
    public static bool IsPluginReady()
    {
        return (initialized && calnevioPlugin != null);
    }
    
    public static void ExportApplicationPreferences()
    {
        // Initialize returns early after its first run, so here it only builds the Java object on
        // first use.
        Initialize();
        
        calnevioPlugin.Call("exportPreferencesUnity");
    }
    
    public static void Start_URI_Intent(string uristring)
    {
        Initialize();
        
        calnevioPlugin.Call("startURIIntent", uristring);
    }
    
    private static string admob_InterstitialAdUnitID = null;
    private static InterstitialAd currentInterstitial = null;
    
    public static void RequestInterstitial()
    {        
        Debug.Log("Requesting Interstitial for " + admob_InterstitialAdUnitID);
        
        if(currentInterstitial != null)
        {
            // Each request builds a new InterstitialAd, and the previous one is destroyed so only
            // one stays alive.
            currentInterstitial.Destroy();
        }
        
        currentInterstitial = new InterstitialAd(admob_InterstitialAdUnitID);
        // Closing an ad triggers OnClosedInterstitial, which requests the next one, so an ad is
        // loading again after every show.
        currentInterstitial.OnAdClosed += OnClosedInterstitial;
        
        AdRequest request = new AdRequest.Builder()
            .Build();
        request.TestDevices.Add("YOUR_TEST_DEVICE_ID");
        currentInterstitial.LoadAd(request);
    }
    
    public static void OnClosedInterstitial(object sender, System.EventArgs e)
    {
        RequestInterstitial();
    }
    
    
    public static void ShowInterstitial()
    {
        Debug.Log("Trying to Show Interstitial for " + admob_InterstitialAdUnitID);
        if(currentInterstitial == null)
        {
            Debug.Log("Interstitial is null!");
        } else {
            Debug.Log("Interstitial loaded :" + currentInterstitial.IsLoaded());
        }
        // When no ad is loaded yet, a new request replaces the current one, and a later call can
        // show it.
        if(currentInterstitial != null && currentInterstitial.IsLoaded())
        {
            currentInterstitial.Show();
        } else {
            RequestInterstitial();
        }
    }
    
    
    private static AndroidJavaObject GetUnityActivity()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return null;
        }
        else
        {
            // The activity is read from the static currentActivity field of Unity's player class.
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (up != null)
                return up.GetStatic<AndroidJavaObject>("currentActivity");
            else
                return null;
        }
    }
}
