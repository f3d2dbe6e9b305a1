public enum GameState
{
	MENU,
	// The level in play: Tower names it GAME, Cannon and LevelManager PLAY.
	PLAY,
	GAME = PLAY,
	HELP,
	GAME_OVER,
	LEVEL_COMPLETE,
	GAME_COMPLETE
}
