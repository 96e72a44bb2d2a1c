using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the numbered sound clips and music the scene gave it (the race's Global.GameSound, a menu's
/// own sound table). Without audio clips, playing is logged by the clip's name.
/// </summary>
public class AudioPlayer : MonoBehaviour {
	public static AudioPlayer instance;

	public string[] sounds = System.Enum.GetNames(typeof(Global.GameSound));

	private HashSet<int> playingSounds = new HashSet<int>();

	void Awake() {
		instance = this;
	}

	public void playSound(int id) {
		playingSounds.Add(id);
		Debug.Log("sound " + sounds[id]);
	}

	public void stopSound(int id) {
		if (playingSounds.Remove(id)) {
			Debug.Log("stop sound " + sounds[id]);
		}
	}

	public void playMusic(int id) {
		Debug.Log("music " + id);
	}
}
