/*
 * Simulates a bobbing water volume that applies buoyancy and vertical drag to block colliders
 * inside its trigger. Trigger enter and exit add and remove colliders that have blocks with
 * rigidbodies, and switch the hook's in-water flag when the claw crosses the surface. Each physics
 * step, FixedUpdate moves the surface, drops destroyed colliders and weights each collider's
 * cached sample points by depth. It then applies one force at their weighted center. Sample points
 * come from a static cache that is built on first contact.
 */
using UnityEngine;
using System.Collections.Generic;

public class Water : MonoBehaviour {
	/// <summary>
	/// Sample points lie on a 3 x 3 grid across each collider's mesh bounds.
	/// </summary>
	private const int FloatSegmentCount = 3;
	private HashSet<Collider> mAllContacts;
	
	
	public float mSwingSpeed;
	public float mSwingAmplitude;
	public float mSwingSpeed2;
	public float mSwingAmplitude2;

	private Vector3 mOrigin;
	private Vector3 mStartScale;
	
	private float mStartTime;
	
	private class ColliderData{
		public Vector3 mSegmentXExtent;
		public Vector3 mSegmentYExtent;
		public float mSegmentVolume;
		public List<Vector3> mPoints = new List<Vector3>();
	}
	private HookScript mHookScript;

	
	// Use this for initialization
	void Start () {
		// The water gets its own Rigidbody, frozen on every axis and without gravity, so it does
		// not move under physics.
		Rigidbody r = gameObject.AddComponent<Rigidbody>();
		r.useGravity = false;
		r.constraints = RigidbodyConstraints.FreezeAll;
		
		mAllContacts = new HashSet<Collider>();
		
		mOrigin = transform.position;
		mStartScale = transform.localScale;
			
		mHookScript = ((HookScript)FindObjectOfType(typeof(HookScript)));
		mStartTime = Time.fixedTime;
		
		// Drops the data of colliders destroyed since, such as those of an earlier level.
		foreach(Collider ci in new List<Collider>(mColliderData.Keys)){
			if(ci == null){
				mColliderData.Remove(ci);
			}
		}
	}
	
	/// <summary>
	/// Static cache shared by all water objects, pruned of destroyed colliders when a water object
	/// starts or sees one destroyed in it. Data is sampled once per collider, with its scale at the
	/// first contact.
	/// </summary>
	static Dictionary<Collider, ColliderData> mColliderData = new Dictionary<Collider, ColliderData>();
	
	/// <summary>
	/// Requires a MeshFilter on the collider's object. The cell volume is the product of the world
	/// lengths of one third of each bounds extent; for example, extents of 0.5 at scale 1 give
	/// 0.167 * 0.167 ≈ 0.028.
	/// </summary>
	static ColliderData CreateColliderData(Collider ci){
		ColliderData D = new ColliderData();
		
		MeshFilter MF = ci.GetComponent<MeshFilter>();
		Bounds B = MF.mesh.bounds;
				
		D.mSegmentXExtent = new Vector3(B.extents.x/FloatSegmentCount, 0,0);
		D.mSegmentYExtent = new Vector3(0, B.extents.y/FloatSegmentCount, 0);
		
		Vector3 WorldSegmentXExtent = ci.transform.localToWorldMatrix.MultiplyVector(D.mSegmentXExtent);
		Vector3 WorldSegmentYExtent = ci.transform.localToWorldMatrix.MultiplyVector(D.mSegmentYExtent);
		
		D.mSegmentVolume = WorldSegmentXExtent.magnitude* WorldSegmentYExtent.magnitude;
		
		for(int x = 0; x < FloatSegmentCount; x++){
			// Grid points lie at 1/4, 2/4 and 3/4 of the bounds on each axis, at local z = 0.
			float Param1 = (float)(x+1)/(FloatSegmentCount+1);
			float px = B.min.x * (1.0f-Param1) + B.max.x * Param1;
			for(int y = 0; y < FloatSegmentCount; y++){
				float Param2 = (float)(y+1)/(FloatSegmentCount+1);
				float py = B.min.y * (1.0f-Param2) + B.max.y * Param2;
				Vector3 PointInBox = new Vector3(px, py, 0);
				
				Vector3 PointInWorld = ci.transform.localToWorldMatrix.MultiplyPoint(PointInBox);
				
				RaycastHit hit = new RaycastHit();
				
				// A ray from 10 units in front, 20 units long along +z, keeps only points over the
				// collider's actual shape. Shapes that fill less of their bounds get fewer points.
				// Points are stored in local space so they move with the body.
				PointInWorld.z-=10;
				if (ci.Raycast(new Ray(PointInWorld, new Vector3(0,0,1)), out hit, 20.0f)) {
					D.mPoints.Add(PointInBox);
				}
			}
		}
		
		return D;
	}
	
	static ColliderData GetColliderData(Collider ci){		
		ColliderData D  = null;
				
		if(!mColliderData.ContainsKey(ci)){
			D = CreateColliderData(ci);
			mColliderData.Add(ci, D);
		}else{
			D = mColliderData[ci];	
		}		
		
		return D;
	}
	
	
	void FixedUpdate () {
		// The surface height is taken as the position plus half of the y scale.
		float WaterY = transform.position.y + transform.localScale.y*0.5f;
		float WaterDensity = 5;
		
		float DeltaTime = Time.fixedTime - mStartTime;
		
		// The position moves by half the offset and the scale by the full offset. The bottom edge
		// therefore stays fixed while the surface rises and falls by Offset.
		float Offset =  - Mathf.Sin(DeltaTime*Mathf.PI*mSwingSpeed)*mSwingAmplitude -  Mathf.Sin(DeltaTime*Mathf.PI*mSwingSpeed2)*mSwingAmplitude2;
		
		transform.position = mOrigin + new Vector3(0, Offset*0.5f,0);
		transform.localScale = mStartScale + new Vector3(0, Offset,0);
		
		// check if there's any null data (collider has been destroyed)
		List<Collider> DestroyedContacts = null;
		// Destroyed colliders are collected first and removed afterwards, because a HashSet cannot
		// be changed while it is being enumerated.
		foreach(Collider ci in mAllContacts){
			if(ci == null){
				if(DestroyedContacts == null){
					DestroyedContacts = new List<Collider>();
				}
				DestroyedContacts.Add(ci);
			}   
		}    
		
		if(DestroyedContacts != null){
			foreach(Collider ci in DestroyedContacts){
				mAllContacts.Remove(ci);
				mColliderData.Remove(ci);
			}
		}
		
		foreach(Collider ci in mAllContacts){
			ColliderData CD = GetColliderData(ci);
			
			// These are the vertical world spans of the two segment vectors; the larger sets the
			// half-width of the band where a point counts as partly submerged.
			float XExtent = Mathf.Abs(ci.transform.localToWorldMatrix.MultiplyVector(CD.mSegmentXExtent).y);
			float YExtent = Mathf.Abs(ci.transform.localToWorldMatrix.MultiplyVector(CD.mSegmentYExtent).y);
			float MaxExtent = Mathf.Max (XExtent, YExtent);
			
			Vector3 Local = Vector3.zero;
			float SpreadOutSum = 0;
			foreach(Vector3 V in CD.mPoints){
				
				Vector3 P = ci.transform.localToWorldMatrix.MultiplyPoint(V);
				
				float Difference = P.y-WaterY;
				

				// The weight is 1 at MaxExtent or more below the surface and 0 at MaxExtent above
				// it. For example, MaxExtent 0.2 and a point 0.1 below give (0.1 + 0.2) / 0.4 =
				// 0.75.
				float SpreadOut = Mathf.Clamp01((-Difference+MaxExtent)/(2*MaxExtent));
				
				if(SpreadOut > 0){				
					Local+= P*SpreadOut;
					SpreadOutSum+=SpreadOut;

				}
			}
			
			if(SpreadOutSum > 0){
				// The weighted mean of the submerged points, with z set to zero, is where the
				// force is applied.
				Local/=SpreadOutSum;
				
				Rigidbody r = GetRigidbody(ci);
				
				Local.z = 0;
				Vector3 PV = r.GetPointVelocity(Local);
				PV.x = 0;
				PV.z = 0;
				float v = PV.magnitude;
				// Buoyancy opposes gravity, scaled by total weight, cell volume and a density of
				// 5. Drag opposes only the vertical velocity at that point, with a factor of 3.
				Vector3 F0  = -Physics.gravity*SpreadOutSum*CD.mSegmentVolume*WaterDensity;
				
				Vector3 Norm = PV.normalized;
				Vector3 FDrag = -v*Norm*SpreadOutSum*CD.mSegmentVolume*3.0f;
					
				r.AddForceAtPosition(F0 + FDrag, Local);
				
			}
		}   
	} 
	
	/// <summary>
	/// Falls back to the first Rigidbody among the parent's children when the collider's own object
	/// has none.
	/// </summary>
	private Rigidbody GetRigidbody(Collider ci){
		Rigidbody r = ci.gameObject.GetComponent<Rigidbody>();
		
		if(r == null && ci.transform.parent != null){
			r = ci.transform.parent.GetComponentInChildren<Rigidbody>();
		}
		
		return r;
	}
	
	/// <summary>
	/// Searches the parent's children before the collider's own object, the reverse of
	/// GetRigidbody's order.
	/// </summary>
	private BlockScript GetBlockScript(Collider ci){
		BlockScript b = null;
		
		if(ci.transform.parent != null){
			b = ci.transform.parent.GetComponentInChildren<BlockScript>();	
		}
		
		if(b == null){
			b = ci.gameObject.GetComponent<BlockScript>();
		}
		
		return b;
	}
	
	private bool IsHookCollider(Collider ci){
		if(mHookScript.mClawCollider == ci){
			return true;
		}
		return false;
	}
	
	void OnTriggerEnter(Collider ci) {
		// Static objects are ignored on both entry and exit.
		if(ci.gameObject.isStatic){
			return;
		}
		// The hook's claw only switches the hook's water flag and is never added to the buoyancy
		// contacts.
		if(IsHookCollider(ci)){
			mHookScript.SetInWater(true);
			return;
		}
				
		BlockScript b = GetBlockScript(ci);
			
		if(b != null && b.rigidbody != null){
			b.SetColliderInWater(true);
			mAllContacts.Add(ci); 
		}
	}
	
	void OnTriggerExit(Collider ci) {
		if(ci.gameObject.isStatic){
			return;
		}
		if(IsHookCollider(ci)){
			mHookScript.SetInWater(false);
			return;
		}
		
		BlockScript b = GetBlockScript(ci);							

		if(b != null && b.rigidbody != null){
			b.SetColliderInWater(false);
			mAllContacts.Remove(ci);
		}
	}
		
	// Update is called once per frame
	void Update () {
	}
}
