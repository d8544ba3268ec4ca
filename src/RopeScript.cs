/*
 * Builds a physical rope between the parents of two connection transforms and renders it as a flat
 * textured strip. Start makes a chain of rigidbodies: the two end bodies with inner segments
 * between them, each pair linked by a spring joint. The ends are pinned at their connection points
 * and the inner links are limited to a computed length. CreateMesh builds the strip's triangles
 * and UVs once. Every frame, Update moves the strip's vertices to follow the chain through
 * getRopePos and draws the mesh directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class RopeScript : MonoBehaviour {
	private const float RopeThickness = 0.085f;
	private const float DesiredRopeSegmentLenght = 0.15f;
	private const float SpringForce = 350;

	public Transform mRopeConnect1;
	public Transform mRopeConnect2;
	private Rigidbody mBody1;
	private Rigidbody mBody2;
	
	public Material mRopeMaterial;
	
	public float mLength;
	public float mSegmentMass;
	public float mSegmentDrag;
	public float mSegmentAngularDrag;
	public float mRopeSpringForce;
	public bool mHasCollision;
	
	private Mesh mRopeMesh;
	private Vector3[] mRopeVertices;
	
	private int mVisSegments;
	
	private List<Rigidbody> mRopeBodies;
	void Start () {	
		// A spring force of zero counts as unset and falls back to the class default of 350.
		if(mRopeSpringForce == 0){
			mRopeSpringForce = SpringForce;
		}
		// The number of drawn segments grows with length. For example, a length of 3 gives
		// CeilToInt(4 + 2.25) = 7.
		if(mLength < 0.35){
			mVisSegments = 4;
		}else if(mLength < 1.0f){
			mVisSegments = 5;
		}else if(mLength < 2.0f){
			mVisSegments = 6;
		}else{
			mVisSegments = Mathf.CeilToInt(4.0f + mLength*0.75f);
		}
		// This local sets the maximum distance of the inner joints. For example, a length of 3
		// with 7 segments gives 3 / 5 = 0.6.
		float DesiredRopeSegmentLenght = mLength/(mVisSegments-2.0f);
		
		// Each connection transform must have a parent with a Rigidbody, which becomes an end of
		// the chain.
		mBody1 = mRopeConnect1.parent.GetComponent<Rigidbody>();
		mBody2 = mRopeConnect2.parent.GetComponent<Rigidbody>();
		
		mRopeBodies = new List<Rigidbody>();
		
		
		mRopeBodies.Add(mBody1);
		
		Vector3 Body1OldPosition = mBody1.position;
		Vector3 Body2OldPosition = mBody2.position;
		
		// Each end body is shifted so that its connection point lands on this object's position.
		// The joint anchors computed from that position then sit exactly on the connection points.
		// Both bodies are moved back after the chain is built.
		mBody1.transform.position -= mRopeConnect1.position-transform.position;
		mBody2.transform.position -= mRopeConnect2.position-transform.position;
		
		
		for(int x = 0; x < mVisSegments-2; x++){
			GameObject RopeBody = new GameObject();
			
			RopeBody.name = "RopeSeg"+x;
						
			RopeBody.AddComponent<Rigidbody>();
			if(mHasCollision){
				SphereCollider sc = RopeBody.AddComponent<SphereCollider>();
				sc.radius = (RopeThickness*0.5f);
			}
				
			// Every segment is created at this object's position, so its joint anchor falls at its
			// own origin.
			RopeBody.transform.position = transform.position;
				
			RopeBody.rigidbody.mass = mSegmentMass;
			RopeBody.rigidbody.angularDrag = mSegmentAngularDrag;
			RopeBody.rigidbody.drag = mSegmentDrag;
			
			mRopeBodies.Add(RopeBody.rigidbody);
		}
		
		mRopeBodies.Add(mBody2);
		
		for(int i = 0; i < mRopeBodies.Count-1; i++){
			Rigidbody Body1 = mRopeBodies[i];
			Rigidbody Body2 = mRopeBodies[i+1];
			SpringJoint SJ = Body1.gameObject.AddComponent<SpringJoint>();
			SJ.spring = mRopeSpringForce;
			SJ.anchor = Body1.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
			// The first and last joints get a maximum distance of zero, which holds the chain to
			// the end bodies' connection points.
			if(i == 0 || i == mRopeBodies.Count-2){
				SJ.maxDistance = 0;
			}else{
				SJ.maxDistance = DesiredRopeSegmentLenght;
			}
			SJ.connectedBody = Body2;
		}
		
		// The mesh is built while the ends are still shifted, so its first vertices match that
		// layout.
		CreateMesh();
		
		
		mBody1.transform.position = Body1OldPosition;
		mBody2.transform.position = Body2OldPosition;
		
		// Inner bodies are then spread evenly on the line between the connection points. For
		// example, with 7 bodies, body 3 sits at parameter 0.5.
		for(int x = 1; x < mRopeBodies.Count-1; x++){
			float Parameter = (float)x/(mRopeBodies.Count-1);
			mRopeBodies[x].transform.position = mRopeConnect1.position * (1.0f-Parameter) + mRopeConnect2.position * Parameter;
		}
	}
	
	void CreateMesh(){
		// The strip has mVisSegments + 1 vertex pairs and two triangles per segment.
		int[] Triangles = new int[mVisSegments*2*3];
		
		mRopeVertices = new Vector3[(mVisSegments+1)*2];
		Vector2[] UV = new Vector2[(mVisSegments+1)*2];
		
		UV[0] = new Vector2(0, 0);
		UV[1] = new Vector2(1, 0);
		// V alternates between 0 and 1 from pair to pair, so the texture stretches over each
		// segment and reverses direction on every other one.
		for(int i = 1; i < mVisSegments+1; i++){
			int Index = i*2;
			if((i & 1) == 1){ 
				UV[Index] = new Vector2(0, 1);
				UV[Index+1] = new Vector2(1, 1);
			}else{
				UV[Index] = new Vector2(0, 0);
				UV[Index+1] = new Vector2(1, 0);
			}
		}
		// Pair i and pair i + 1 form a quad. For i = 0, the triangles are (0,1,2) and (1,3,2).
		for(int i = 0; i < mVisSegments; i++){
			int i1 = i*2*3;
			int i2 = i*2*3+3;
			int i3 = i*2;
			
			Triangles[i1] = i3;
			Triangles[i1+1] = i3+1;
			Triangles[i1+2] = i3+2;
			
			Triangles[i2] = i3+1;
			Triangles[i2+1] = i3+3;
			Triangles[i2+2] = i3+2;
		}
		
		Color[] Colors = new Color[mRopeVertices.Length];
		for(int i = 0; i < Colors.Length; i++){
			Colors[i] = Color.white;
		}
		
		UpdateVertices();
		
		Mesh m = new Mesh();
		m.vertices  = mRopeVertices;
		m.uv        = UV;
		m.colors    = Colors;
		m.triangles = Triangles;
		m.RecalculateNormals();
		mRopeMesh = m;
	}
	
	/// <summary>
	/// Maps a parameter in 0..1 onto the body list, scaled by Count, and blends the two nearest
	/// body positions. For example, with 7 bodies, 0.5 becomes 3.5, which is halfway between bodies
	/// 3 and 4. At 1.0 the index is clamped to the last body.
	/// </summary>
	public Vector3 getRopePos(float parameter){
		float MappedParameter = Mathf.Clamp01(parameter);
		MappedParameter *= mRopeBodies.Count;
		int i1 = (int)MappedParameter;
		int i2 = i1+1;
		if(i1 == mRopeBodies.Count){
			i1--;
		}if(i2 >= mRopeBodies.Count){
			i2=i1;
		}
		Vector3 p1 = mRopeBodies[i1].position;
		Vector3 p2 = mRopeBodies[i2].position;
		MappedParameter -= i1;
	
		return p1 * (1.0f-MappedParameter) + p2 * MappedParameter;
	}
	
	void UpdateVertices(){
		Vector3 Offset = new Vector3(0, 0, 0);
		for(int i = 0; i <= mVisSegments; i++){
			float Parameter = (float)i/mVisSegments;
			
			Vector3 p = getRopePos(Parameter);
			// Positions sampled 0.1 before and after give the direction along the rope, and the
			// clamping in getRopePos keeps this working at both ends. Rotating that direction in
			// the XY plane gives the strip's sideways offset of half the thickness.
			Vector3 p1 = getRopePos(Parameter-0.1f);	
			Vector3 p2 = getRopePos(Parameter+0.1f);
			
			Vector3 t = p2-p1;
			t.Normalize();
			t = new Vector3(-t.y, t.x, 0);
			int Index = i*2;
			mRopeVertices[Index] = p-t*RopeThickness*0.5f + Offset;
			mRopeVertices[Index+1] = p+t*RopeThickness*0.5f + Offset;
		}
	}
	void Update () {
		UpdateVertices();
		
		mRopeMesh.vertices  = mRopeVertices;
		mRopeMesh.RecalculateNormals();
		mRopeMesh.RecalculateBounds();
		// Vertices are already in world space, taken from body positions, so the mesh is drawn
		// with the identity matrix.
		Graphics.DrawMesh(mRopeMesh, Matrix4x4.identity, mRopeMaterial, 0);
	}
}
