/*
 * Holds inspector-set fields for a level chooser, a scroll view wrapper and a background texture
 * with its size, and has no behaviour.
 */
using UnityEngine;

public class ChooseLevel_Free2 : MonoBehaviour
{
	public LevelScrollViewWrapper		mLevelChooser;
	
	public Texture			mBackgroundTexture;
	public float			mBackGroundHeight;
	public float			mBackGroundWidth;
}
