// Small replacement for the NGUI widget library: the UI camera's touch, driven by the host through click().
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;

	// A touch on the button: ignored when it is not active in hierarchy or its collider is disabled.
	public static bool click(GameObject button)
	{
		if (!button.activeInHierarchy)
			return false;
		Collider col = button.GetComponent<Collider>();
		if (col != null && !col.enabled)
			return false;

		lastHit.transform = button.transform;
		UIEventTrigger trigger = button.GetComponent<UIEventTrigger>();
		if (trigger != null) {
			UIEventTrigger.current = trigger;
			if (trigger.onClick != null)
				trigger.onClick();
			UIEventTrigger.current = null;
		}
		return true;
	}
}
