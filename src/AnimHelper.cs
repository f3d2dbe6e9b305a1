using UnityEngine;

/// <summary>
/// A tower tube: puffs its smoke once a second while animCount puffs are queued.
/// </summary>
public class AnimHelper : MonoBehaviour
{
	public int animCount;
	public ParticleSystem smoke;
	private float time;

	void Update()
	{
		time -= Time.deltaTime;
		if (animCount > 0 && time <= 0)
		{
			animCount--;
			time = 1;
			addSmoke();
		}
	}

	public void addSmoke()
	{
		smoke.Play();
	}
}
