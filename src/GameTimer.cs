using UnityEngine;

/// <summary>
/// Calls an action after a delay, repeat times, on engine steps. Each timer runs on its own
/// object, so it goes on while the caller's object is hidden, and dies with the scene.
/// </summary>
public static class GameTimer {
	public static void Start(float delay, int repeat, object unused, System.Action onComplete, bool b) {
		GameTimerRunner runner = new GameObject("GameTimer").AddComponent<GameTimerRunner>();
		runner.steps = (int)System.Math.Round(delay / Time.fixedDeltaTime);
		runner.repeat = repeat;
		runner.onComplete = onComplete;
	}
}

/// <summary>
/// Counts the steps of one GameTimer and destroys its object when done.
/// </summary>
public class GameTimerRunner : MonoBehaviour {
	public int steps;
	public int repeat;
	public System.Action onComplete;
	private int count;

	void FixedUpdate() {
		count++;
		if (count >= steps) {
			count = 0;
			repeat--;
			if (repeat <= 0) {
				Destroy(gameObject);
			}
			onComplete();
		}
	}
}
