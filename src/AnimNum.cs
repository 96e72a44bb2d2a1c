using UnityEngine;

/// <summary>
/// A number shown by the UILabel beside it.
/// </summary>
public class AnimNum : MonoBehaviour {
	public void setNum(int num) {
		GetComponent<UILabel>().text = num.ToString();
	}
}
