using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Galretix.Framework.Util
{
	// Shows and hides named UI elements with a slide, then calls back when the transition is done.
	public class UISystemController : MonoBehaviour
	{
		[Serializable]
		public class UIElement
		{
			public string id;
			public RectTransform target;
			public Vector2 hiddenOffset;	// where the element rests while hidden, relative to its shown place
			public float duration = 0.33f;

			[NonSerialized] public Action onCompleteTransition;
			[NonSerialized] public Vector2 shownPosition;
			[NonSerialized] public int runs;
		}

		private const float DEFAULT_DURATION = 0.33f;

		[SerializeField] private List<UIElement> elements = new List<UIElement>();

		void Awake()
		{
			foreach (UIElement element in elements)
				if (element.target != null)
					element.shownPosition = element.target.anchoredPosition;
		}

		// onComplete joins the element's completion callbacks; this run calls those present now, even if removed meanwhile.
		public void ActivateUI(bool show, Action onComplete, string id)
		{
			UIElement element = elements.Find(e => e.id == id && e.target != null);
			if (element == null)
			{
				StartCoroutine(Transition(null, show, DEFAULT_DURATION, onComplete));
				return;
			}
			element.onCompleteTransition += onComplete;
			StartCoroutine(Transition(element, show, element.duration, element.onCompleteTransition));
		}

		public void RemoveOnCompleteTransition(Action onComplete, string id)
		{
			foreach (UIElement element in elements)
				if (element.id == id)
					element.onCompleteTransition -= onComplete;
		}

		// Slides the element (if any) between its shown and hidden places; the newest run of an element moves it.
		IEnumerator Transition(UIElement element, bool show, float duration, Action onComplete)
		{
			int run = 0;
			Vector2 from = Vector2.zero, to = Vector2.zero;
			if (element != null)
			{
				run = ++element.runs;
				GameObject target = element.target.gameObject;
				Vector2 hidden = element.shownPosition + element.hiddenOffset;
				from = target.activeSelf ? element.target.anchoredPosition : hidden;
				to = show ? element.shownPosition : hidden;
				if (show)
					target.SetActive(true);
			}

			float start = Time.unscaledTime;
			while (Time.unscaledTime - start < duration)
			{
				if (element != null && element.runs == run)
					element.target.anchoredPosition = Vector2.Lerp(from, to, (Time.unscaledTime - start) / duration);
				yield return null;
			}

			if (element != null && element.runs == run)
			{
				element.target.anchoredPosition = to;
				element.target.gameObject.SetActive(show);
			}
			if (onComplete != null)
				onComplete();
		}
	}
}
