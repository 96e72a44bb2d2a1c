using MobileEngine.Patterns;

/// <summary>
/// Tip shown on the first level of a new scene: a better car helps there. It closes by its Close button, wired to Hide;
/// its OK button goes on to the level's task popup.
/// </summary>
public class CarTipDlg : BasePopupUI {
	public void OnClick() {
		if (!LocalDB.soundOff) {
			AudioPlayer.instance.playSound(0);
		}
		Hide();
		Facade.Instance.SendNotification(Notes.TASK);
	}
}
