using UnityEngine;
using MobileEngine.Patterns;

/// <summary>
/// The chosen level's three tasks (SelectLevel.taskIds/taskNums) and the player's props; the
/// Start button starts the race.
/// </summary>
public class TaskDlg : BasePopupUI {
	public override void Show() {
		base.Show();
		for (int i = 0; i < 3; i++) {
			transform.Find("Task" + (i + 1)).GetComponent<UILabel>().text =
				(Global.TASK_TYPE)SelectLevel.taskIds[i] + " " + SelectLevel.taskNums[i];
		}
		updatePropNum();
	}

	public void updatePropNum() {
		transform.Find("Magnet").GetComponent<UILabel>().text = LocalDB.magnetCount.ToString();
		transform.Find("Shield").GetComponent<UILabel>().text = LocalDB.shieldCount.ToString();
		transform.Find("Missile").GetComponent<UILabel>().text = LocalDB.missileCount.ToString();
	}

	/// <summary>
	/// The Start button: the level-select mediator loads the race scene.
	/// </summary>
	public void OnClick() {
		if (!LocalDB.soundOff) {
			AudioPlayer.instance.playSound((int)Global.SelectLevelSound.Click);
		}
		Facade.Instance.SendNotification(Notes.GAME);
	}
}
