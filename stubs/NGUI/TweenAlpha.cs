// Small replacement for the NGUI widget library: while enabled, fades the UISprite beside it from `from` to `to` and back.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;

	private const float duration = 1f;
	private float time;

	void FixedUpdate()
	{
		time += Time.fixedDeltaTime;
		float t = time / duration % 2f;
		if (t > 1f)
			t = 2f - t;
		GetComponent<UISprite>().alpha = Mathf.Lerp(from, to, t);
	}
}
