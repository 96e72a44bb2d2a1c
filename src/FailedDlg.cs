/*
 * Shows the level-failed popup, pausing the game and reporting the failure, and routes its buttons
 * either out via a gift bag or car screen or into a restart; hiding resumes play.
 */
using UnityEngine;
using Logic;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;


public class FailedDlg : BasePopupUI
{
	public static bool paymenting = false;

	public override void Show()
	{
		// Returning while visible keeps the pause, save and failure report to once per display.
		if (gameObject.active)
			return;
		
		if (Game.instance != null)
			Game.instance.pause(false);
		
		GameUI.instance.endProgress(true);
		
        base.Show();
		
		if (!LocalDB.soundOff)
            AudioPlayer.instance.playSound((int)Global.GameSound.Failed);
		
		LocalDB.save();
		
		UnityFacade.instance().exitLevelByFailed(SelectLevel.curBigLevel, SelectLevel.curSubLevel);
	}
	
	public void OnClick()
    {
		if (!LocalDB.soundOff)
			AudioPlayer.instance.playSound((int)Global.GameSound.Click);
		
		switch (UIEventTrigger.current.name)
		{
            case "Close":
                Hide();
			
                // Integer Random.Range excludes 101, so 1 to 49 of 1 to 100 gives a 49% gift-bag
                // chance.
                if (Random.Range(1, 101) < 50)
				{
					if (LocalDB.carUnlocked[5])
						GiftBagDlg.curGiftId = 3;
					else
						GiftBagDlg.curGiftId = 4;

					Facade.Instance.SendNotification(Notes.GIFTBAG);
				}
				else
					Facade.Instance.SendNotification(Notes.CAR);
				
				UnityFacade.instance().afterFailed(UnityFacade.AfterFailedOp.Return);	
                break;
            case "RestartButton":
                Hide();			
                // Big level 2, sub level 3 stores "2_3" and sends "lv2".
                LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
                Facade.Instance.SendNotification(Notes.GAME, "lv" + SelectLevel.curBigLevel);
                break;
		}
    }

	public override void Hide()
    {
		if (gameObject.active)
		{
			// Resumes only if the game exists, camComplete is set and firstHide is false.
			if (!firstHide && Game.instance != null && Game.camComplete)
				Game.instance.resume(true);
			
			paymenting = false;
		}
		
		base.Hide ();
	}
}
