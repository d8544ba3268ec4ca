/*
 * Drives the boot sequence and the start, settings, rating, scenery and level chooser screens by
 * sending console commands such as clicks, keys, drags and frame steps. It then checks the printed
 * output, what was drawn and the saved preferences. Most tests mark the dev message as seen
 * through BootSeen, so the start screen takes input at once, and seed star counts with GiveStars
 * to pass the unlocks. Several tests boot more than once in a row. Each boot loads the start scene
 * afresh, while preferences written earlier in the test still count.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Boot and the menu screens, driven through the console example.</summary>
public class ScreenTests : GameTest
{
	/// <summary>
	/// Expected output when a start screen or rating click opens this game's own store page.
	/// </summary>
	const string GameStorePage = "device: com.unityplugin.calnevio.CalnevioPlugin.startURIIntent(market://details?id=com.calnevio.buildinggame)";

	/// <summary>Three stars on each of the first levels of the first pack.</summary>
	static void GiveStars(int levels)
	{
		// Keys go four levels to a row: i = 5 gives level 2_2, since 5 / 4 + 1 = 2 and 5 % 4 + 1 =
		// 2. So GiveStars(5) fills 1_1 to 1_4 plus 2_1, which is 15 stars.
		for (int i = 0; i < levels; i++)
			PlayerPrefs.SetInt("Stars_level_f1_" + (i / 4 + 1) + "_" + (i % 4 + 1), 3);
	}

	/// <summary>
	/// Marks the dev message seen before booting, then runs one frame before the test sends its
	/// input.
	/// </summary>
	static void BootSeen(MainScript.GameEdition edition)
	{
		DataStore.SetCurrentDevMessageSeen(true);
		Program.Boot(edition);
		Program.Command("frames 1");
	}

	/// <summary>
	/// Finds a GScrollView in the current scene; tests read its mScrollOffset after the level
	/// chooser opens.
	/// </summary>
	static GScrollView ScrollView()
	{
		return (GScrollView)Object.FindObjectOfType(typeof(GScrollView));
	}

	[Fact]
	public void BootReadsTheSoundSettingSetsUpTheAdUnitAndLoadsTheStartScene()
	{
		// A value of 0 turns sound off, so the assertion below only passes if boot reads the
		// preference instead of keeping a default.
		PlayerPrefs.SetInt("PlaySound2", 0);
		string lout = Output(() => Program.Boot(MainScript.GameEdition.BuildingGame));
		Assert.False(MainScript.GetPlaySound());
		Assert.Contains("ad: interstitial loaded for YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID", lout);
		Assert.Contains("scene: startscene", lout);
	}

	[Fact]
	public void AFirstStartShowsTheDevMessageUntilOkFadesItOut()
	{
		// The dev message is not marked seen here, so the first start draws it over the start
		// screen.
		Program.Boot(MainScript.GameEdition.CraneMissions_Full);
		Run("screen");
		Assert.True(Drawn("textures/devmessage"));
		Assert.False(Drawn("playbutton"));
		// OK saves the seen flag, and the start screen draws at once, but the message stays drawn
		// while it fades and is gone only after 30 more frames.
		Run("click 300 290", "screen");
		Assert.True(DataStore.GetCurrentDevMessageSeen());
		Assert.True(Drawn("playbutton"));
		Assert.True(Drawn("textures/devmessage"));
		Run("frames 30", "screen");
		Assert.False(Drawn("textures/devmessage"));
	}

	[Fact]
	public void StartScreenButtonsToggleSoundRateShowCreditsPlayAndQuit()
	{
		// Five levels give 15 stars, enough for the rate button at 80 370 to be shown and to work.
		GiveStars(5);
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		Run("click 40 40");
		Assert.Equal(0, PlayerPrefs.GetInt("PlaySound2", 1));
		Assert.Contains(GameStorePage, Run("click 80 370"));
		Assert.Contains("scene: creditsscene", Run("click 510 370"));

		// Each part reboots, so the scene change caused by the previous click does not carry over.
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		Assert.Contains("scene: choosescene", Run("click 300 200"));

		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		// On the start screen itself, escape asks the application to quit.
		Run("key escape");
		Assert.True(Application.QuitRequested);
	}

	[Fact]
	public void RateButtonNeeds13Stars()
	{
		GiveStars(4);
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		Run("screen");
		Assert.False(Drawn("rateit"));
		Assert.DoesNotContain("device:", Run("click 80 370"));
	}

	[Fact]
	public void SettingsTogglesAreSavedAndBackOrEscapeCloseTheMenu()
	{
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		// Opens settings at 40 105, then flips sound, grab side, clouds, background and small
		// controls, one row every 52 pixels from y 126.
		Run("click 40 105", "click 100 126", "click 100 178", "click 100 230", "click 100 282", "click 100 334");
		Assert.False(MainScript.GetPlaySound());
		Assert.True(DataStore.GetGrabLeft());
		Assert.False(DataStore.GetClouds());
		Assert.False(DataStore.GetBackground());
		Assert.True(DataStore.GetSmallControls());
		Run("screen");
		// The play button stays hidden while the settings menu is open.
		Assert.True(Drawn("textures/smallcontrols"));
		Assert.False(Drawn("playbutton"));

		Run("click 40 40", "screen");
		Assert.True(Drawn("playbutton"));
		// Escape closes settings like the back button at 40 40, and unlike on the start screen it
		// does not quit.
		Run("click 40 105", "key escape", "screen");
		Assert.True(Drawn("playbutton"));
		Assert.False(Application.QuitRequested);
	}

	[Fact]
	public void TheRateItMenuOpensAtStartAndRateNowOpensTheStorePage()
	{
		// The Lite edition with 15 stars opens the rating menu over the start screen at boot.
		GiveStars(5);
		BootSeen(MainScript.GameEdition.CraneMissions_Lite);
		Run("screen");
		Assert.True(Drawn("textures/rating/but_ratenow"));
		Assert.False(Drawn("playbutton"));
		// Art of twice the size keeps its aspect at the same height: 200 x 40, 400 x 80 pixels.
		Dictionary<string, Texture> textures = (Dictionary<string, Texture>)typeof(MainScript).GetField("mTextures", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// The larger texture is put into the private static texture table under the real name, so
		// the next screen draws it; the finally removes it so the table holds the normal art
		// again.
		Texture2D big = new Texture2D(400, 80);
		big.name = "textures/rating/but_anothertime";
		textures[big.name] = big;
		try
		{
			Run("screen");
		}
		finally
		{
			textures.Remove(big.name);
		}
		// GUI.Drawn lists the drawn elements, and the rect found here shows the size the button
		// was actually drawn at.
		Rect drawn = GUI.Drawn.Find(e => e.Content == big.name).Rect;
		Assert.Equal(400, drawn.width);
		Assert.Equal(80, drawn.height);
		// Rate now at 400 160 opens the store page, closes the menu and clears the saved flag, so
		// the menu does not open at the next start.
		Assert.Contains(GameStorePage, Run("click 400 160", "screen"));
		Assert.True(Drawn("playbutton"));
		Assert.False(DataStore.GetShowRateItMenu());
	}

	[Fact]
	public void AnotherTimeAsksAgainNeverEverDoesNotAndEscapeCloses()
	{
		GiveStars(5);
		BootSeen(MainScript.GameEdition.CraneMissions_Lite);
		// Another time at 100 150 closes the menu only for now.
		Run("click 100 150", "screen");
		Assert.True(Drawn("playbutton"));

		BootSeen(MainScript.GameEdition.CraneMissions_Lite);
		// Escape closes the rating menu without quitting.
		Run("key escape", "screen");
		Assert.True(Drawn("playbutton"));
		Assert.False(Application.QuitRequested);

		BootSeen(MainScript.GameEdition.CraneMissions_Lite);
		// Never at 100 200 is saved, so the next boot with the same 15 stars shows no rating menu.
		Run("click 100 200");
		BootSeen(MainScript.GameEdition.CraneMissions_Lite);
		Run("screen");
		Assert.False(Drawn("textures/rating/but_ratenow"));
	}

	[Fact]
	public void TheSceneryChooserOpensAScenariosLevelChooserAndGoesBack()
	{
		// Two levels give 2 stars, counted as 2 of 24 for one scenery and 0 of 18 for the other.
		GiveStars(2);
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		Run("click 300 200", "screen");
		Assert.True(Drawn("textures/sceneries/free1"));
		Assert.True(Drawn("2 / 24"));
		Assert.True(Drawn("0 / 18"));
		// The scenery at 280 200 is scenario ID 1 and loads its own level chooser scene.
		Assert.Contains("scene: chooselevel_freepack2", Run("click 280 200"));
		Assert.Equal(1, MainScript.mCurrentScenarioID);
		// Escape from a level chooser returns to the scenery chooser, and escape or back there
		// returns to the start scene.
		Assert.Contains("scene: choosescene", Run("key escape"));
		Assert.Contains("scene: startscene", Run("click 40 40"));
		Run("click 300 200");
		Assert.Contains("scene: startscene", Run("key escape"));
	}

	[Fact]
	public void AnAdvertiseOnlyScenarioOpensTheFullVersionsStorePageInstead()
	{
		BootSeen(MainScript.GameEdition.BuildingGame);
		Run("click 300 200");
		// In this edition the scenery at 580 200 is only advertised, so the click opens the store
		// page of the full version with the pack named in the referrer and loads no scene.
		string lout = Run("click 580 200");
		Assert.Contains("startURIIntent(market://details?id=com.calnevio.cranemissions&referrer=utm_source%3Dbuildinggame%26utm_medium%3Dapp%26utm_content%3Dchooselevel_paypack1)", lout);
		Assert.DoesNotContain("scene:", lout);
	}

	[Fact]
	public void TheLevelChooserShowsStarsAndLocksAndLoadsOnlyUnlockedLevels()
	{
		// Level 1-1 has 2 stars, so 1-2 is unlocked with none and later levels are drawn locked;
		// clicking the one at 400 80 loads nothing.
		PlayerPrefs.SetInt("Stars_level_f1_1_1", 2);
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		Run("click 300 200", "click 100 200", "screen");
		Assert.True(Drawn("textures/levelstar2"));
		Assert.True(Drawn("textures/levelstar0"));
		Assert.True(Drawn("textures/levellocked"));
		Assert.True(Drawn("2-3"));
		Assert.DoesNotContain("scene:", Run("click 400 80"));
		Assert.Contains("scene: level_f1_1_2", Run("click 280 80"));

		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		Run("click 300 200", "click 100 200");
		Assert.Contains("scene: choosescene", Run("click 40 40"));
		Run("click 100 200");
		Assert.Contains("scene: choosescene", Run("key escape"));
	}

	[Fact]
	public void TheLevelChooserOpensOneRowAboveTheLastUnlockedRow()
	{
		// Nine levels fill rows one and two and 3-1, so row three is the last unlocked one. The
		// view opens with row index 1 at the top: 22 - 1 * 130 with 130-pixel rows.
		GiveStars(9);
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		Run("click 300 200", "click 100 200", "frames 1");
		Assert.Equal(22 - 130, ScrollView().mScrollOffset.y);
	}

	[Fact]
	public void ALevelGridRunsOnAScenarioAsLevelList()
	{
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		// Loads a separate scene and builds the grid directly on the level list of scenario 1
		// instead of going through the menus; without stars only its first level loads.
		Application.LoadLevel("grid");
		Run("frames 1");
		new LevelScrollViewWrapper(new GameObject("Grid"), null, 1, 1, GlobalSettings.AndroidFullVersion.mScenarios[1]);
		Run("screen");
		Assert.True(Drawn("1-4"));
		Assert.DoesNotContain("scene:", Run("click 280 80"));
		Assert.Contains("scene: level_f2_1_1", Run("click 150 80"));
	}

	[Fact]
	public void DraggingScrollsAndReleaseCoastsToAStop()
	{
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		Run("click 300 200", "click 100 200", "frames 1");
		// Without stars the chooser opens at the top border, offset 22.
		Assert.Equal(22, ScrollView().mScrollOffset.y);
		// A 50-pixel upward drag is taken as a scroll, not a click, leaving 22 - 50 = -28 at
		// release. The view then keeps coasting and settles within 200 frames.
		Assert.DoesNotContain("scene:", Run("drag 150 300 150 250"));
		float lreleased = ScrollView().mScrollOffset.y;
		Assert.True(lreleased < -25);
		Run("frames 5");
		Assert.True(ScrollView().mScrollOffset.y < lreleased - 1);
		Run("frames 200");
		float lstopped = ScrollView().mScrollOffset.y;
		Run("frames 10");
		Assert.Equal(lstopped, ScrollView().mScrollOffset.y, 2);
	}

	[Fact]
	public void ScrollingStopsAtTheBorders()
	{
		BootSeen(MainScript.GameEdition.CraneMissions_Full);
		Run("click 300 200", "click 100 200");
		// Two full-height drags upward push past the bottom, and 50 frames let the view settle at
		// the border.
		Run("drag 300 390 300 0", "drag 300 390 300 0", "frames 50");
		// Six rows end at 5 * 130 + 110 = 760, kept 22 above the bottom of the 400 high view.
		Assert.Equal(400 - 22 - 760, ScrollView().mScrollOffset.y, 3);
		Assert.Equal(100, ScrollView().mScrollOffset.x, 3);
		// The horizontal drag leaves x at 100, so the view only scrolls vertically and y stops at
		// the top border of 22.
		Run("drag 300 0 300 390", "drag 300 0 300 390", "drag 0 200 590 200", "frames 50");
		Assert.Equal(22, ScrollView().mScrollOffset.y, 3);
		Assert.Equal(100, ScrollView().mScrollOffset.x, 3);
	}
}
