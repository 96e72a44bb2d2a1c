// Small replacement for the GoKit tween library: the Transform shortcuts that start a one-property tween.
using UnityEngine;

public static class GoKitTweenExtensions
{
	public static GoTween scaleTo(this Transform self, float duration, Vector3 end, bool relative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(end, relative));
	}

	public static GoTween localPositionTo(this Transform self, float duration, Vector3 end, bool relative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(end, relative));
	}
}
