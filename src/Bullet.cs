using UnityEngine;

/// <summary>
/// The car's shot during a boss fight, on a pooled "Bullet" item. It flies ahead of the car at
/// Global.BULLET_SPEED and goes back to the pool when it hits an item or is far ahead.
/// </summary>
public class Bullet : MonoBehaviour
{
	/// <summary>
	/// Damage of one shot; PlayerCar sets it from the current weapon and its level.
	/// </summary>
	public static float damage;

	private Item item;

	void Awake()
	{
		item = GetComponent<Item>();
	}

	void FixedUpdate()
	{
		if (PlayerCar.paused || GameUI.paused)
		{
			return;
		}
		transform.Translate(Global.VECTOR_FORWARD * (Game.carSpeed + Global.BULLET_SPEED) * Time.fixedDeltaTime, Space.World);
		if (transform.position.z > PlayerCar.instance.trans.position.z + 300f)
		{
			Game.instance.recycleItem(item);
		}
	}

	void OnCollisionEnter(Collision info)
	{
		if (info.transform.GetComponent<Item>() != null)
		{
			Game.instance.recycleItem(item);
		}
	}
}
