using UnityEngine;

/// <summary>
/// Daily login reward popup. Its child "VIP" is shown only to VIP players.
/// </summary>
public class LoginRewardDlg : BasePopupUI {
	public override void Show() {
		base.Show();
		updateVipObj();
	}

	public void updateVipObj() {
		transform.Find("VIP").gameObject.SetActive(LocalDB.vipState);
	}
}
