using UnityEngine;

/// <summary>
/// The curtain that opens a scene: shown at scene start, gone shortly after.
/// </summary>
public class EndLoading : MonoBehaviour {
	public void Show() {
		gameObject.SetActive(true);
		GameTimer.Start(0.3f, 1, null, () => {
			gameObject.SetActive(false);
		}, true);
	}
}
