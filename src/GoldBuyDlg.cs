using UnityEngine;

/// <summary>
/// Gold shop popup: its buttons Buy1..Buy4 bill the gold packs 5..8. It closes by its Close button, wired to Hide.
/// </summary>
public class GoldBuyDlg : BasePopupUI {
	public void OnClick() {
		Hide();
		UnityFacade.instance().doBilling(4 + int.Parse(UIEventTrigger.current.name.Substring(3)));
	}
}
