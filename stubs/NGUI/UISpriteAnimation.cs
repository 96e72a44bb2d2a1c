// Small replacement for the NGUI widget library: a sprite animation that keeps the frame it was sent to.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	// Set by the scene: the number of frames the atlas holds.
	public int frameCount;

	private int frames;
	private int curFrame;

	public void RebuildSpriteList()
	{
		frames = frameCount;
	}

	// Like NGUI, a frame outside the collected list is ignored.
	public void gotoAndStop(int frame)
	{
		if (frame >= 0 && frame < frames)
			curFrame = frame;
	}
}
