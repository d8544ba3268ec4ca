using UnityEngine;

/// <summary>
/// A block the crane can move. It counts its colliders that are in water.
/// </summary>
public class BlockScript : MonoBehaviour
{
	public bool		mCanNotGrab;
	public bool		mNoWindAttack;
	
	int				mCollidersInWater;
	
	public void SetColliderInWater(bool inwater)
	{
		mCollidersInWater += inwater ? 1 : -1;
	}
	
	public bool IsInWater()
	{
		return mCollidersInWater > 0;
	}
}
