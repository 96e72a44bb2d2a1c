using UnityEngine;

/// <summary>
/// The missile fired from the race UI, on a pooled "Missile" item. It flies ahead above the
/// bullets' height, low enough to meet the track items, toward the boss the car is fighting; what
/// it hits calls hitObj.
/// </summary>
public class Missile : MonoBehaviour
{
	public static float damage = 20f;

	private const float SPEED = 200f;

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
		Vector3 pos = transform.position;
		pos.z += (Game.carSpeed + SPEED) * Time.fixedDeltaTime;
		if (PlayerCar.fightingBoss)
		{
			pos.x = Mathf.Lerp(pos.x, PlayerCar.instance.boss.transform.position.x, 0.2f);
		}
		transform.position = pos;
		if (pos.z > PlayerCar.instance.trans.position.z + 400f)
		{
			hitObj();
		}
	}

	/// <summary>
	/// The missile is used up: back to the pool.
	/// </summary>
	public void hitObj()
	{
		Game.instance.recycleItem(item);
	}
}
