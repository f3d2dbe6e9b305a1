using System;

/// <summary>
/// The credits over the main menu.
/// </summary>
public class PanelCredits : SlidingPanel
{
	public exButton btClose;

	void Start()
	{
		btClose.onClick += hide;
	}

	public void show()
	{
		if (mainMenu.state == MainMenuState.MENU)
			slideIn(MainMenuState.CREDITS);
	}

	public void hide(object sender, EventArgs e)
	{
		slideOut(MainMenuState.MENU);
	}
}
