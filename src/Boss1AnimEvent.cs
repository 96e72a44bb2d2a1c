/*
 * Forwards three callbacks from a child object to the Boss1 on its root transform, found once in
 * Awake, which also disables this component.
 */
using UnityEngine;

public class Boss1AnimEvent : MonoBehaviour {
	
	private Boss1 boss;

	// Use this for initialization
	private void Awake() {
		boss = transform.root.GetComponent<Boss1>();
		this.enabled = false;
	}
	
	public void openWeaponOver() {
		boss.openWeaponOver();
	}
	
	public void turnBackOver() {
		boss.turnBackOver();
	}
	
	public void openFireOver() {
		boss.openFireOver();
	}
}
