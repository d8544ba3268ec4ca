/*
 * Defines level packs (Scenario) and per-edition settings (EditionConfig), and builds every
 * edition once in the static constructor. A Scenario holds an ordered list of level file names,
 * either generated on a grid of four columns or set by hand. It answers next, previous, last and
 * unlocked questions by index lookup in that list, with star counts read from DataStore. An
 * EditionConfig holds feature flags and its Scenarios in the order added, and AddScenario stamps
 * each copy with its advertise-only and new-levels flags. GetEditionConfig maps a game edition to
 * one of the Android configurations.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalSettings {

    /// <summary>
    /// A struct, so each AddScenario stores a copy with its own flags. The level-name list is a
    /// reference shared by every copy. As a LevelList it feeds the level grid.
    /// </summary>
    public struct Scenario : LevelList {
		public string mButtonTexture;
		public string mFolder;
		public string mSceneChooser;
		public bool mOnlyAdvertise;
        public bool mShowNewLevelsSign;
        public bool mShowLevelsDone;
		
		private List<string> mLevelFileNames;
		
		/// <summary>
		/// This form leaves the level list null, so SetLevelFileNames must be called before any
		/// count or lookup method.
		/// </summary>
		public Scenario(string buttontexture, string folder, string scenechooser) {
			mButtonTexture = buttontexture;
			mFolder = folder;
			mSceneChooser = scenechooser;
			mOnlyAdvertise = false;
            mShowNewLevelsSign = false;
            mShowLevelsDone = true;
			mLevelFileNames = null;
		}
		
		public Scenario(string buttontexture, string folder, string scenechooser, 
				        string prefix, int maxrow, int maxcol) {
			mButtonTexture = buttontexture;
			mFolder = folder;
			mSceneChooser = scenechooser;
			mOnlyAdvertise = false;
            mShowNewLevelsSign = false;
            mShowLevelsDone = true;
			// The list must exist before AddLevels runs, because AddLevels appends to it.
			mLevelFileNames = new List<string>();
			AddLevels (prefix, maxrow, maxcol);
		}


        /// <summary>
        /// Stores the given list reference itself, so later changes the caller makes to that list
        /// show through.
        /// </summary>
        public void SetLevelFileNames(List<string> levelnames)
        {
            mLevelFileNames = levelnames;
        }

		public void AddLevels(string prefix, int maxrow, int maxcol) {
			// Names are numbered row by row, four per row. For example, prefix level_f1_ with
			// count 6 gives level_f1_1_1 to level_f1_1_4, then level_f1_2_1 and level_f1_2_2.
			int cnt = GetLevelCount(maxrow,maxcol);
			for (int i=0;i<cnt;i++) {
				mLevelFileNames.Add(CreateLevelName(prefix, i));
			}
		}
		
		public int GetLevelCount() {
			return mLevelFileNames.Count;
		}
		
		public int GetCount() {
			return GetLevelCount();
		}
		
		public LevelData GetLevelData(int i) {
			return new LevelData(GetLevelFileName(i));
		}
		
		private static int GetLevelCount(int maxrow, int maxcol) {
			// A zero row count yields no levels, as the free-build pack uses.
			if (maxrow == 0) {
				return 0;
			}
			// All rows before the last hold four levels and the last holds maxcol. So 6 rows with
			// 4 in the last give 5*4+4 = 24 levels, and 5 rows with 2 give 18.
			return (maxrow-1)*4 + maxcol;
		}
		
		public int GetLevelsDone() {
            int cnt = 0;
            for (int i=0; i<GetLevelCount(); i++)
            {
                // A level counts as done once DataStore reports at least one star for it.
                if (DataStore.GetStars(GetLevelFileName(i)) > 0)
                    cnt++;
            }
            return cnt;
		}
		
		private static string CreateLevelName(string prefix, int id) {
			// Integer division turns the zero-based index into a one-based row and column, so id 9
			// gives row 3, column 2.
			int row = (id / 4) + 1;
			int col = (id % 4) + 1;
			return prefix + row + "_" + col;
		}
		
		public string GetLevelFileName(int id) {
			return mLevelFileNames[id];
		}
		
		public bool IsLevelUnlocked(string name) {
			int id = GetLevelIDFromName(name);
			// The first level in the list is always unlocked, and any other level needs a star on
			// the entry before it in the list.
			if (id == 0) {
				return true;
			}
			if (DataStore.GetStars(GetLevelFileName(id-1)) > 0)
				return true;
			
			return false;
		}
		
		public int GetLevelIDFromName(string name) {
			// A linear search by exact string match, where -1 means the name is not in this pack.
			for (int i=0;i<GetLevelCount();i++) {
				if (name.Equals(GetLevelFileName(i))) {
					return i;
				}
			}
			return -1;
		}
		
		public bool IsLastLevel(string name) {
			int id = GetLevelIDFromName(name);
			if (id == GetLevelCount()-1) {
				return true;
			}
			return false;
		}
			
		public string GetNextLevelName(string name) {
			int nextlevel = GetNextLevel(name);
			if (nextlevel == -1)
				return null;
			
			return (GetLevelFileName(nextlevel));
		}
		
		public int GetNextLevel(string name) {
			int curLevelID = GetLevelIDFromName(name);
			if (curLevelID == -1)
				return -1;
			
			// The last index has no successor, so it also returns -1.
			if (curLevelID >= GetLevelCount() - 1) {
				return -1;
			}
			
			return (curLevelID+1);
		}
		
		public int GetPrevLevel(string name) {
			int curLevelID = GetLevelIDFromName(name);
			// Both the first level and an unknown name (-1) give -1.
			if (curLevelID <= 0)
				return -1;
			
			
			return (curLevelID - 1);
		}
	};
	
	public static EditionConfig iOSLiteVersion;
	public static EditionConfig iOSFullVersion;
	public static EditionConfig AndroidFullVersion;
	public static EditionConfig AndroidBuildingGame;
	public static EditionConfig AndroidLiteVersion;

	static GlobalSettings() {
		Scenario f1 = new Scenario("sceneries/free1", "Assets/cranemissions_game/scenes/freepack1", "chooselevel_freepack1", "level_f1_",6,4);
		Scenario f2 = new Scenario("sceneries/free2", "Assets/cranemissions_game/scenes/freepack2", "chooselevel_freepack2", "level_f2_",5,2);
		Scenario f3 = new Scenario("sceneries/free3", "Assets/cranemissions_game/scenes/freepack3", "chooselevel_freepack3", "level_f3_",5,4);
		Scenario p1 = new Scenario("sceneries/pay1", "Assets/cranemissions_game/scenes/paypack1", "chooselevel_paypack1", "level_p1_", 4,4);
		Scenario p2 = new Scenario("sceneries/pay2", "Assets/cranemissions_game/scenes/paypack2", "chooselevel_paypack2", "level_p2_", 4,4);
		
		// Zero rows give an empty but non-null list, so this pack reports a count of 0.
		Scenario freebuild = new Scenario ("sceneries/freebuild", "Assets/cranemissions_game/scenes/freebuild", "freebuild1", string.Empty, 0, 0);
		freebuild.mShowLevelsDone = false;
		
		EditionConfig ios_lite = new EditionConfig();
		
		ios_lite.mShowAdvertising = false;
		ios_lite.mBuyMenu = false;
		ios_lite.mShowMore2Come = false;
        ios_lite.mShowInterstitials = true;
        ios_lite.mInterstitialID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
        ios_lite.mPromoteFullVersion = true;
        ios_lite.mShowRateButton = true;
        ios_lite.mShowRateMenu = true;
		// These hand-built packs list selected level names instead of generating a full grid.
		ios_lite.AddScenario(CreateIOS_Lite1(), false);
		ios_lite.AddScenario(CreateIOS_Lite2(), false);
		
		iOSLiteVersion = ios_lite;
		
		EditionConfig ios_full = new EditionConfig();
		
		ios_full.mShowAdvertising = false;
		ios_full.mBuyMenu = false;
		ios_full.mShowMore2Come = true;
        ios_full.mShowRateButton = true;
        ios_full.mShowRateMenu = true;
        ios_full.mPromoteFullVersion = false;
		
		ios_full.AddScenario(f1, false);
		ios_full.AddScenario(f2, false);
		ios_full.AddScenario(f3, false);
		ios_full.AddScenario(p1, false);
		// Only the second paid pack shows the new-levels sign in the two full editions.
		ios_full.AddScenario(p2, false, true);
		ios_full.AddScenario(freebuild, false);
		
		iOSFullVersion = ios_full;

		EditionConfig android_full = new EditionConfig();
		
		android_full.mShowAdvertising = false;
		android_full.mBuyMenu = false;
		android_full.mShowMore2Come = true;
        android_full.mShowRateButton = true;
        android_full.mShowRateMenu = false;
        android_full.mPromoteFullVersion = false;
		
		android_full.AddScenario(f1, false);
		android_full.AddScenario(f2, false);
		android_full.AddScenario(f3, false);
		android_full.AddScenario(p1, false);
		android_full.AddScenario(p2, false, true);
		android_full.AddScenario(freebuild, false);
		
		AndroidFullVersion = android_full;
		
		EditionConfig building_game = new EditionConfig();
		
		building_game.mShowAdvertising = true;
		building_game.mBuyMenu = false;
        building_game.mInterstitialID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
		building_game.mShowInterstitials = true;
		building_game.mShowMore2Come = false;
        building_game.mShowRateButton = true;
        building_game.mShowRateMenu = false;
        building_game.mPromoteFullVersion = true;
		
		building_game.AddScenario(f1, false);
		building_game.AddScenario(f2, false);
		building_game.AddScenario(f3, false);
		// Here the paid packs and free build are added as advertise-only, while the three free
		// packs are playable.
		building_game.AddScenario(p1, true);
		building_game.AddScenario(p2, true);
		building_game.AddScenario(freebuild, true);
		
		AndroidBuildingGame = building_game;		
		
        // Lite Android uses smaller copies of the first two free packs: 4 rows with 2 in the last
        // give 14 levels, and 1 row of 4 gives 4.
        Scenario android_lite1_b = new Scenario("sceneries/free1", "Assets/cranemissions_game/scenes/freepack1", "chooselevel_freepack1", "level_f1_", 4, 2);
        Scenario android_lite2_b = new Scenario("sceneries/free2", "Assets/cranemissions_game/scenes/freepack2", "chooselevel_freepack2", "level_f2_", 1, 4);
		
		EditionConfig android_lite = new EditionConfig();

        android_lite.mInterstitialID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
		android_lite.mShowAdvertising = false;
        android_lite.mShowInterstitials = false;
		android_lite.mBuyMenu = false;
		android_lite.mShowMore2Come = false;
        android_lite.mPromoteFullVersion = true;
        android_lite.mShowRateButton = true;
        android_lite.mShowRateMenu = true;
        android_lite.AddScenario(android_lite1_b, false);
        android_lite.AddScenario(android_lite2_b, false);
        // The remaining packs, including the full third free pack, appear only as advertised
        // entries.
        android_lite.AddScenario(f3, true);
        android_lite.AddScenario(p1, true);
        android_lite.AddScenario(p2, true);
        android_lite.AddScenario(freebuild, true);
		
		AndroidLiteVersion = android_lite;
	}
		
	public static bool IsTestMode() {
		return false;
	}
	
	public static EditionConfig GetEditionConfig(MainScript.GameEdition e) {
	
		// Only the three Android configurations are reachable here, and any other edition value
		// falls through to null.
		switch(e) {
		case MainScript.GameEdition.BuildingGame: return AndroidBuildingGame; 	
		case MainScript.GameEdition.CraneMissions_Full: return AndroidFullVersion; 
		case MainScript.GameEdition.CraneMissions_Lite: return AndroidLiteVersion;
		}		
		
		return null;
	}
	
	
	private static Scenario CreateIOS_Lite1() {
		// Level names are given by hand here, and unlocking follows their order in this list. So
		// level_f1_3_4 unlocks from level_f1_3_2, the entry before it.
		Scenario s =  new Scenario("sceneries/free1", "Assets/cranemissions_game/scenes/freepack1", "chooselevel_freepack1");

		List<string> levelnames = new List<string>();
        levelnames.Add("level_f1_1_1");
        levelnames.Add("level_f1_1_2");
        levelnames.Add("level_f1_1_3");
        levelnames.Add("level_f1_2_1");
        levelnames.Add("level_f1_2_2");
        levelnames.Add("level_f1_3_1");
        levelnames.Add("level_f1_3_2");
        levelnames.Add("level_f1_3_4");
        levelnames.Add("level_f1_4_1");
        levelnames.Add("level_f1_5_1");
		
		s.SetLevelFileNames(levelnames);

		return s;
	}

	private static Scenario CreateIOS_Lite2() {
		Scenario s =  new Scenario("sceneries/free2", "Assets/cranemissions_game/scenes/freepack2", "chooselevel_freepack2");
		
		string prefix = "level_f2_";
		List<string> levelnames = new List<string>();
        levelnames.Add(prefix + "1_1");
        levelnames.Add(prefix + "1_2");
        levelnames.Add(prefix + "1_4");

		s.SetLevelFileNames(levelnames);
		
		return s;
	}
	
	/// <summary>
	/// Holds the mutable settings for one game edition, and the static constructor fills one
	/// instance per edition.
	/// </summary>
	public class EditionConfig {
		public bool mShowAdvertising;
        public bool mShowInterstitials;
        public string mInterstitialID;
		public bool mBuyMenu;
		public List<Scenario> mScenarios;
		public bool mShowMore2Come;
        public bool mPromoteFullVersion;
        public bool mShowRateButton;
        public bool mShowRateMenu;
		
		public EditionConfig() {
			mScenarios = new List<Scenario>();
		}
		
		/// <summary>
		/// Scenarios keep the order in which they are added, and both flags are written before the
		/// copy is stored.
		/// </summary>
		public void AddScenario(Scenario s, bool onlyadvertise, bool shownewlevels=false) {
			s.mOnlyAdvertise = onlyadvertise;
            s.mShowNewLevelsSign = shownewlevels;
			mScenarios.Add (s);
		}
	}
}
