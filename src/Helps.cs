using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The level's hints: the eye hint (15) while the charged eye waits and strikes, and the unit info
/// panel for each enemy type the first time it appears in the level (its name, health, armor,
/// speed and power at the tower), one type after another.
/// </summary>
public class Helps : MonoBehaviour
{
	public Level level;
	public exSpriteFont txtHint;
	public int currentHint;
	private List<string> knownEnemies = new List<string>();
	private Queue<string> newEnemies = new Queue<string>();

	void Start()
	{
		hideHint();
	}

	void Update()
	{
		if (HintPanels.eyeReady && currentHint == 0)
		{
			showHint(15);
		}
	}

	public void showHint(int ind)
	{
		currentHint = ind;
		txtHint.text = Localization.Get("Help" + ind);
		txtHint.gameObject.SetActive(true);
	}

	public void hideHint()
	{
		currentHint = 0;
		txtHint.gameObject.SetActive(false);
	}

	public void enemyCreated(string enemyType)
	{
		if (knownEnemies.Contains(enemyType)) return;
		knownEnemies.Add(enemyType);
		newEnemies.Enqueue(enemyType);
		if (newEnemies.Count == 1) StartCoroutine(showUnitInfo());
	}

	IEnumerator showUnitInfo()
	{
		UnitInfoPanel panel = level.unitInfoPanel;
		while (newEnemies.Count > 0)
		{
			Enemy e = level.rastFactory.getInstEnemy(newEnemies.Peek()).GetComponent<Enemy>();
			panel.txtName.text = Localization.Get(e.enemyType);
			panel.txt1.text = e.health.ToString();
			panel.txt2.text = e.armor.ToString();
			panel.txt3.text = e.speed.ToString();
			panel.txt4.text = e.power.ToString();
			panel.gameObject.SetActive(true);
			panel.calcWidth();
			panel.showSmooth();
			yield return new WaitForSeconds(0.2f);
			panel.onShown();
			yield return new WaitForSeconds(level.levelManager.infoImgLifeTime / 1000f);
			panel.hideSmooth(null);
			yield return new WaitForSeconds(0.2f);
			panel.gameObject.SetActive(false);
			newEnemies.Dequeue();
		}
	}
}
