/*
 * Advances currentFrame at fps from accumulated frame time, wrapping to frame 1 while playing. The
 * goto, next and prev calls clamp the frame to 1..totalFrames.
 */
using UnityEngine;
using System;

/// <summary>
/// A frame clip in the Flash manner: frames 1..totalFrames at fps; onEnterFrame is raised on every
/// frame tick, playing or stopped.
/// </summary>
public class MovieClip : MonoBehaviour
{
	public int fps = 25;
	public int totalFrames = 1;
	public int currentFrame = 1;
	public bool isPlaying;
	public event EventHandler onEnterFrame;
	private float time;

	public float scaleX { get { return getSp().scale.x; } }

	public exSprite getSp()
	{
		return GetComponent<exSprite>();
	}

	public void initialize()
	{
		time = 0;
		gotoAndStop(1);
	}

	void Update()
	{
		time += Time.deltaTime;
		// Catches up on long frames: at fps 25 a 0.1 s delta gives two ticks and carries 0.02 s to
		// the next Update.
		while (time >= 1f / fps)
		{
			time -= 1f / fps;
			// With totalFrames 10, frame 10 becomes 10 % 10 + 1 = 1.
			if (isPlaying)
				currentFrame = currentFrame % totalFrames + 1;
			if (onEnterFrame != null)
				onEnterFrame(this, EventArgs.Empty);
		}
	}

	public void gotoAndStop(int frame)
	{
		currentFrame = Utilites.clamp(frame, 1, totalFrames);
		isPlaying = false;
	}

	public void gotoAndPlay(int frame)
	{
		currentFrame = Utilites.clamp(frame, 1, totalFrames);
		isPlaying = true;
	}

	public void play()
	{
		isPlaying = true;
	}

	public void stop()
	{
		isPlaying = false;
	}

	/// <summary>
	/// Stops at the ends instead of wrapping, since gotoAndStop clamps, and halts playback.
	/// </summary>
	public void nextFrame()
	{
		gotoAndStop(currentFrame + 1);
	}

	public void prevFrame()
	{
		gotoAndStop(currentFrame - 1);
	}
}
