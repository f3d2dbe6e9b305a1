/*
 * Keeps one SoundManager across scenes and plays its clips through the sounds source. Awake makes
 * the first instance the static one and destroys any later copy, so the first keeps its sources
 * and clips. Each play method is a one-shot, so sounds overlap rather than cut each other off. The
 * static methods need instance set, so they work only after an Awake has run.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Kept from the splash scene: the music source and the sounds source with a clip per sound.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public AudioSource audioSrcMusic;
	public AudioSource audioSrcSounds;

	public AudioClip achivementOpen, buy, click, clockChime, electroWave, eyeClose, eyeOpen, liftDown, liftUp,
		steam, towerDestruction, towerUp, upgradeCannon, upgradeCannonLaboratory, window;

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	static void play(AudioClip clip)
	{
		// PlayOneShot is scaled by the source's volume, so the options switch that sets that
		// volume to 0 silences these too.
		instance.audioSrcSounds.PlayOneShot(clip);
	}

	public static void playAchivementOpen() { play(instance.achivementOpen); }
	public static void playBuy() { play(instance.buy); }
	public static void playClick() { play(instance.click); }
	public static void playClockChime() { play(instance.clockChime); }
	public static void playElectroWave() { play(instance.electroWave); }
	public static void playEyeClose() { play(instance.eyeClose); }
	public static void playEyeOpen() { play(instance.eyeOpen); }
	public static void playLiftDown() { play(instance.liftDown); }
	public static void playLiftUp() { play(instance.liftUp); }
	public static void playSteam() { play(instance.steam); }
	public static void playTowerDestruction() { play(instance.towerDestruction); }
	public static void playTowerUp() { play(instance.towerUp); }
	public static void playUpgradeCannon() { play(instance.upgradeCannon); }
	public static void playUpgradeCannonLaboratory() { play(instance.upgradeCannonLaboratory); }
	public static void playWindow() { play(instance.window); }

	/// <summary>
	/// Fades both sources out, before a scene change; MainMenu.Start sets the volumes again.
	/// </summary>
	public static void muteSmoothAll(float time)
	{
		// Only the volume changes; both sources keep playing silently until their volume is set
		// again.
		HOTween.To(instance.audioSrcMusic, time, "volume", 0f);
		HOTween.To(instance.audioSrcSounds, time, "volume", 0f);
	}
}
