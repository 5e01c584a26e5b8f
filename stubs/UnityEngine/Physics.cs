// Stand-in for the Unity engine: Physics, Ray, RaycastHit, LayerMask and the colliders (plain, no physics simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }

		public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction); }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		// the hit object's transform; a host may set it directly when it has no collider
		Transform m_Transform;
		public Transform transform
		{
			get { return m_Transform != null ? m_Transform : (collider != null ? collider.transform : null); }
			set { m_Transform = value; }
		}
	}

	public static class Physics
	{
		// Host hook: there is no physics world, so rays hit only what the host puts here.
		// Raycast reports the nearest entry whose object's layer is in the mask and within maxDistance.
		public static readonly List<RaycastHit> HostHits = new List<RaycastHit>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit h in HostHits) {
				if (h.distance > maxDistance) continue;
				Transform t = h.transform;
				int layer = (t != null && t.gameObject != null) ? t.gameObject.layer : 0;
				if ((layerMask & (1 << layer)) == 0) continue;
				if (!found || h.distance < hitInfo.distance) {
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}
	}

	public struct LayerMask
	{
		// Layers 0-7 are Unity's built-in layers; 8-16 are the project's user layers (as mirrored by WorldData.Layer).
		public static readonly string[] LayerNames = new string[32] {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"2D UI", "FaceCamera", "Effect", "Battle", "TalkLeft", "TalkRight", "Event", "Character",
			"Weapon", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", "",
		};

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return Array.IndexOf(LayerNames, layerName);
		}

		public static string LayerToName(int layer) { return (layer >= 0 && layer < 32) ? LayerNames[layer] : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) {
				int layer = NameToLayer(n);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}
}
