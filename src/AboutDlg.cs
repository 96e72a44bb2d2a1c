/// <summary>
/// About popup. It closes by its Close button, wired to Hide.
/// </summary>
public class AboutDlg : BasePopupUI {
}
