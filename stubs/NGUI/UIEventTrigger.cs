// Small replacement for the NGUI widget library: a button's click handler, with the button being clicked in `current`.
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	// Wired by the scene, e.g. the screen's OnClick or a popup's Hide.
	public System.Action onClick;
}
