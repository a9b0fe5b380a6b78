// Stand-in for LeanTweenType (LeanTween): the easing curves the game uses (linear is the default).
public enum LeanTweenType
{
	linear,
	easeOutQuad,
	easeInCubic,
	easeOutCubic,
	easeInOutCubic,
	easeOutQuart,
	easeInSine,
	easeOutSine,
	easeInBack,
	easeOutBack,
	easeOutElastic,
	easeSpring
}
