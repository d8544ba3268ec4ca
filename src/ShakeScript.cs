using UnityEngine;

/// <summary>
/// Component with no fields; its callbacks do nothing.
/// </summary>
public class ShakeScript : MonoBehaviour {
	public ShakeScript () {}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
