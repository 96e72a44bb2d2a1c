/// <summary>
/// Prop shop popup. It closes by its Close button, wired to Hide.
/// </summary>
public class PropBuyDlg : BasePopupUI {
}
