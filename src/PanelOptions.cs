using System;

/// <summary>
/// The way to the about panel.
/// </summary>
public class PanelOptions : SlidingPanel
{
	public exButton btAbout;
	public exButton btClose;
	public PanelAbout panelAbout;

	// 1 while the about panel is open; PanelAbout sets it back to 0.
	public int state;

	public void initialize(MainMenu mainMenu)
	{
		this.mainMenu = mainMenu;
		btAbout.onClick += HandleBtAboutonClick;
		btClose.onClick += hide;
	}

	public void show(object sender, EventArgs e)
	{
		if (mainMenu.state == MainMenuState.MENU)
			slideIn(MainMenuState.OPTIONS);
	}

	/// <summary>
	/// With the about panel open, closes that one only.
	/// </summary>
	public void hide(object sender, EventArgs e)
	{
		if (state == 1)
			panelAbout.hide();
		else
			slideOut(MainMenuState.MENU);
	}

	void HandleBtAboutonClick(object sender, EventArgs e)
	{
		state = 1;
		panelAbout.show(this);
	}
}
