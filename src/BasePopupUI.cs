using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the popups: Show opens the popup, Hide closes it (a Close button is wired to Hide).
/// HasUIShow is true while any popup is open.
/// </summary>
public class BasePopupUI : MonoBehaviour {
	private static HashSet<BasePopupUI> shownPopups = new HashSet<BasePopupUI>();

	/// <summary>
	/// True until the first Hide, which the mediators call on every popup at scene start.
	/// </summary>
	protected bool firstHide = true;

	public virtual void Show() {
		gameObject.SetActive(true);
		shownPopups.Add(this);
	}

	public virtual void Hide() {
		gameObject.SetActive(false);
		firstHide = false;
		shownPopups.Remove(this);
	}

	public static bool HasUIShow() {
		return shownPopups.Count > 0;
	}

	/// <summary>
	/// A popup destroyed with its scene no longer counts as shown.
	/// </summary>
	void OnDestroy() {
		shownPopups.Remove(this);
	}
}
