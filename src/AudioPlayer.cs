using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds (Global.GameSound ids) and music (Global.GameMusic ids). Without audio
/// clips, playing is logged.
/// </summary>
public class AudioPlayer : MonoBehaviour {
	public static AudioPlayer instance;

	private HashSet<int> playingSounds = new HashSet<int>();
	private int playingMusic = -1;

	void Awake() {
		instance = this;
	}

	public void playSound(int id) {
		playingSounds.Add(id);
		Debug.Log("sound " + (Global.GameSound)id);
	}

	public void stopSound(int id) {
		if (playingSounds.Remove(id)) {
			Debug.Log("stop sound " + (Global.GameSound)id);
		}
	}

	public void playMusic(int id) {
		playingMusic = id;
		Debug.Log("music " + (Global.GameMusic)id);
	}
}
