/*
 * Checks each edition's scenario lists and flags from GlobalSettings, and the rules DataStore
 * derives from saved stars and settings. Every test starts with empty PlayerPrefs, and stars are
 * written straight as Stars_ keys to drive unlocking, totals and the rate menu. Tests that ask
 * DataStore for totals or the rate menu boot an edition first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Editions and level rules (GlobalSettings), and DataStore's rules.</summary>
public class EditionTests : GameTest
{
	static GlobalSettings.Scenario Scenario(MainScript.GameEdition edition, int i)
	{
		return GlobalSettings.GetEditionConfig(edition).mScenarios[i];
	}

	[Fact]
	public void LevelNamesUnlockAndNeighboursFollowTheScenarioList()
	{
		GlobalSettings.Scenario f1 = Scenario(MainScript.GameEdition.CraneMissions_Full, 0);
		// The names imply four levels to a group: index 5 is the 2nd level of group 2 (5 = 4 + 1),
		// and index 23, the last of 24, is level_f1_6_4.
		Assert.Equal(24, f1.GetLevelCount());
		Assert.Equal("level_f1_2_2", f1.GetLevelFileName(5));
		Assert.Equal("level_f1_6_4", f1.GetLevelFileName(23));

		// A level unlocks once the one before it has any stars: a 1 on level_f1_1_1 opens
		// level_f1_1_2 but not level_f1_1_3, and counts as one level done.
		Assert.True(f1.IsLevelUnlocked("level_f1_1_1"));
		Assert.False(f1.IsLevelUnlocked("level_f1_1_2"));
		PlayerPrefs.SetInt("Stars_level_f1_1_1", 1);
		Assert.True(f1.IsLevelUnlocked("level_f1_1_2"));
		Assert.False(f1.IsLevelUnlocked("level_f1_1_3"));
		Assert.Equal(1, f1.GetLevelsDone());

		// The next after a group's last level is the next group's first, the last level has none,
		// an unknown name gives -1, and GetPrevLevel returns an index, 3 for level_f1_2_1.
		Assert.Equal("level_f1_2_1", f1.GetNextLevelName("level_f1_1_4"));
		Assert.Null(f1.GetNextLevelName("level_f1_6_4"));
		Assert.Equal(-1, f1.GetNextLevel("unknown"));
		Assert.True(f1.IsLastLevel("level_f1_6_4"));
		Assert.False(f1.IsLastLevel("level_f1_6_3"));
		Assert.Equal(3, f1.GetPrevLevel("level_f1_2_1"));
		Assert.Equal(-1, f1.GetPrevLevel("level_f1_1_1"));
	}

	[Fact]
	public void AGappedListUnlocksAfterThePreviousEntryNotTheGridNeighbour()
	{
		GlobalSettings.Scenario lite1 = GlobalSettings.iOSLiteVersion.mScenarios[0];
		// Stars on level_f1_3_3 don't open level_f1_3_4 here but stars on level_f1_3_2 do, so in
		// this list level_f1_3_4 comes right after level_f1_3_2.
		PlayerPrefs.SetInt("Stars_level_f1_3_3", 3);
		Assert.False(lite1.IsLevelUnlocked("level_f1_3_4"));
		PlayerPrefs.SetInt("Stars_level_f1_3_2", 2);
		Assert.True(lite1.IsLevelUnlocked("level_f1_3_4"));
	}

	[Fact]
	public void EachEditionHasItsScenariosAndFlags()
	{
		List<GlobalSettings.Scenario> building = GlobalSettings.GetEditionConfig(MainScript.GameEdition.BuildingGame).mScenarios;
		Assert.Equal(new[] { false, false, false, true, true, true }, building.ConvertAll(s => s.mOnlyAdvertise).ToArray());
		Assert.True(GlobalSettings.AndroidBuildingGame.mShowInterstitials);

		GlobalSettings.EditionConfig full = GlobalSettings.GetEditionConfig(MainScript.GameEdition.CraneMissions_Full);
		Assert.Equal(new[] { 24, 18, 20, 16, 16, 0 }, full.mScenarios.ConvertAll(s => s.GetLevelCount()).ToArray());
		Assert.True(full.mScenarios[4].mShowNewLevelsSign);
		Assert.False(full.mScenarios[5].mShowLevelsDone);
		Assert.False(full.mShowInterstitials);

		GlobalSettings.EditionConfig lite = GlobalSettings.GetEditionConfig(MainScript.GameEdition.CraneMissions_Lite);
		// The lite edition cuts the first two scenarios to 14 and 4 levels and only advertises the
		// third, which the full edition offers.
		Assert.Equal(new[] { 14, 4 }, new[] { lite.mScenarios[0].GetLevelCount(), lite.mScenarios[1].GetLevelCount() });
		Assert.True(lite.mScenarios[2].mOnlyAdvertise);
		Assert.False(full.mScenarios[2].mOnlyAdvertise);
	}

	[Fact]
	public void TotalStarsCountOnlyTheEditionsLevels()
	{
		Program.Boot(MainScript.GameEdition.CraneMissions_Lite);
		PlayerPrefs.SetInt("Stars_level_f1_4_2", 3);
		PlayerPrefs.SetInt("Stars_level_f2_1_4", 2);
		// Not in the lite edition's shorter first pack.
		PlayerPrefs.SetInt("Stars_level_f1_4_3", 3);
		// 3 + 2 = 5 from the two counted levels; a level with nothing saved reads as 0 stars.
		Assert.Equal(5, DataStore.GetTotalStars());
		Assert.Equal(0, DataStore.GetStars("level_f1_1_1"));
	}

	[Fact]
	public void TheRateItMenuAsksOnlyWhileUndecidedWith13Stars()
	{
		Program.Boot(MainScript.GameEdition.CraneMissions_Lite);
		PlayerPrefs.SetInt("Stars_level_f1_1_1", 3);
		PlayerPrefs.SetInt("Stars_level_f1_1_2", 3);
		PlayerPrefs.SetInt("Stars_level_f1_1_3", 3);
		PlayerPrefs.SetInt("Stars_level_f1_1_4", 3);
		// Four levels at 3 stars make 12, one short; one star on a fifth makes 13 and the menu
		// shows, until the state is set to -1 or to 1.
		Assert.False(DataStore.GetShowRateItMenu());
		PlayerPrefs.SetInt("Stars_level_f1_2_1", 1);
		Assert.True(DataStore.GetShowRateItMenu());
		DataStore.SetShowRateItMenuState(-1);
		Assert.False(DataStore.GetShowRateItMenu());
		DataStore.SetShowRateItMenuState(1);
		Assert.False(DataStore.GetShowRateItMenu());

		// The full edition has no rate menu, only the rate button.
		Program.Boot(MainScript.GameEdition.CraneMissions_Full);
		DataStore.SetShowRateItMenuState(0);
		Assert.True(MainScript.ShowRateIt());
		Assert.False(DataStore.GetShowRateItMenu());
	}

	[Fact]
	public void SettingsDefaultToGrabRightCloudsBackgroundAndBigControls()
	{
		// These defaults hold with nothing saved, since every test starts with empty PlayerPrefs.
		Assert.False(DataStore.GetGrabLeft());
		Assert.True(DataStore.GetClouds());
		Assert.True(DataStore.GetBackground());
		Assert.False(DataStore.GetSmallControls());
		Assert.False(DataStore.GetCurrentDevMessageSeen());
	}
}
