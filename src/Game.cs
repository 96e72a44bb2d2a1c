using UnityEngine;
using System.Collections.Generic;
using Logic;
using MobileEngine.Patterns;

/// <summary>
/// The race scene's start. It hands out the track items (the scene's own and the pooled ones made
/// from prefabs), runs their checkHit each fixed step and recycles those that are finished, starts
/// the Boss when the car comes near, and pauses and resumes the race.
/// </summary>
public class Game : MonoBehaviour
{
	public static Game instance;
	public static bool camComplete;
	/// <summary>
	/// The car's speed, units per second (PlayerCar.setMoveSpeed keeps it).
	/// </summary>
	public static float carSpeed;
	public static float sceneHalfW;

	/// <summary>
	/// Items behind its z are done (Item.checkHit).
	/// </summary>
	public Transform camBg;
	/// <summary>
	/// The track; its x scale is the track's width.
	/// </summary>
	public Transform road;
	/// <summary>
	/// The items the scene placed along the track, Boss1 among them.
	/// </summary>
	public Item[] trackItems;
	/// <summary>
	/// BigMouth or BigCookie at the end of the track, or null when the level's boss is Boss1.
	/// </summary>
	public Boss boss;
	[HideInInspector]
	public List<int> switchItemsId = new List<int>();
	[HideInInspector]
	public List<Item> hasAnimItems = new List<Item>();

	private List<Item> items = new List<Item>();
	private Dictionary<string, List<Item>> pool = new Dictionary<string, List<Item>>();
	private bool bossMet;
	private RaceMediator mediator;

	void Awake()
	{
		instance = this;
		camComplete = false;
		sceneHalfW = road.localScale.x * 0.5f;
	}

	void Start()
	{
		Transform t = null;
		for (int i = 0; i < trackItems.Length; i++)
		{
			t = trackItems[i].transform;
			trackItems[i].reset(trackItems[i].id, trackItems[i].triggerDis, t.position.x, t.position.y, t.position.z,
				t.eulerAngles.x, t.eulerAngles.y, t.eulerAngles.z, t.localScale.x, t.localScale.y, t.localScale.z);
			items.Add(trackItems[i]);
		}
		mediator = new RaceMediator();
		Facade.Instance.RegisterMediator(mediator);
		camComplete = true;
	}

	void FixedUpdate()
	{
		if (PlayerCar.paused || GameUI.paused)
		{
			return;
		}
		float camZ = camBg.position.z;
		Item item = null;
		// Backwards, so recycling the current item leaves the rest in place; items handed out
		// during the loop are appended and wait for the next step.
		for (int i = items.Count - 1; i >= 0; i--)
		{
			item = items[i];
			// The Boss steps the balls it throws itself.
			if (boss != null && System.Array.IndexOf(Global.BOSS_BULLET, item.name) >= 0)
			{
				continue;
			}
			if (item.checkHit(camZ))
			{
				recycleItem(item);
			}
		}
		if (boss != null && !bossMet && boss.transform.position.z - PlayerCar.instance.trans.position.z < Global.MEET_BOSS_DIS)
		{
			bossMet = true;
			GameUI.instance.endProgress(false);
			boss.reset();
		}
	}

	void OnDestroy()
	{
		Facade.Instance.RemoveMediator(mediator.MediatorName);
	}

	/// <summary>
	/// A pooled item of that prefab name, or a new one made from the prefab. It is stepped from now
	/// on, until it is recycled.
	/// </summary>
	public Item getItem(string name, bool fromPool = true)
	{
		Item item = null;
		List<Item> free = null;
		if (fromPool && pool.TryGetValue(name, out free) && free.Count > 0)
		{
			item = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		}
		else
		{
			item = ((GameObject)Object.Instantiate(Resources.Load(name))).GetComponent<Item>();
		}
		items.Add(item);
		return item;
	}

	/// <summary>
	/// Takes a handed-out item off the track: it is hidden, no longer stepped and, with toPool, kept
	/// for getItem. An item already recycled is left alone.
	/// </summary>
	public void recycleItem(Item item, bool toPool = true)
	{
		if (!items.Remove(item))
		{
			return;
		}
		hasAnimItems.Remove(item);
		item.gameObject.SetActive(false);
		if (toPool)
		{
			List<Item> free = null;
			if (!pool.TryGetValue(item.name, out free))
			{
				free = new List<Item>();
				pool.Add(item.name, free);
			}
			free.Add(item);
		}
	}

	/// <summary>
	/// Stops the race: the car, the items, the Boss and the clips of the items that animate. ui also
	/// marks the race UI as paused (a popup is over it).
	/// </summary>
	public void pause(bool ui)
	{
		PlayerCar.paused = true;
		GameUI.paused = ui;
		if (bossMet)
		{
			boss.pauseAnim();
		}
		Animation anim = null;
		for (int i = hasAnimItems.Count - 1; i >= 0; i--)
		{
			anim = hasAnimItems[i].defAnim;
			anim[anim.clip.name].speed = 0f;
		}
	}

	/// <summary>
	/// Runs the race again (the items set their clips' speed themselves as they are stepped); ui
	/// also clears the race UI's pause.
	/// </summary>
	public void resume(bool ui)
	{
		PlayerCar.paused = false;
		if (ui)
		{
			GameUI.paused = false;
		}
		if (bossMet)
		{
			boss.resumeAnim();
		}
	}

	public void shakeCam(Vector3 amount, float time)
	{
		Go.to(Camera.main.transform, time, new GoTweenConfig().shake(amount, GoShakeType.Position).setUpdateType(GoUpdateType.FixedUpdate));
	}
}
