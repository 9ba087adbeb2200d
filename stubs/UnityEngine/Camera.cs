// Stand-in for UnityEngine's Camera (perspective and orthographic projection from the transform; nothing is drawn).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic = false;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		float m_Aspect;
		bool m_AspectSet;
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		/// <summary>The camera tagged or named "MainCamera" (enabled, on an active object), else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = o as Camera;
					if (c == null || !c.enabled)
						continue;
					GameObject go = c.gameObject;
					if (go.tag == "MainCamera" || go.name == "MainCamera")
						return c;
					if (first == null)
						first = c;
				}
				return first;
			}
		}

		/// <summary>Width over height; until set, that of the camera's pixel rect.</summary>
		public float aspect
		{
			get
			{
				if (m_AspectSet)
					return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set
			{
				m_Aspect = value;
				m_AspectSet = true;
			}
		}

		/// <summary>Normalized viewport rect on the screen (0,0 is bottom-left).</summary>
		public Rect rect
		{
			get { return m_Rect; }
			set { m_Rect = value; }
		}

		public Rect pixelRect
		{
			get
			{
				float x0 = Mathf.Clamp01(m_Rect.x), y0 = Mathf.Clamp01(m_Rect.y);
				float x1 = Mathf.Clamp01(m_Rect.x + m_Rect.width), y1 = Mathf.Clamp01(m_Rect.y + m_Rect.height);
				float w = Screen.width, h = Screen.height;
				return new Rect(x0 * w, y0 * h, Math.Max(0f, x1 - x0) * w, Math.Max(0f, y1 - y0) * h);
			}
		}

		// ---- Camera space: x right, y up, z along the camera's forward, in world units.

		Vector3 WorldToCamera(Vector3 p)
		{
			return Quaternion.Inverse(transform.rotation) * (p - transform.position);
		}

		Vector3 CameraToWorld(Vector3 p)
		{
			return transform.position + transform.rotation * p;
		}

		float TanHalfFov()
		{
			return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = WorldToCamera(position);
			float a = aspect;
			float hx, hy;
			if (orthographic)
			{
				hy = orthographicSize;
				hx = hy * a;
			}
			else
			{
				float z = Math.Abs(c.z) < 1e-12f ? 1e-12f : c.z;
				hy = z * TanHalfFov();
				hx = hy * a;
			}
			return new Vector3(0.5f + 0.5f * c.x / hx, 0.5f + 0.5f * c.y / hy, c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float z = position.z;
			float a = aspect;
			float hy = orthographic ? orthographicSize : z * TanHalfFov();
			float hx = hy * a;
			return CameraToWorld(new Vector3((2f * position.x - 1f) * hx, (2f * position.y - 1f) * hy, z));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(
				p.width != 0f ? (position.x - p.x) / p.width : 0f,
				p.height != 0f ? (position.y - p.y) / p.height : 0f,
				position.z);
		}

		Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		/// <summary>A ray from the near plane through the viewport point (its z is ignored).</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, dir.normalized);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
