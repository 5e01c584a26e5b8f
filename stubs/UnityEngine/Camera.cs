// Stand-in for the Unity engine: Camera (plain, renders nothing; screen/world conversions use the real projection math).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public Camera() { cameras.Add(this); }

		// The first enabled camera tagged "MainCamera" in an active object.
		public static Camera main
		{
			get {
				cameras.RemoveAll(c => c == null);
				foreach (Camera c in cameras) {
					if (c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture { get; set; }
		// normalized viewport rectangle
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth { get { return (int)(targetWidth * rect.width); } }
		public int pixelHeight { get { return (int)(targetHeight * rect.height); } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		float targetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float targetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		/// <summary>
		/// Does nothing in this stub; Unity's Render draws the camera's view at once.
		/// </summary>
		public void Render() { }

		// screen pixels (x, y) at distance z in front of the camera -> world
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float w = Math.Max(1, pixelWidth), h = Math.Max(1, pixelHeight);
			float nx = ((position.x - rect.x * targetWidth) / w) * 2f - 1f;
			float ny = ((position.y - rect.y * targetHeight) / h) * 2f - 1f;
			float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			Vector3 local = new Vector3(nx * halfH * aspect, ny * halfH, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			if (halfH == 0f) halfH = float.Epsilon;
			float nx = local.x / (halfH * aspect), ny = local.y / halfH;
			return new Vector3((nx + 1f) * 0.5f * pixelWidth + rect.x * targetWidth, (ny + 1f) * 0.5f * pixelHeight + rect.y * targetHeight, local.z);
		}

		// world -> normalized camera viewport (0..1 across the camera rect), z = distance in front
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			if (halfH == 0f) halfH = float.Epsilon;
			float nx = local.x / (halfH * aspect), ny = local.y / halfH;
			return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic) return new Ray(origin, transform.rotation * Vector3.forward);
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(origin, far - origin);
		}
	}
}
