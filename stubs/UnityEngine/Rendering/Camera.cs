// Stand-in for UnityEngine.Camera (Unity engine): a perspective camera (field of view, screen size from Screen) that projects points for real; Render draws nothing, so its target becomes a blank (black) image.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public RenderTexture targetTexture { get; set; }

		public void Render()
		{
			if (targetTexture != null)
				targetTexture.Allocate(targetTexture.width, targetTexture.height, Color.black);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			float h = HalfHeight() * p.z;
			return new Vector3((p.x / (h * Aspect()) + 1f) * 0.5f * Screen.width, (p.y / h + 1f) * 0.5f * Screen.height, p.z);
		}

		// The world direction of the ray from the camera through a screen point.
		internal Vector3 ScreenDirection(Vector2 screenPoint)
		{
			float h = HalfHeight();
			Vector3 p = new Vector3((screenPoint.x / Screen.width * 2f - 1f) * h * Aspect(), (screenPoint.y / Screen.height * 2f - 1f) * h, 1f);
			return transform.TransformPoint(p) - transform.position;
		}

		// Half the view's height at distance 1, and width / height.
		float HalfHeight() { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); }
		float Aspect() { return (float)Screen.width / Screen.height; }
	}
}
