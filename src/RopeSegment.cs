using UnityEngine;

public class RopeSegment : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Unity calls this when a joint on this object breaks.
	/// </summary>
	void OnJointBreak(float force) {
	}
	
	void Update () {
	}
}
