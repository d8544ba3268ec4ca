using UnityEngine;

/// <summary>
/// The crane's hook, on the hook's Rigidbody. Its grab button grabs the first touching block that
/// may be grabbed, held by a FixedJoint, or lets the held block go.
/// </summary>
public class HookScript : MonoBehaviour
{
	public ContactDetector		mContactDetector;
	public Collider				mClawCollider;
	
	bool						mInWater;
	BlockScript					mGrabbedBlock;
	FixedJoint					mGrabJoint;
	
	public void SetInWater(bool inwater)
	{
		if (inwater == mInWater)
			return;
		
		mInWater = inwater;
		
		if (MainScript.GetPlaySound())
			AudioSource.PlayClipAtPoint(inwater ? MainScript.GetWaterSplashSound() : MainScript.GetLeaveWaterSound(), transform.position);
	}
	
	public BlockScript GetGrabbedBlock()
	{
		return mGrabbedBlock;
	}
	
	void Grab()
	{
		foreach (BlockScript lblock in mContactDetector.mAllContacts)
		{
			if (lblock.mCanNotGrab)
				continue;
			
			mGrabJoint = gameObject.AddComponent<FixedJoint>();
			mGrabJoint.connectedBody = lblock.rigidbody;
			mGrabbedBlock = lblock;
			return;
		}
	}
	
	void Release()
	{
		Destroy(mGrabJoint);
		mGrabJoint = null;
		mGrabbedBlock = null;
	}
	
	void OnGUI()
	{
		MainScript.SetGUIMatrix();
		
		// The button sits in a lower corner, on the side the settings name.
		float		lsize = DataStore.GetSmallControls() ? 70.0f : 110.0f;
		float		lx = DataStore.GetGrabLeft() ? 10.0f : MainScript.GUIWidth() - lsize - 10.0f;
		
		if (GUI.Button(new Rect(lx, MainScript.GUIHeight() - lsize - 10.0f, lsize, lsize), MainScript.GetTexture("grabbutton"), MainScript.NoStyle))
		{
			if (mGrabbedBlock == null)
				Grab();
			else
				Release();
		}
		
		MainScript.ResetGUIMatrix();
	}
}
