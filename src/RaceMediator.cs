/*
 * On registration it finds the scene's popup root, keeps the gift bag and not-enough-gold popups
 * for later and hides all four popups it looks up; HandleNotification then turns the five ids it
 * listed into scene loads, popup shows, or PlayerCar winning the race.
 */
using UnityEngine;
using System.Collections.Generic;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;

namespace Logic
{
	/// <summary>
	/// The race scene's mediator (Game registers it): leaving or restarting the race, the race's
	/// popups, and the race won when Boss1 reports its death.
	/// </summary>
	public class RaceMediator : Mediator
	{
		private GiftBagDlg gift;
		private GoldNoEnough goldNotEnough;

		public override void OnRegister()
		{
			Transform popup = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
			gift = popup.Find("GiftBag").GetComponent<GiftBagDlg>();
			goldNotEnough = popup.Find("GoldNotEnough").GetComponent<GoldNoEnough>();
			// Hide on each popup marks its first hide and takes it out of the shown set, so none
			// counts as open.
			popup.Find("FailedDlg").GetComponent<FailedDlg>().Hide();
			popup.Find("MagnetNoEnough").GetComponent<MagnetNoEnough>().Hide();
			gift.Hide();
			goldNotEnough.Hide();
		}

		public override IList<int> ListNotificationInterests()
		{
			List<int> list = new List<int>();
			list.Add(Notes.CAR);
			list.Add(Notes.GAME);
			list.Add(Notes.GIFTBAG);
			list.Add((int)Global.MsgType.NoGold);
			list.Add(EventEnumLocal.bossDie);
			return list;
		}

		public override void HandleNotification(INotification notification)
		{
			switch (notification.Name)
			{
				case Notes.CAR:
					Application.LoadLevel(Global.SELECT_LEVEL_SCENE);
					break;
				case Notes.GAME:
					// Body is cast to the name of the scene to load.
					Application.LoadLevel((string)notification.Body);
					break;
				case Notes.GIFTBAG:
					gift.Show();
					break;
				case (int)Global.MsgType.NoGold:
					goldNotEnough.Show();
					break;
				case EventEnumLocal.bossDie:
					PlayerCar.instance.bossDie();
					break;
			}
		}
	}
}
