using UnityEngine;

/// <summary>
/// The eye button: its bar fills over the 60 s the eye charges, and a click on the charged eye
/// starts the strike. While the eye still charges, a click spends a red charge (the save's too
/// outside challenges) to start it at once.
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
		if (level.state != GameState.GAME) return;
		if (level.tower.eyeState == 4)
		{
			HintPanels.eyeReady = false;
			level.tower.startEyeStrike();
		}
		else if (level.tower.eyeState == 0 && level.levelManager.isSwEyeOn && level.rashCount1 > 0)
		{
			level.rashCount1--;
			if (!Level.isChallenge)
			{
				Saves.curSaves.rashCount1--;
				Saves.save();
			}
			level.tower.startEyeStrike();
		}
	}
}
