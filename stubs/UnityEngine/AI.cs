// Stand-in for the Unity engine: UnityEngine.AI navigation (plain; no baked mesh, every point counts as walkable area 0).
using System;

namespace UnityEngine.AI
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3,
		HighQualityObstacleAvoidance = 4,
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	public struct NavMeshTriangulation
	{
		public Vector3[] vertices;
		public int[] indices;
		public int[] areas;
	}

	public class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
	}

	public static class NavMesh
	{
		// Only the built-in areas exist.
		static readonly string[] areaNames = { "Walkable", "Not Walkable", "Jump" };

		public const int AllAreas = -1;

		public static int GetAreaFromName(string areaName) { return Array.IndexOf(areaNames, areaName); }

		// No baked triangles.
		public static NavMeshTriangulation CalculateTriangulation()
		{
			return new NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0], areas = new int[0] };
		}

		// The whole world is walkable area 0: the point itself is the nearest position when the mask includes area 0.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			if ((areaMask & 1) == 0) {
				hit.position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
				hit.distance = float.PositiveInfinity;
				return false;
			}
			hit.position = sourcePosition;
			hit.distance = 0f;
			hit.mask = 1;
			hit.hit = true;
			return true;
		}
	}

	// The agent does not move by itself: it holds the destination, and the path is the straight line to it.
	public class NavMeshAgent : Behaviour
	{
		Vector3 destination;
		bool hasDestination;
		readonly NavMeshPath navPath = new NavMeshPath();

		public float speed { get; set; } = 3.5f;
		public bool isStopped { get; set; }
		public bool autoRepath { get; set; } = true;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public bool pathPending { get { return false; } }

		public NavMeshPath path
		{
			get {
				navPath.corners = hasDestination ? new Vector3[] { transform.position, destination } : new Vector3[0];
				return navPath;
			}
		}

		public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, destination) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasDestination = true;
			return true;
		}

		// Moves the agent at once; the current path is dropped.
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			hasDestination = false;
			return true;
		}
	}
}
