// Small replacement for the NGUI widget library: a sprite that holds its color, alpha and fill.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
	public float fillAmount = 1f;

	public float alpha {
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}
