using UnityEngine;

/// <summary>
/// The electric wave button: spends a charge (the save's too outside challenges) and starts the
/// tower's wave.
/// </summary>
public class BtWave : MonoBehaviour
{
	public Level level;

	void OnMouseUpAsButton()
	{
		if (level.state != GameState.GAME || !level.levelManager.isSwWaveOn || level.isWaveActive || level.rashCount2 <= 0) return;
		level.rashCount2--;
		if (!Level.isChallenge)
		{
			Saves.curSaves.rashCount2--;
			Saves.save();
		}
		level.tower.StartCoroutine(level.tower.startElectroWave());
	}
}
