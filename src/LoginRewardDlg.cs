using UnityEngine;

/// <summary>
/// Daily login reward popup. Its child "VIP" is shown only to VIP players.
/// </summary>
public class LoginRewardDlg : BasePopupUI {
	public override void Show() {
		base.Show();
		updateVipObj();
	}

	/// <summary>
	/// Closing the shown reward takes it, so the next one is due on a new day.
	/// </summary>
	public override void Hide() {
		if (!firstHide && gameObject.activeSelf) {
			LocalDB.updateLoginReward(false);
			LocalDB.save();
		}
		base.Hide();
	}

	public void updateVipObj() {
		transform.Find("VIP").gameObject.SetActive(LocalDB.vipState);
	}
}
