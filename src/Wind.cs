/*
 * Simulates a drifting wind that pushes the crane hook and, once the game has started or
 * mBlowBeforeStart is set, each block without mNoWindAttack unless mJustCrane is set. A target
 * direction is re-randomised around mMainDir after a random interval, limited to mMaxChangeDist
 * from the current wind. The current wind eases toward that target each physics step. Force grows
 * with collider extent across the wind and with mass. An audio source follows wind strength,
 * updated from FixedUpdate, or from Update while time is nearly stopped.
 */
using System;

using UnityEngine;

public class Wind : MonoBehaviour
{
	public Vector2 		mMainDir;
	public Vector2 		mRandomComponent;
	public float		mMinChangeTime;
	public float		mMaxChangeTime;
	public float		mMaxChangeDist;
		
	public bool			mJustCrane;
	public bool			mBlowBeforeStart;
	
	HookScript 			mHookScript;

	Vector2				mCurrentWindDirection;
	Vector2 			mNextWindDirection;
	Vector2				mNormalWindDir;
	float				mNextDirectionTTL;
	
	PlayerScript		mPlayerScript;
	float 				mLastSoundUpdateTime;
	
	
	// Use this for initialization
	void Start ()
	{
		mHookScript = (HookScript)FindObjectOfType(typeof(HookScript));
		mPlayerScript = (PlayerScript)FindObjectOfType(typeof(PlayerScript));
		UpdateWindDirection();
	}
	
	void UpdateWindDirection()
	{
		float 	lrandom = UnityEngine.Random.value;
		
		// The interval blends the two times; with min 2, max 6 and random 0.25 it gives 0.5 + 4.5
		// = 5 seconds.
		mNextDirectionTTL	= lrandom * mMinChangeTime + (1.0f - lrandom) * mMaxChangeTime;
		// Each axis is offset by a uniform amount within ±mRandomComponent on that axis.
		mNextWindDirection	= mMainDir + 2.0f * new Vector2(mRandomComponent.x * (UnityEngine.Random.value - 0.5f), mRandomComponent.y * (UnityEngine.Random.value - 0.5f));
		
		// Max diff
		Vector2	lchange = mNextWindDirection - mCurrentWindDirection;
		
		// A larger change is scaled down to the limit; for example (3,4), of magnitude 5, with a
		// limit of 2 becomes (1.2,1.6).
		if (lchange.magnitude > mMaxChangeDist)
		{
			lchange.Normalize();
			lchange *= mMaxChangeDist;
		}
		
		mNextWindDirection = mCurrentWindDirection + lchange;
	}
	
	void UpdateSound()
	{
		// Limits sound updates to at most four per second.
		if (Time.time - mLastSoundUpdateTime < 0.25f)
			return;
		mLastSoundUpdateTime = Time.time;
		
		
		if (MainScript.GetPlaySound())
		{
			if (!audio.isPlaying)
				audio.Play();
			// update volume and pitch
			float	lvolume = mCurrentWindDirection.magnitude;
			
			audio.pitch = 1.0f;
			// Volume is 0.05 + 0.05 × strength², so a wind of strength 2 gives 0.25.
			audio.volume = lvolume * lvolume * 0.05f + 0.05f;
		}
		else
		{
			if (audio.isPlaying)
				audio.Stop();
		}
	}
	
	void Update()
	{
		// FixedUpdate does not run while timeScale is zero, so Update keeps the sound state in
		// step while time is stopped.
		if (Time.timeScale < 0.01)
			UpdateSound();
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		UpdateSound();
		
		mNextDirectionTTL -= Time.fixedDeltaTime;
		if (mNextDirectionTTL < 0)
			UpdateWindDirection();
		
		float			lPercentageCurrent = 0.97f;
		
		// Exponential smoothing moves the current wind 3% of the remaining gap toward the target
		// each physics step.
		mCurrentWindDirection = mCurrentWindDirection * lPercentageCurrent + mNextWindDirection * (1.0f - lPercentageCurrent);
		mNormalWindDir = mCurrentWindDirection.normalized;
		
		ApplyWind(mHookScript.rigidbody);
		
		if (mBlowBeforeStart || mPlayerScript.IsGameStarted())
		{
			if (!mJustCrane)
			{
				BlockScript[]	lblocks = (BlockScript[])FindSceneObjectsOfType(typeof(BlockScript));
			
				foreach (BlockScript lblock in lblocks)
				{
					if (lblock.mNoWindAttack)
						continue;
						
					if (lblock.rigidbody != null)
						ApplyWind(lblock.rigidbody);
				}
			}
		}
	}
	
	void ApplyWind(Rigidbody r)
	{
		// Compute area
		Collider[]				lcolliders = r.GetComponentsInChildren<Collider>();
		
		if (lcolliders != null && lcolliders.Length > 0)
		{
			float				larea = 0.0f;
			
			// Summarize their areas

			foreach (Collider lcollider in lcolliders)
			{
				// Adds each collider's world bounding-box extent across the wind. A wind along x
				// counts the box height, and a wind along y counts its width.
				larea += Mathf.Abs(mNormalWindDir.x * lcollider.bounds.size.y) + Mathf.Abs(mNormalWindDir.y * lcollider.bounds.size.x);
			}
			
			float				lmass_factor = 1.0f;
			
			// With no block grabbed the force scales with the full mass. With a block grabbed it
			// uses mass/(1+mass); a mass of 3 gives 0.75, and heavy bodies approach 1.
			if (mHookScript.GetGrabbedBlock() == null)
				lmass_factor = r.mass / 1.0f;
			else
				lmass_factor = r.mass / (1.0f + r.mass);
				
			r.AddForce(mCurrentWindDirection * larea * lmass_factor);
		}
	}
}
