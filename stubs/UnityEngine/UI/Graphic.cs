// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity engine): a UI element's colour and rect; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		// Fades the renderer's alpha, which only drawing uses: nothing is drawn, so nothing is kept (color is left as it is, as in Unity).
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
