/*
 * Spawns copies of a block prefab at an offset from this object whenever the space across it has
 * stayed clear long enough, and pulses the object's mesh colours green. CheckEmpty casts four
 * pairs of opposed rays across the local unit square. Start spawns at once if that square is
 * clear, and FixedUpdate repeats the check every 20 physics steps, spawning after more than half a
 * second of consecutive clear checks. Update recolours the mesh each frame.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BlockCreator : MonoBehaviour
{
	private HashSet<BlockScript>			mAllContacts;
	
	private const int ReallyCheckPeriod = 20;

	public Transform						mBlock;
	public Vector3							mSpawnOffset;
	public Vector3							mRotation;
	
	BlockScript								mLastCreated;
	float									mCountTime;
	int 									mReallyCheckCounter;
	
	void Awake()
	{
		// Renames the parent, so this object must have a parent transform.
		transform.parent.name = "BlockCreator_" + mBlock.name;
		
		UpdateColors();
	}
	
	// Use this for initialization
	void Start ()
	{
		mAllContacts = new HashSet<BlockScript>();
		
		if (CheckEmpty())
			CreateBlock();
	}
	
	void CreateBlock()
	{
		Quaternion 		lquaternion = Quaternion.Euler(mRotation);
		Instantiate(mBlock, transform.position + transform.localToWorldMatrix.MultiplyVector(mSpawnOffset), transform.rotation * lquaternion);
		
	}
	
	bool CheckEmpty()
	{
		// Do 4 tests
		const int		ltestcount = 4;
		
		float			lstep = 1.0f / ltestcount;
		
		Ray		lrayA = new Ray();
		Ray		lrayB = new Ray();
		
		// With lstep 0.25, the rays run at local heights -0.375, -0.125, 0.125 and 0.375. Each
		// line is cast in both directions because a Unity raycast does not report a collider that
		// the ray starts inside.
		for (float i = 0; i < ltestcount; i++)
		{
		
			lrayA.origin = transform.localToWorldMatrix.MultiplyPoint(new Vector3(-0.5f, -0.5f + lstep * 0.5f + i * lstep, 0.0f));
			Vector3	lend = transform.localToWorldMatrix.MultiplyPoint(new Vector3(+0.5f, -0.5f + lstep * 0.5f + i * lstep, 0.0f));
			
			Vector3	ldir = lend - lrayA.origin;
		
			lrayA.direction = ldir;
			lrayA.direction.Normalize();
		
			lrayB.origin = lend;
			lrayB.direction = -ldir;
			lrayB.direction.Normalize();
		
			// The mask leaves out this object's own layer so that the creator's own colliders do
			// not count as blocking.
			int	lmask = ~(1 << gameObject.layer);
		
			RaycastHit		lplace = new RaycastHit();
			if (Physics.Raycast(lrayA, out lplace, ldir.magnitude, lmask) ||
				Physics.Raycast(lrayB, out lplace, ldir.magnitude, lmask))
			{
				return false;
			}
		}
		
		return true;
	}
	
	void 			FixedUpdate()
	{
		mReallyCheckCounter++;
		
		// Only every 20th fixed step checks, and each clear check adds 20 steps of time. With a
		// 0.02 s step that is 0.4 s, so the second clear check in a row reaches 0.8 > 0.5 and
		// spawns. Any blocked check resets the count.
		if ((mReallyCheckCounter % ReallyCheckPeriod) == 0)
		{
			if (CheckEmpty())
				mCountTime += Time.fixedDeltaTime * ReallyCheckPeriod;
			else
				mCountTime = 0.0f;
				
			if (mCountTime > 0.5f)
			{
				mCountTime = 0.0f;
				
				CreateBlock();
			}
		}
	}
	
	void 			UpdateColors()
	{
		MeshFilter[] 		lfilters = GetComponents<MeshFilter>();
		
		Color				lcolor = new Color();
		
		foreach (MeshFilter lfilter in lfilters)
		{
			Mesh 			lmesh = lfilter.mesh;
			Color[]			lcolors = new Color[lmesh.vertexCount];
			
			// PingPong over 0.5 gives 0 to 0.5 and back each second, so alpha swings between 0.2
			// and 0.4.
			lcolor.a = 0.2f + 0.2f * Mathf.PingPong(Time.time, 0.5f) / 0.5f;
			lcolor.r = 0.2f;
			lcolor.g = 1.0f;
			lcolor.b = 0.2f;
			
			for (int i = 0; i < lcolors.Length; i++)
			{
				lcolors[i] = lcolor;
			}
			
			lmesh.colors = lcolors;
			lmesh.RecalculateBounds();
			lmesh.RecalculateNormals();
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateColors();
	}
}
