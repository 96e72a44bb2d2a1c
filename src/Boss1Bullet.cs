using UnityEngine;

/// <summary>
/// Boss1's shot (pooled "Boss1Bullet") and its flame (Body/Boss1Fire, speed 0). reset(pos) places it
/// and sends it toward the car; it hurts the car as a blocking item does. Boss throws the same
/// items as balls through Item's own reset, which leaves this component off.
/// </summary>
public class Boss1Bullet : Item
{
	public float speed = 80f;

	public void reset(Vector3 pos)
	{
		reset(0, 0f, pos.x, pos.y, pos.z, 0f, 0f, 0f, 1f, 1f, 1f);
		enabled = true;
	}

	void FixedUpdate()
	{
		if (PlayerCar.paused || GameUI.paused)
		{
			return;
		}
		transform.Translate(Global.VECTOR_BACK * speed * Time.fixedDeltaTime, Space.World);
	}
}
