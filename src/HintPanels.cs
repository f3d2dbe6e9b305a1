/// <summary>
/// Flags of the level's hints that outlive a level: the buy menu was offered, the eye is charged,
/// a cannon was dragged to a side cell.
/// </summary>
public static class HintPanels
{
	public static bool buyMenuShow;
	public static bool eyeReady;
	public static bool cannonDragged;
}
