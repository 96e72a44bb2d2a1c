/// <summary>
/// Tip shown on first reaching a new scene: a better car helps there. Like the weapon tip, its Close
/// button is wired to Hide and its OK button goes on to the level's task popup.
/// </summary>
public class CarTipDlg : WeaponTipDlg {
}
