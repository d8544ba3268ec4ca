/*
 * Holds inspector-set level chooser fields and a background texture with its size, plus a static
 * LevelList shared across all instances, and has no behaviour.
 */
using UnityEngine;

public class ChooseLevel_Pay1 : MonoBehaviour
{
	public LevelScrollViewWrapper		mLevelChooser;
	
	public Texture						mBackgroundTexture;
	public float						mBackGroundHeight;
	public float						mBackGroundWidth;
	
	public static LevelList				mLevelList;
}
