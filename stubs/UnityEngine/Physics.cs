// Stand-in for the Unity engine's physics (UnityEngine), plain: bodies move under gravity, forces
// and drag without rotation or collisions; colliders are their world bounding boxes; joints keep
// their settings only. Unity can't run here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
		Vector3 mForce;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force) { mForce += force; }

		/// <summary>Without rotation the force moves the body as a whole.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { mForce += force; }

		/// <summary>
		/// The point is ignored; this matches Unity only because bodies here never spin.
		/// </summary>
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity; }

		internal override void Copied() { mForce = Vector3.zero; }

		internal void Step(float dt)
		{
			if (constraints != RigidbodyConstraints.FreezeAll)
			{
				Vector3 a = mForce / mass + (useGravity ? Physics.gravity : Vector3.zero);
				velocity = (velocity + a * dt) * Mathf.Clamp01(1 - drag * dt);
				position += velocity * dt;
			}
			else
			{
				velocity = Vector3.zero;
			}
			mForce = Vector3.zero;
		}
	}

	/// <summary>A collider is the world bounding box of its object's mesh.</summary>
	public class Collider : Component
	{
		public bool isTrigger;

		public virtual Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				return WorldBounds(mf == null ? new Bounds() : mf.mesh.bounds);
			}
		}

		internal Bounds WorldBounds(Bounds local)
		{
			Vector3[] corners = local.Corners();
			Matrix4x4 m = transform.localToWorldMatrix;
			for (int i = 0; i < corners.Length; i++)
				corners[i] = m.MultiplyPoint(corners[i]);
			return Bounds.FromPoints(corners);
		}

		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float t;
			if (!Physics.RayBox(bounds, ray, out t) || t > distance)
				return false;
			hit.collider = this;
			hit.distance = t;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		public override Bounds bounds { get { return WorldBounds(new Bounds(Vector3.zero, Vector3.one * radius * 2)); } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds { get { return sharedMesh != null ? WorldBounds(sharedMesh.bounds) : base.bounds; } }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
	}

	public class SpringJoint : Joint
	{
		public float spring;
		public float maxDistance;
	}

	public class FixedJoint : Joint
	{
	}

	/// <summary>Never raised: the plain physics has no collisions.</summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> sOverlaps = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders(int layerMask)
		{
			return Engine.Components(c => c is Collider && ((1 << c.gameObject.layer) & layerMask) != 0).ConvertAll(c => (Collider)c);
		}

		/// <summary>The nearest collider on the mask's layers. As in Unity, a ray that starts inside a
		/// collider does not hit it.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Colliders(layerMask))
			{
				RaycastHit hit;
				if (c.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				Vector3 d = new Vector3(Math.Max(0, Math.Abs(position.x - b.center.x) - b.extents.x), Math.Max(0, Math.Abs(position.y - b.center.y) - b.extents.y), Math.Max(0, Math.Abs(position.z - b.center.z) - b.extents.z));
				if (d.sqrMagnitude <= radius * radius)
					return true;
			}
			return false;
		}

		internal static bool RayBox(Bounds b, Ray ray, out float t)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						enter = float.PositiveInfinity;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			t = enter;
			return enter >= 0 && enter <= exit;
		}

		/// <summary>Moves every body, then sends OnTriggerEnter and OnTriggerExit to both sides when
		/// the bounds of a trigger and another collider start or stop overlapping.</summary>
		internal static void Step(float dt)
		{
			foreach (Component c in Engine.Components(c => c is Rigidbody))
				((Rigidbody)c).Step(dt);
			List<Collider> all = Colliders(~0);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			// Pairs come from bounds alone, with no Rigidbody needed on either side, unlike Unity,
			// which sends trigger messages only when at least one of the two has a Rigidbody.
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].bounds.Intersects(all[j].bounds))
						now.Add((all[i], all[j]));
			HashSet<(Collider, Collider)> before = sOverlaps;
			sOverlaps = now;
			foreach ((Collider, Collider) p in now)
				if (!before.Contains(p))
					Touch(p, "OnTriggerEnter");
			foreach ((Collider, Collider) p in before)
				if (!now.Contains(p) && p.Item1 != null && p.Item2 != null)
					Touch(p, "OnTriggerExit");
		}

		static void Touch((Collider, Collider) p, string message)
		{
			Engine.SendToObject(p.Item1.gameObject, message, p.Item2);
			Engine.SendToObject(p.Item2.gameObject, message, p.Item1);
		}
	}
}
