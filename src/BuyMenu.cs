/*
 * Shop menu that lists a restore-purchases button and one buy button for each article not yet
 * bought, inside a GScrollView. Articles register themselves in the static dictionary and list
 * from their constructor, and the static constructor creates the ad-remover article. The menu
 * rebuilds its scroll view on every purchase update and keeps the scroll offset. It closes on
 * Escape, or once every article is bought, and undoes the depth and ad page that Start pushed.
 */
using System.Collections.Generic;

using UnityEngine;

public class BuyMenu : MonoBehaviour, MainScript.PurchaseUpdateListener, GScrollView.ScrollButtonClickListener
{
	
	// static 
	
	static BuyMenu.Article_AdRemover		mArticleAdRemover;
	
	/// <summary>
	/// Keyed by market id. Dictionary.Add throws on a duplicate key, so only one article can be
	/// constructed for each id.
	/// </summary>
	public static Dictionary<string, BuyMenu.Article> mArticleDictionary = new Dictionary<string, BuyMenu.Article>();
	public static List<BuyMenu.Article>		mArticleList = new List<BuyMenu.Article>();
	
	// regular
	const float				ButtonDist = 20.0f;
	const string			RestoreItemsKey = "restore_items";
	
	GScrollView						mScrollView;
	Dictionary<GScrollView.ScrollButton, string>		mButtons;
	float							mYPos;
	
	/// <summary>
	/// Constructing the ad-remover article registers it in both collections and sets
	/// mArticleAdRemover.
	/// </summary>
	static BuyMenu()
	{
		new Article_AdRemover();
	}
		
	public abstract class Article
	{
		public float					mWidth;
		public float					mHeight;
		public string 					mMarket_ID;
		public string					mBuyButton;
		
		/// <summary>
		/// This is a cached value that stays false until UpdateBoughtState reads the shop state.
		/// IsBought returns only this cache.
		/// </summary>
		bool							mIsBought;
		
		public Article(string market_id, string buybutton, float width, float height)
		{
			mMarket_ID = market_id;
			mBuyButton = buybutton;
			
			mArticleDictionary.Add(market_id, this);
			mArticleList.Add(this);
			
			mWidth = width;
			mHeight = height;
			
			
		}
		
		public abstract void Enable();
		
		public void UpdateBoughtState()
		{
			mIsBought = MainScript.IsShopItemBought(mMarket_ID);
		}
		
		public bool IsBought()
		{
			return mIsBought;
		}
		
		/// <summary>
		/// Buy only passes the market id to MainScript. The cached bought state changes only when
		/// UpdateBoughtState runs.
		/// </summary>
		public void Buy()
		{
			// Buy
			MainScript.PurchaseShopItem(mMarket_ID);
		}
		
	}
	
	public class Article_AdRemover : Article
	{
		public Article_AdRemover() : base("adremover_001", "removeadsbutton", 250.0f, 100.0f)
		{
			mArticleAdRemover = this;
		}
		
		public static Article_AdRemover GetInstance()
		{
			return mArticleAdRemover;
		}
		
		public override void Enable()
		{
			MainScript.enableAdUnit(false);
		}
	}
	
	/// <summary>
	/// Returns true when the list is empty.
	/// </summary>
	public static bool BoughtEverything()
	{
		foreach (Article a in mArticleList)
		{
			if (!a.IsBought())
				return false;
		}
	
		return true;
	}
	
	// Use this for initialization
	void Start ()
	{
		MainScript.mCurrentMenuDepth++;
		mButtons = new Dictionary<GScrollView.ScrollButton, string>();
		
		mScrollView = gameObject.AddComponent<GScrollView>();
		MainScript.AddPurchaseUpdateListener(this);
		
		MainScript.PushAdPage("BuyMenu", false, false);
		
		CreateMenu();
	}
	
	/// <summary>
	/// On a rebuild the old scroll view is destroyed and its offset is copied into the new one, so
	/// the list keeps its position after a purchase update.
	/// </summary>
	void CreateMenu()
	{
		Vector2		lScrollOffset = Vector2.zero;
		
		if (mScrollView != null)
		{
			lScrollOffset =	mScrollView.mScrollOffset;	
		
			Destroy(mScrollView);
		}
		
		mScrollView = 	gameObject.AddComponent<GScrollView>();
		mButtons = new Dictionary<GScrollView.ScrollButton, string>();
		
		// Layout starts 30 units down, and each AddButton moves the next row down by that button's
		// height plus 20.
		mYPos = 30.0f;
		
		
		// Restore
		Texture			lrestorebutton = MainScript.GetTexture("restorebutton");
		
		float			fixedheight = 60.0f;
		// The width keeps the texture's aspect ratio at a height of 60; a 200×100 texture gives a
		// width of 120.
		float			fixedwidth = lrestorebutton.width * fixedheight / lrestorebutton.height;
		
		AddButton(fixedwidth, fixedheight, lrestorebutton, RestoreItemsKey);
		
		foreach (Article la in mArticleList)
		{
			if (!la.IsBought())
				AddButton(la.mWidth, la.mHeight, MainScript.GetTexture(la.mBuyButton), la.mMarket_ID);
		}
		
		mScrollView.mScrollOffset = lScrollOffset;
	}
	
	void OnDestroy()
	{
		MainScript.RemovePurchaseUpdateListener(this);
	}
	
	void AddButton(float width, float height, Texture t, string article)
	{
		GScrollView.ScrollButton	b = mScrollView.AddButton(new Rect(30.0f, mYPos, width, height), t, this);
		mButtons.Add(b, article);
		
		mYPos += height + ButtonDist;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Checking BoughtEverything every frame closes the menu on its own once nothing is left to
		// buy.
		if (Input.GetKeyUp(KeyCode.Escape) || BoughtEverything())
		{
			Destroy(mScrollView);
			Destroy(this);
			
			MainScript.PopAdPage();
			
			MainScript.mCurrentMenuDepth--;
		}
		
		
	}
	
	public void PurchaseUpdated(Article a)
	{
		CreateMenu();
	}
	
	public void ScrollButtonClicked(GScrollView.ScrollButton sb)
	{
		// Each button maps either to RestoreItemsKey or to a market id that is a key in
		// mArticleDictionary.
		string			lname = mButtons[sb];
		
		if (lname == RestoreItemsKey)
		{
			MainScript.RestoreShopItems();
		}
		else
		{
			mArticleDictionary[lname].Buy();
		}
	}
}
