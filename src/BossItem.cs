using UnityEngine;

/// <summary>
/// A boss that the car fights with its bullets and missiles (Boss1). PlayerCar.meetBoss starts it
/// with reset(false); its blood falls with the hits and bossDie is set once it is killed.
/// </summary>
public abstract class BossItem : MonoBehaviour
{
	[HideInInspector]
	public bool bossDie;
	[HideInInspector]
	public int initBlood;
	[HideInInspector]
	public float blood;

	/// <summary>
	/// Places the boss for its fight; revive keeps the blood it has.
	/// </summary>
	public abstract void reset(bool revive);
}
