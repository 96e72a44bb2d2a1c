/// <summary>
/// Settings popup. It closes by its Close button, wired to Hide.
/// </summary>
public class SettingDlg : BasePopupUI {
}
