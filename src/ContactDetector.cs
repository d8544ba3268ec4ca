using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A trigger on the hook that keeps the blocks inside it, found on the collider's object or its
/// parent.
/// </summary>
public class ContactDetector : MonoBehaviour
{
	public HashSet<BlockScript>		mAllContacts = new HashSet<BlockScript>();
	
	BlockScript GetBlockScript(Collider ci)
	{
		BlockScript b = ci.GetComponent<BlockScript>();
		
		if (b == null && ci.transform.parent != null)
			b = ci.transform.parent.GetComponent<BlockScript>();
		
		return b;
	}
	
	void OnTriggerEnter(Collider ci)
	{
		BlockScript b = GetBlockScript(ci);
		
		if (b != null)
			mAllContacts.Add(b);
	}
	
	void OnTriggerExit(Collider ci)
	{
		BlockScript b = GetBlockScript(ci);
		
		if (b != null)
			mAllContacts.Remove(b);
	}
}
