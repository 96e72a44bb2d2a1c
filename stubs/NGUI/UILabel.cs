// Small replacement for the NGUI widget library: a label that holds its text.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}
