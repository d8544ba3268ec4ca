/*
 * Each physics step, pushes the body along its x velocity with force mass * mFactor, using +x when
 * nearly still.
 */
using UnityEngine;

public class SwingScript : MonoBehaviour {
	public float mFactor;
	
	void Start () {
	}
	
	
	void FixedUpdate () {
		Vector3 V = rigidbody.velocity;
		V.y = 0;
		V.z = 0;
		
		if(V.sqrMagnitude < 0.001f){
			V.x = 1;
		}
		V.Normalize();
		rigidbody.AddForce(V*rigidbody.mass * mFactor);
	}
	
	void Update () {
	
	}
}
