/*
 * Shows the encyclopedia by moving the main menu's transform over this panel, and moves it back to
 * the origin on hide. show must run before hide, since it stores the MainMenu that hide and
 * moveCamera use.
 */
using UnityEngine;
using System;

/// <summary>
/// The encyclopedia of cannons: the camera moves to it and back.
/// </summary>
public class PanelEnc : MonoBehaviour
{
	public Transform containerCannons;
	public exButtonText btBack;
	
	MainMenu mainMenu;
	
	void Start()
	{
		btBack.onClick += hide;
	}
	
	public void show(MainMenu mm)
	{
		mainMenu = mm;
		containerCannons.GetComponent<PanelEncContainerCannons>().updateGUI();
		moveCamera(transform.position);
		mainMenu.state = MainMenuState.ENCICLOPEDIA;
	}
	
	public void hide(object sender, EventArgs e)
	{
		moveCamera(Vector3.zero);
		mainMenu.state = MainMenuState.MAP;
	}
	
	void moveCamera(Vector3 pos)
	{
		Transform cam = mainMenu.transform;
		// Only x and y follow the target; z stays as it was.
		cam.position = new Vector3(pos.x, pos.y, cam.position.z);
	}
}
