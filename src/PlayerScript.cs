using UnityEngine;

/// <summary>
/// The level's player: its game mode, whether the game has started, and the green target colliders
/// the level gives it.
/// </summary>
public class PlayerScript : MonoBehaviour
{
	public enum GameMode
	{
		Normal,
		SmileyInWater,
		SmileyInShelter,
		SmileyTouchingGreen
	};
	
	public GameMode			mGameMode;
	public Collider[]		mGreenColliders;
	
	bool					mGameStarted = false;
	
	void Update ()
	{
		// The player's first touch in the level starts the game.
		if (Input.GetMouseButtonDown(0))
			mGameStarted = true;
	}
	
	public bool IsGameStarted()
	{
		return mGameStarted;
	}
	
	public bool IsSmileyTouchingGreen(SmileyScript smiley)
	{
		foreach (Collider lgreen in mGreenColliders)
		{
			if (lgreen.bounds.Intersects(smiley.collider.bounds))
				return true;
		}
		return false;
	}
}
