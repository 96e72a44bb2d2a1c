// Small replacement for the GoKit tween library: starts tweens and runs them on the engine's fixed steps.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	private static List<GoTween> tweens = new List<GoTween>();

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		// Hook (again) each time, so a Host.Reset that drops the handlers does not stop tweens.
		Host.stepped -= update;
		Host.stepped += update;
		Host.sceneUnloading -= killAll;
		Host.sceneUnloading += killAll;

		GoTween tween = new GoTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	// Stops the target's tweens where they are, without their complete handlers.
	public static void killAllTweensWithTarget(object target)
	{
		for (int i = tweens.Count - 1; i >= 0; i--) {
			if (tweens[i].target == target) {
				tweens[i].running = false;
				tweens.RemoveAt(i);
			}
		}
	}

	private static void killAll()
	{
		foreach (GoTween tween in tweens)
			tween.running = false;
		tweens.Clear();
	}

	private static void update()
	{
		float dt = Time.fixedDeltaTime;
		foreach (GoTween tween in tweens.ToArray()) {
			// Killed by a handler earlier in this step.
			if (!tween.running)
				continue;
			if (tween.transform == null) {
				tween.running = false;
				tweens.Remove(tween);
				continue;
			}
			if (tween.step(dt)) {
				tween.running = false;
				tweens.Remove(tween);
				tween.complete();
			}
		}
	}
}
