/*
 * A test scene script that loads an interstitial on start. Once the plugin is ready, it draws
 * buttons that show the ad or open a URI through the plugin.
 */
using UnityEngine;

public class CalnevioPluginTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        CalnevioPlugin.SetTestInterstital_AdUnitID();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnGUI()
    {
        // Runs on every GUI pass, but Initialize does work only the first time.
        CalnevioPlugin.Initialize();
        
        // Every rect value is multiplied by scale, so the first button sits at (30, 120) with size
        // 300 x 60.
        float scale = 3f;
        if (CalnevioPlugin.IsPluginReady())
        {
            if (GUI.Button(new Rect(10 * scale, 40 * scale, 100 * scale, 20 * scale), "SHow Interstitial"))
            {
                CalnevioPlugin.ShowInterstitial();
            }
            
            
            if (GUI.Button(new Rect(10 * scale, 80 * scale, 100 * scale, 20 * scale), "Show Intent"))
            {
                CalnevioPlugin.Start_URI_Intent("http://www.orf.at");
            }
        }
        else
        {
            GUI.Label(new Rect(10 * scale, 10 * scale, 100 * scale, 20 * scale), "Plugin not ready!");
        }
    }
}
