/*
 * Closing the panel gives the map back its MAP state, reopening map clicks.
 */
using UnityEngine;
using System;

public class PanelChallengeSelect : MonoBehaviour
{
	public Map map;
	
	public void hide(object sender, EventArgs e)
	{
		gameObject.SetActive(false);
		map.mainMenu.state = MainMenuState.MAP;
	}
}
