/*
 * Tests the shop and ad remover menus, how purchase results reach articles and listeners, when
 * interstitial ads are shown and loaded, and the device calls. Each test boots an edition and
 * reads the printed billing, ad and device lines. The class itself is a purchase update listener
 * and records each update it hears in mHeard. Billing.MarkBoughtForTest stands for a completed
 * purchase, and the tests step a frame after it before checking.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The shop, the ad remover, purchase updates, interstitial ads and device
/// calls, on the billing, ad and device stand-ins.</summary>
public class ShopTests : GameTest, MainScript.PurchaseUpdateListener
{
	/// <summary>
	/// Market ID of the ad remover article, as it appears in billing output.
	/// </summary>
	const string AdRemover = "adremover_001";

	/// <summary>
	/// Updates heard by PurchaseUpdated, in order, as the ID followed by bought or not bought.
	/// </summary>
	List<string> mHeard = new List<string>();

	public void PurchaseUpdated(BuyMenu.Article article)
	{
		mHeard.Add(article.mMarket_ID + (article.IsBought() ? " bought" : " not bought"));
	}

	/// <summary>
	/// Boots like BootSeen in the screen tests, but returns the start screen's GameObject so a test
	/// can attach menus to it.
	/// </summary>
	static GameObject BootToStartScreen(MainScript.GameEdition edition)
	{
		DataStore.SetCurrentDevMessageSeen(true);
		Program.Boot(edition);
		Program.Command("frames 1");
		return ((StartScreen)Object.FindObjectOfType(typeof(StartScreen))).gameObject;
	}

	/// <summary>No edition has a buy menu, so this one gets it for the test.</summary>
	static void WithBuyMenu(System.Action action)
	{
		// The flag lives in shared static settings, so the finally resets it even when an
		// assertion inside fails.
		GlobalSettings.AndroidBuildingGame.mBuyMenu = true;
		try
		{
			action();
		}
		finally
		{
			GlobalSettings.AndroidBuildingGame.mBuyMenu = false;
		}
	}

	[Fact]
	public void TheShopBuysRestoresRebuildsOnUpdatesAndClosesOnEscape()
	{
		WithBuyMenu(() =>
		{
			BootToStartScreen(MainScript.GameEdition.BuildingGame);
			// 40 170 is the shop button, which only appears with the buy menu flag set.
			Run("click 40 170", "screen");
			Assert.True(Drawn("textures/restorebutton"));
			Assert.True(Drawn("textures/removeadsbutton"));
			Assert.False(Drawn("playbutton"));

			GScrollView lview = (GScrollView)Object.FindObjectOfType(typeof(GScrollView));
			// An unpaid purchase leaves the article unbought. The shop rebuilds, so the scroll
			// view found before it is destroyed, and in Unity a destroyed object compares equal to
			// null.
			Assert.Contains("billing: purchase of adremover_001 not paid", Run("click 100 160", "frames 1"));
			Assert.False(BuyMenu.Article_AdRemover.GetInstance().IsBought());
			Assert.True(lview == null);
			Run("screen");
			Assert.True(Drawn("textures/removeadsbutton"));

			// 100 60 is the restore button.
			Assert.Contains("billing: restore", Run("click 100 60"));

			Run("key escape", "screen");
			Assert.True(Drawn("playbutton"));
			Assert.False(Application.QuitRequested);
		});
	}

	[Fact]
	public void BuyingEverythingLeavesTheArticleOutClosesTheShopAndHidesItsButton()
	{
		WithBuyMenu(() =>
		{
			BootToStartScreen(MainScript.GameEdition.BuildingGame);
			Run("click 40 170");
			// With its only article bought, the shop has nothing left, so it closes and the start
			// screen no longer draws the shop button.
			Billing.MarkBoughtForTest(AdRemover);
			Run("frames 1", "screen");
			Assert.False(Drawn("textures/removeadsbutton"));
			Assert.True(Drawn("playbutton"));
			Assert.False(Drawn("textures/shopbutton"));
		});
	}

	[Fact]
	public void TheAdRemoverMenuStartsThePurchaseAndCloses()
	{
		GameObject lstart = BootToStartScreen(MainScript.GameEdition.BuildingGame);
		// The menu is attached to the start screen by hand. 350 200 starts a purchase, 160 200
		// closes it without a billing call, and escape closes it without quitting.
		lstart.AddComponent<AdRemoveMenu>();
		Run("screen");
		Assert.True(Drawn("textures/removeadsbutton"));
		Assert.Contains("billing: purchase of adremover_001 not paid", Run("click 350 200", "screen"));
		Assert.True(Drawn("playbutton"));

		lstart.AddComponent<AdRemoveMenu>();
		Assert.DoesNotContain("billing:", Run("click 160 200", "screen"));
		Assert.True(Drawn("playbutton"));

		lstart.AddComponent<AdRemoveMenu>();
		Run("key escape", "screen");
		Assert.True(Drawn("playbutton"));
		Assert.False(Application.QuitRequested);
	}

	[Fact]
	public void PurchaseUpdatesRefreshTheArticleAndEveryListenerHearsEachKnownItem()
	{
		BootToStartScreen(MainScript.GameEdition.BuildingGame);
		MainScript.AddPurchaseUpdateListener(this);
		// This first purchase comes back unpaid and is heard as not bought.
		MainScript.PurchaseShopItem(AdRemover);
		Run("frames 1");
		// The unknown ID reaches no listener; only the ad remover update is heard after it.
		Billing.MarkBoughtForTest("unknown_item");
		Billing.MarkBoughtForTest(AdRemover);
		Run("frames 1");
		MainScript.RemovePurchaseUpdateListener(this);
		Assert.Equal(new[] { "adremover_001 not bought", "adremover_001 bought" }, mHeard);
		Assert.True(BuyMenu.Article_AdRemover.GetInstance().IsBought());
	}

	[Fact]
	public void InterstitialsShowThenLoadTheNext()
	{
		BootToStartScreen(MainScript.GameEdition.BuildingGame);
		// Showing an interstitial starts loading the next one, so the load line comes last.
		string lout = Output(MainScript.ConsiderFullscreenAd);
		Assert.Contains("ad: interstitial shown for YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID", lout);
		Assert.EndsWith("ad: interstitial loaded for YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID\n", lout);
	}

	[Fact]
	public void AnAdRemoverBoughtBeforeBootSetsUpNoAds()
	{
		// With the ad remover bought before boot, boot sets up no ads and later ad calls print
		// nothing.
		Billing.MarkBoughtForTest(AdRemover);
		DataStore.SetCurrentDevMessageSeen(true);
		Assert.DoesNotContain("ad:", Output(() => Program.Boot(MainScript.GameEdition.BuildingGame)));
		Assert.DoesNotContain("ad:", Output(MainScript.ConsiderFullscreenAd));
	}

	[Fact]
	public void AnAdRemoverBoughtLaterStopsInterstitials()
	{
		BootToStartScreen(MainScript.GameEdition.BuildingGame);
		Billing.MarkBoughtForTest(AdRemover);
		Run("frames 1");
		Assert.DoesNotContain("ad:", Output(MainScript.ConsiderFullscreenAd));
	}

	[Fact]
	public void DeviceCallsCarryTheBuiltUri()
	{
		BootToStartScreen(MainScript.GameEdition.BuildingGame);
		// The given source name ends up as utm_content in the store URI.
		Assert.Contains("device: com.unityplugin.calnevio.CalnevioPlugin.exportPreferencesUnity()", Output(MainScript.ExportPreferences));
		Assert.Contains("startURIIntent(market://details?id=com.calnevio.cranemissions&referrer=utm_source%3Dbuildinggame%26utm_medium%3Dapp%26utm_content%3Dbanner)", Output(() => MainScript.BuyCraneMissions("banner")));
	}

	[Fact]
	public void ThePluginTestScreenShowsAnInterstitialAndAnIntent()
	{
		BootToStartScreen(MainScript.GameEdition.BuildingGame);
		// Loads a separate scene and adds the plugin test component by hand. Its first draw loads
		// an interstitial for its own ad unit, one button shows that ad and the other sends a URI
		// intent.
		Application.LoadLevel("plugintest");
		Run("frames 1");
		new GameObject("PluginTest").AddComponent<CalnevioPluginTest>();
		Assert.Contains("ad: interstitial loaded for ca-app-pub-3940256099942544/1033173712", Run("screen"));
		Assert.True(Drawn("Show Intent"));
		Assert.Contains("ad: interstitial shown for ca-app-pub-3940256099942544/1033173712", Run("click 90 75"));
		Assert.Contains("device: com.unityplugin.calnevio.CalnevioPlugin.startURIIntent(http://www.orf.at)", Run("click 90 135"));
	}
}
