/// <summary>
/// Popup telling the player there is not enough gold. It closes by its Close button, wired to Hide.
/// </summary>
public class GoldNoEnough : BasePopupUI {
}
