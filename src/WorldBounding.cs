/*
 * Turns this object's mesh inside out and adds a mesh collider built from the flipped mesh, so its
 * faces point inward.
 */
using UnityEngine;

public class WorldBounding : MonoBehaviour
{
	void 		Awake()
	{
		MeshFilter		lmesh = GetComponent<MeshFilter>();
		
		// Reverse triangles
		int[] 			ltriangles = lmesh.mesh.triangles;
		int[]			lnew_triangles = new int[ltriangles.Length];
		
		// Swapping the second and third index of each triangle reverses its winding, which flips
		// the side that faces outward.
		for (int i = 0; i < lnew_triangles.Length / 3; i++)
		{
			int	lstart = i * 3;
			
			lnew_triangles[lstart]          = ltriangles[lstart];
			lnew_triangles[lstart + 1]      = ltriangles[lstart + 2];
			lnew_triangles[lstart + 2]      = ltriangles[lstart + 1];
		}
		
		lmesh.mesh.triangles = lnew_triangles;
		
		MeshCollider			lcollider = gameObject.AddComponent<MeshCollider>();
		// The collider is assigned after the triangles are replaced, so it uses the reversed
		// winding.
		lcollider.sharedMesh = lmesh.mesh;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void OnCollisionEnter(Collision ci)
	{
		if (ci.collider.GetComponent<BlockScript>() != null)
		{
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
