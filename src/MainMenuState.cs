/// <summary>
/// What the main menu shows, so the back button knows what to close.
/// </summary>
public enum MainMenuState
{
	MENU,
	ANIMATION,
	MAP,
	CREDITS,
	OPTIONS,
	ENCICLOPEDIA,
	ACHIEVEMENTS,
	BRIEFING,
	CHALLENGE,
	STATISTIC,
	LEVEL_UP,
	CHALLENGE_SELECT,
	SHOP,
	GPGS_ERROR
}
