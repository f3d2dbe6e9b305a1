using System;

/// <summary>
/// The music and sound switches and the way to the about panel.
/// </summary>
public class PanelOptions : SlidingPanel
{
	public exButton btAbout;
	public exCheckbox btMusic;
	public exCheckbox btSound;
	public exButton btClose;
	public PanelAbout panelAbout;

	// 1 while the about panel is open; PanelAbout sets it back to 0.
	public int state;

	public void initialize(MainMenu mainMenu)
	{
		this.mainMenu = mainMenu;
		btAbout.onClick += HandleBtAboutonClick;
		btClose.onClick += hide;
		btMusic.onCheckedChange += HandleSwitchonCheckedChange;
		btSound.onCheckedChange += HandleSwitchonCheckedChange;
	}

	public void show(object sender, EventArgs e)
	{
		btMusic.isChecked = Saves.curSaves.musicVol > 0;
		btSound.isChecked = Saves.curSaves.soundVol > 0;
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

	/// <summary>
	/// Either switch sets both volumes from the switches: on the two sources at once, and in the save.
	/// </summary>
	void HandleSwitchonCheckedChange(object sender, EventArgs e)
	{
		Saves.curSaves.musicVol = btMusic.isChecked ? 1 : 0;
		Saves.curSaves.soundVol = btSound.isChecked ? 1 : 0;
		SoundManager.instance.audioSrcMusic.volume = Saves.curSaves.musicVol;
		SoundManager.instance.audioSrcSounds.volume = Saves.curSaves.soundVol;
		Saves.save();
	}
}
