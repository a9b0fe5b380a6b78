// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): the scroll position (0 bottom, 1 top); no event system drags it, so the drag handlers change nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public float verticalNormalizedPosition = 1f;

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}
}
