using System;

/// <summary>
/// The data consent panel. The menu waits under it (ANIMATION) until Accept, which saves
/// GDRP_SHOWN so later starts skip it.
/// </summary>
public class PanelGDRP : SlidingPanel
{
	public exButton btAccept;

	MainMenuState prevState;

	void Start()
	{
		btAccept.onClick += HandleBtAcceptonClick;
	}

	public void show()
	{
		prevState = mainMenu.state;
		slideIn(MainMenuState.ANIMATION);
	}

	void HandleBtAcceptonClick(object sender, EventArgs e)
	{
		Saves.curSaves.GDRP_SHOWN = true;
		Saves.save();
		slideOut(prevState);
	}
}
