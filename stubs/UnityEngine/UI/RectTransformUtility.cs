// Stand-in for UnityEngine.RectTransformUtility (Unity engine): a screen point cast through the camera (or straight in, without one) onto the rect's plane, in the rect's local space.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
			Vector3 direction = Vector3.forward;
			if (cam != null)
			{
				origin = cam.transform.position;
				direction = cam.ScreenDirection(screenPoint);
			}
			Vector3 normal = rect.forward;
			float along = Vector3.Dot(direction, normal);
			if (along == 0f)
				return false;
			Vector3 hit = origin + direction * (Vector3.Dot(rect.position - origin, normal) / along);
			Vector3 local = rect.InverseTransformPoint(hit);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}
	}
}
