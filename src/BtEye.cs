using UnityEngine;

/// <summary>
/// The eye button: its bar fills over the 60 s the eye charges, and a click on the charged eye
/// starts the strike.
/// </summary>
public class BtEye : MonoBehaviour
{
	public Level level;
	public exSprite bar;
	public float progress;

	void Update()
	{
		if (level.tower.eyeState == 4)
		{
			progress = 1;
		}
		else if (level.tower.eyeState == 0 && level.state == GameState.GAME && level.levelManager.gameStarted && level.levelManager.isSwEyeOn)
		{
			progress = Mathf.Min(1f, progress + Level.deltaTime / 60000f);
		}
		bar.scale = new Vector2(progress, 1);
	}

	void OnMouseUpAsButton()
	{
		if (level.tower.eyeState == 4 && level.state == GameState.GAME)
		{
			HintPanels.eyeReady = false;
			level.tower.startEyeStrike();
		}
	}
}
