/// <summary>
/// Settings popup: the sound and music switches, saved at once. It closes by its Close button,
/// wired to Hide.
/// </summary>
public class SettingDlg : BasePopupUI {
	public void OnClick() {
		switch (UIEventTrigger.current.name) {
			case Global.SOUND:
				LocalDB.updateSoundOff(!LocalDB.soundOff);
				break;
			case Global.MUSIC:
				LocalDB.updateMusicOff(!LocalDB.musicOff);
				break;
		}
		LocalDB.save();
	}
}
