using UnityEngine;

/// <summary>
/// A pooled effect ("BombEffect"): reset(pos) shows it there and it goes back to the pool after
/// SHOW_TIME.
/// </summary>
public class EffectItem : Item
{
	private const float SHOW_TIME = 0.5f;
	private float showTime;

	public void reset(Vector3 pos)
	{
		reset(0, 0f, pos.x, pos.y, pos.z, 0f, 0f, 0f, 1f, 1f, 1f);
		showTime = 0f;
		enabled = true;
	}

	void FixedUpdate()
	{
		showTime += Time.fixedDeltaTime;
		if (showTime > SHOW_TIME)
		{
			Game.instance.recycleItem(this);
		}
	}
}
