using UnityEngine;

/// <summary>
/// Plays the object's clip once (or waits a second without one), then calls onComplete and
/// destroys the object.
/// </summary>
public class AutoRemoveObject : MonoBehaviour
{
	public System.Action onComplete;
	private float time = 1;

	void Start()
	{
		MovieClip mc = GetComponent<MovieClip>();
		if (mc != null)
		{
			mc.gotoAndPlay(1);
			time = (float)mc.totalFrames / mc.fps;
		}
	}

	void Update()
	{
		time -= Time.deltaTime;
		if (time <= 0)
		{
			if (onComplete != null)
				onComplete();
			Destroy(gameObject);
		}
	}
}
