using MobileEngine.Patterns;

/// <summary>
/// Tip shown before a boss level: a weapon helps against the boss. It closes by its Close button, wired to Hide;
/// its OK button goes on to the level's task popup.
/// </summary>
public class WeaponTipDlg : BasePopupUI {
	public void OnClick() {
		if (!LocalDB.soundOff) {
			AudioPlayer.instance.playSound((int)Global.SelectLevelSound.Click);
		}
		Hide();
		Facade.Instance.SendNotification(Notes.TASK);
	}
}
