using UnityEngine;

/// <summary>
/// Saved progress and settings, kept in PlayerPrefs.
/// </summary>
public static class DataStore
{
	const string StarsKeyPrefix = "Stars_";
	const string RateItStateKey = "RateItState";
	const string DevMessageSeenKey = "DevMessageSeen1";
	const string GrabLeftKey = "GrabLeft";
	const string CloudsKey = "Clouds";
	const string BackgroundKey = "Background";
	const string SmallControlsKey = "SmallControls";
	
	/// <summary>
	/// 0 for a level that was never finished.
	/// </summary>
	public static int GetStars(string level)
	{
		return PlayerPrefs.GetInt(StarsKeyPrefix + level, 0);
	}
	
	/// <summary>
	/// Sums the stars of every level in the scenarios of the current edition.
	/// </summary>
	public static int GetTotalStars()
	{
		int lstars = 0;
		foreach (GlobalSettings.Scenario lscenario in MainScript.GetConfig().mScenarios)
		{
			for (int i = 0; i < lscenario.GetLevelCount(); i++)
				lstars += GetStars(lscenario.GetLevelFileName(i));
		}
		return lstars;
	}
	
	/// <summary>
	/// 1 once rated, -1 for never ask again, 0 while undecided.
	/// </summary>
	public static void SetShowRateItMenuState(int state)
	{
		PlayerPrefs.SetInt(RateItStateKey, state);
	}
	
	/// <summary>
	/// Asks while undecided, in editions with the rate menu, once ShowRateIt finds enough stars.
	/// </summary>
	public static bool GetShowRateItMenu()
	{
		return MainScript.GetConfig().mShowRateMenu && PlayerPrefs.GetInt(RateItStateKey, 0) == 0 && MainScript.ShowRateIt();
	}
	
	public static bool GetCurrentDevMessageSeen()
	{
		return GetBool(DevMessageSeenKey, false);
	}
	
	public static void SetCurrentDevMessageSeen(bool v)
	{
		SetBool(DevMessageSeenKey, v);
	}
	
	public static bool GetGrabLeft()
	{
		return GetBool(GrabLeftKey, false);
	}
	
	public static void SetGrabLeft(bool v)
	{
		SetBool(GrabLeftKey, v);
	}
	
	public static bool GetClouds()
	{
		return GetBool(CloudsKey, true);
	}
	
	public static void SetClouds(bool v)
	{
		SetBool(CloudsKey, v);
	}
	
	public static bool GetBackground()
	{
		return GetBool(BackgroundKey, true);
	}
	
	public static void SetBackground(bool v)
	{
		SetBool(BackgroundKey, v);
	}
	
	public static bool GetSmallControls()
	{
		return GetBool(SmallControlsKey, false);
	}
	
	public static void SetSmallControls(bool v)
	{
		SetBool(SmallControlsKey, v);
	}
	
	static bool GetBool(string key, bool defaultvalue)
	{
		return PlayerPrefs.GetInt(key, defaultvalue ? 1 : 0) == 1;
	}
	
	static void SetBool(string key, bool v)
	{
		PlayerPrefs.SetInt(key, v ? 1 : 0);
	}
}
