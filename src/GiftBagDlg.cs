using UnityEngine;

/// <summary>
/// Gift bag popup: of its children Gift0..Gift4 only the one of curGiftId is shown; its Buy button
/// bills that gift.
/// </summary>
public class GiftBagDlg : BasePopupUI {
	public static int curGiftId = 0;

	public override void Show() {
		base.Show();
		for (int i = 0; i < 5; i++) {
			transform.Find("Gift" + i).gameObject.SetActive(i == curGiftId);
		}
	}

	public void buy() {
		Hide();
		UnityFacade.instance().doBilling(curGiftId);
	}
}
