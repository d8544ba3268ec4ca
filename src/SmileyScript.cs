/*
 * Controls a smiley block's movement and face. In FixedUpdate it pushes the body sideways with an
 * acceleration that is re-rolled every mChangeIntervall seconds once the game has started. It then
 * picks one of four face materials from water contact, speed, contact with the hook, objects
 * resting on top and the current game mode. IsHappyInShelter applies the same hook, on-top and
 * cover checks for callers. Start must find the PlayerScript and HookScript in the scene and a
 * BlockScript on this object.
 */
using UnityEngine;

public class SmileyScript : MonoBehaviour{
	public float mRandomAccel;
	public float mConstantAccel;
	public float mChangeIntervall;
	public bool mLowDrag;
	
	public Material mMatHappy;
	public Material mMatIndifferent;
	public Material mMatShocked;
	public Material mMatUnhappy;
	
	public bool mHappyInWater = false;
	
	/// <summary>
	/// Starting at zero makes the first FixedUpdate choose an acceleration at once.
	/// </summary>
	private float mTimeToChangeAccel = 0;
	private float mCurrentAccel= 0;
	
	private PlayerScript mPlayerScript;
	private HookScript mHookScript;
	private BlockScript mBlock;

	// Use this for initialization
	void Start (){
		mPlayerScript = ((PlayerScript) FindObjectOfType(typeof(PlayerScript)));
		mHookScript = ((HookScript)FindObjectOfType(typeof(HookScript)));
		mBlock = GetComponent<BlockScript>();
	}
	
	// Update is called once per frame
	void Update (){
	}
	
	/// <summary>
	/// Skips the assignment when the renderer already uses this material.
	/// </summary>
	void SetMaterial(Material m){
		if(gameObject.renderer.sharedMaterial == m)
			return;
		
		gameObject.renderer.material = m;
	}

	public bool IsHappyInShelter() {
		if(CheckIsSomethingOnTop()) {
			return false;
		}
		
		if (mHookScript.mContactDetector.mAllContacts.Contains(mBlock)) {
			return false;
		}

		
		return HasCover();
	}

	bool HasCover() {	
		Vector3[] CheckStepMul= new Vector3[5];
		Vector3[] RayDir = new Vector3[5];
		
		RayDir[0] = Vector3.up;
		RayDir[1] = Vector3.up;
		RayDir[2] = Vector3.up;
		RayDir[3] = new Vector3(1.0f,0,0);
		RayDir[4] = new Vector3(-1.0f,0,0);
		
		RaycastHit hit = new RaycastHit();
		
		
		// The loop runs once per CheckStepMul entry and casts along RayDir[i]. That means three
		// rays straight up, then one to the right and one to the left.
		for(int i=0;i<CheckStepMul.Length;i++){
			// Bit of a hack to not check for collision with the smiley itself
			int layerMask = ~(1 << gameObject.layer);
			
			// Each ray must hit an object with a BlockScript within 10 units. A miss, or a hit on
			// anything else, means the smiley has no cover.
			if(Physics.Raycast(new Ray(rigidbody.position, RayDir[i]), out hit, 10.0f, layerMask)){
				BlockScript bs = hit.collider.gameObject.GetComponent<BlockScript>();
				
				if(bs == null){
					return false;
				}
			}else{
				return false;
			}
		}
		
		return true;
	}

	bool CheckIsSomethingOnTop(){
		float CheckDistance = 0.01f;
		
		float BlockOffset = 0;

		// The probes sit half of localScale.x above the center plus 0.01, at x offsets of 0 and
		// ±0.3 of the scale. For example, at scale 1 they are 0.51 up, at x = 0, 0.3 and -0.3.
		Vector3 Check1 = rigidbody.position + new Vector3(0,transform.localScale.x*0.5f + CheckDistance + BlockOffset, 0);
		Vector3 Check2 = rigidbody.position + new Vector3(transform.localScale.x*0.3f,transform.localScale.x*0.5f + CheckDistance + BlockOffset, 0);
		Vector3 Check3 = rigidbody.position + new Vector3(-transform.localScale.x*0.3f,transform.localScale.x*0.5f + CheckDistance + BlockOffset, 0);

		// Bit of a hack to not check for collision with the smiley itself
		int layerMask = ~(1 << gameObject.layer);
		return Physics.CheckSphere(Check1,CheckDistance, layerMask) || Physics.CheckSphere(Check2,CheckDistance, layerMask) || Physics.CheckSphere(Check3,CheckDistance, layerMask);

	}

	void FixedUpdate (){
		mTimeToChangeAccel-= Time.fixedDeltaTime;
		if(mTimeToChangeAccel < 0){
			// The acceleration is uniform between mConstantAccel - mRandomAccel and mConstantAccel
			// + mRandomAccel. For example, 0 and 2 give a value in -2..2.
			mCurrentAccel = mConstantAccel + (-0.5f + Random.value)*2*mRandomAccel;
			mTimeToChangeAccel = mChangeIntervall;
		}		
		
		if(rigidbody != null && mPlayerScript.IsGameStarted()){
			// The force is multiplied by mass, so the resulting acceleration is the same for any
			// mass.
			rigidbody.AddForce(new Vector3(mCurrentAccel*rigidbody.mass,0,0));
		}	
		
		// Water takes priority. Out of water, a speed above 1 shows the shocked face and returns
		// before the hook and game-mode checks.
		if(mBlock.IsInWater()){
			if(mPlayerScript.mGameMode == PlayerScript.GameMode.SmileyInWater){
				SetMaterial(mMatHappy);
			}else if(mHappyInWater){
				SetMaterial(mMatHappy);
			}else{
				SetMaterial(mMatUnhappy);
			}
		}else{
			if(rigidbody != null){
				if(rigidbody.velocity.magnitude > 1){
					SetMaterial(mMatShocked);
					return;
				}
			}
			
			
			if (mHookScript.mContactDetector.mAllContacts.Contains(mBlock)) {
				// While held by the hook, a block flagged mCanNotGrab looks unhappy rather than
				// shocked.
				if(mBlock.mCanNotGrab) {
					SetMaterial (mMatUnhappy);	
				}
				else {
					SetMaterial(mMatShocked);
				}
			}
			else if(CheckIsSomethingOnTop()){
				SetMaterial(mMatUnhappy);
			}else if(mPlayerScript.mGameMode == PlayerScript.GameMode.SmileyInShelter){
				if(HasCover()){
					SetMaterial(mMatHappy);
				}else{
					SetMaterial(mMatIndifferent);
				}
			}else if(mPlayerScript.mGameMode == PlayerScript.GameMode.SmileyTouchingGreen){
				if(mPlayerScript.IsSmileyTouchingGreen(this)){
					SetMaterial(mMatHappy);
				}else{
					SetMaterial(mMatIndifferent);
				}
			}else{
				SetMaterial(mMatIndifferent);
			}
		}
	}	
}
