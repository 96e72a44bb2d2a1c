/// <summary>
/// VIP offer popup. It closes by its Close button, wired to Hide.
/// </summary>
public class VIPDlg : BasePopupUI {
}
