using UnityEngine;

public class Cell
{
	public Vector2 pos;
	public int row, col;
	public int state;	// 0 - free, 1 - taken by a cannon
	public bool connectRight, connectLeft, connectUp, connectDown;
}
