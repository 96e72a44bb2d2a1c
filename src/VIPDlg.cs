/// <summary>
/// VIP offer popup: its Buy button bills the VIP (billing id 9). It closes by its Close button, wired to Hide.
/// </summary>
public class VIPDlg : BasePopupUI {
	public void buy() {
		Hide();
		UnityFacade.instance().doBilling(9);
	}
}
