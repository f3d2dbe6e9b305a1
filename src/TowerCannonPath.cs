/*
 * Finds a route between two cells of a tower grid and marks it with arrow sprites. initialize must
 * run first, as it stores the tower and allocates path, the distance grid that drawPath fills.
 * drawPath clears old arrows and clamps the target. It then floods outward from the start,
 * numbering cells by step count, and walks back from the target to build the route. Last it spawns
 * half arrows at both ends, straight or corner arrows between them, and a circle on the target.
 * Every spawned arrow goes into pathArrows, which Update animates in step and clearPath destroys.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class TowerCannonPath : MonoBehaviour
{
	private Tower tower;
	/// <summary>
	/// Flood distances per cell: 0 is unreached, the start is 1, and each step outward adds one.
	/// </summary>
	private int[,] path;
	/// <summary>
	/// Arrows owned by this component; clearPath destroys them before a new route is drawn.
	/// </summary>
	private readonly List<GameObject> pathArrows = new List<GameObject>();
	
	/// <summary>
	/// Must be called before drawPath or clearPath, which both read tower.
	/// </summary>
	public void initialize(Tower t)
	{
		tower = t;
		path = new int[Tower.ROW_COUNT,Tower.COL_COUNT];
		
		tower.instPathCircle.SetActive(false);
	}
	
	/// <summary>
	/// Returns the route as row, column pairs from start to target, or null when the clamped target
	/// equals the start.
	/// </summary>
	public List<int> drawPath(int row1, int col1, int row2, int col2)
	{
		clearPath();
		// The target is pulled into columns 0 to 2 and rows 0 to floorsCount; the start is used as
		// given.
		if (col2 < 0)
		{
			col2 = 0;
		}
		if (col2 >= 3)
		{
			col2 = 2;
		}
		if (row2 < 0)
		{
			row2 = 0;
		}
		if (row2 > tower.floorsCount)
		{
			row2 = tower.floorsCount;
		}
		if (col1 == col2 && row1 == row2)
		{
			return null;
		}
		
		// Kept because the backtrack below moves row2 and col2, and the circle must still go on
		// the target.
		int targetRow = row2;
		int targetCol = col2;
		for (int i = 0; i < Tower.ROW_COUNT; i++)
		{
			for (int j = 0; j < Tower.COL_COUNT; j++)
			{
				path[i,j] = 0;
			}
		}		
		// Every other cell stays at 0 and counts as unreached, so the start alone seeds the flood.
		path[row1,col1] = 1;
		bool foundSolution = true;
		int tempCounter = 0;
		// Each pass expands only cells equal to tempCounter, so a cell first gets its shortest
		// step count, and the pass that finds the target leaves tempCounter equal to the target's
		// value. The 200 cap stops the loop when the target is never reached.
		while (foundSolution)
		{
			tempCounter++;
			if (tempCounter > 200)
			{
				break;
			}
			for (int i = 0; i <= tower.floorsCount; i++)
			{
				if (!foundSolution)
				{
					break;
				}
				for (int j = 0; j < Tower.COL_COUNT; j++)
				{
					if (path[i,j] == tempCounter)
					{
						if (i == row2 && j == col2)
						{
							foundSolution = false;
							break;
						}						
						if (j - 1 > -1)
						{
							if (path[i,j-1] == 0)
							{
								path[i,j-1] = tempCounter + 1;
							}
						}
						if (j + 1 < Tower.COL_COUNT)
						{
							if (path[i,j+1] == 0)
							{
								path[i,j+1] = tempCounter + 1;
							}
						}
						// Moves between floors are allowed only in the middle column, j == 1.
						if (j == 1 && i - 1 > -1)
						{
							if (path[i-1,j] == 0)
							{
								path[i-1,j] = tempCounter + 1;
							}
						}
						if (j == 1 && i + 1 <= tower.floorsCount)
						{
							if (path[i+1,j] == 0)
							{
								path[i+1,j] = tempCounter + 1;
							}
						}
					}
				}
			}
		}
		// Walks back from the target: each step records column then row and moves to a neighbour
		// holding one less, trying left, right, down and up in that order.
		var points = new List<int>();
		while (tempCounter > 0)
		{
			tempCounter--;
			points.Add(col2);
			points.Add(row2);

			if (col2 - 1 > -1)
			{
				if (this.path[row2,col2-1] == tempCounter)
				{
					col2--;
					continue;
				}
			}
			if (col2 + 1 < Tower.COL_COUNT)
			{
				if (this.path[row2,col2+1] == tempCounter)
				{
					col2++;
					continue;
				}
			}
			if (col2 == 1 && row2 - 1 > -1)
			{
				if (this.path[row2-1,col2] == tempCounter)
				{
					row2--;
					continue;
				}
			}
			if (col2 == 1 && row2 + 1 <= tower.floorsCount)
			{
				if (this.path[row2+1,col2] == tempCounter)
				{
					row2++;
					continue;
				}
			}
		}
		// Reversal turns the list into row, column pairs from start to target; for start (0,0) and
		// target (0,2) it becomes 0,0, 0,1, 0,2.
		points.Reverse();
	
		addHalfBegin(points[0], points[1], points[2], points[3]);
		int pathCount = points.Count;
		// The end half uses the last two cells; with only two cells the loop below does not run
		// and just the two halves show.
		addHalfEnd(points[pathCount-4], points[pathCount-3], points[pathCount-2], points[pathCount-1]);
		
		// Each interior cell chooses its arrow from the cells before and after it: same column
		// gives a vertical piece, same row a horizontal one, otherwise a corner.
		for (int i = 0; i <= points.Count - 6; i+=2)
		{
			row1 = points[i];
			col1 = points[i+1];			
			row2 = points[i+2];
			col2 = points[i+3];
			int row3 = points[i+4];
			int col3 = points[i+5];
			
			int rowStep = row3 - row1;
			int colStep = col3 - col1;
			// Centre of the middle cell: mid-column in x, and half a HEIGHT below the line offsetY
			// + row * HEIGHT in y.
			float x = tower.offsetX + col2 * Cannon.WIDTH + Cannon.WIDTH / 2f;
			float y = tower.offsetY + row2 * Cannon.HEIGHT - Cannon.HEIGHT / 2f;
			
			GameObject pathArrow;
			Vector3 pos = new Vector3(x, y, -3f);
			if (colStep == 0)
			{
				pathArrow = Instantiate(tower.instPathVert);
				if (rowStep < 0)
				{
					pathArrow.GetComponent<exSprite>().VFlip();
				}
			}
			else if (rowStep == 0)
			{
				pathArrow = Instantiate(tower.instPathHor);
				if (colStep < 0)
				{
					pathArrow.GetComponent<exSprite>().HFlip();
				}
			}
			else if (col1 == 0)
			{
				// Corner leaving column 0; flipped vertically when the route heads to a lower row.
				pathArrow = Instantiate(tower.instPathAng);
				if (row3 < row1)
				{
					pathArrow.GetComponent<exSprite>().VFlip();
				}
			}
			else if (col1 == 2)
			{
				// Corner leaving column 2 reuses the same sprite mirrored horizontally.
				pathArrow = Instantiate(tower.instPathAng);
				pathArrow.GetComponent<exSprite>().HFlip();
				if (row3 < row1)
				{
					pathArrow.GetComponent<exSprite>().VFlip();
				}
			}
			else
			{
				// Corner from the middle column: mirrored when the next cell is column 2, flipped
				// vertically when the route goes to a lower row.
				pathArrow = Instantiate(tower.instPathAng2);
				if (row3 > row1)
				{
					if (col3 == 2)
					{
						pathArrow.GetComponent<exSprite>().HFlip();
					}
				}
				else
				{
					pathArrow.GetComponent<exSprite>().VFlip();
					if (col3 == 2)
					{
						pathArrow.GetComponent<exSprite>().HFlip();
					}
				}
			}
			
			pathArrow.transform.parent = tower.transform;
			pathArrow.transform.localPosition = pos;
			
			pathArrows.Add(pathArrow);
		}
		
		// The circle is shown only when at least one arrow was made.
		if (pathArrows.Count > 0)
		{
			tower.instPathCircle.SetActive(true);
			Vector3 posCircle = new Vector3(tower.offsetX + targetCol * Cannon.WIDTH + Cannon.WIDTH / 2f, tower.offsetY + targetRow * Cannon.HEIGHT - Cannon.HEIGHT / 2f, -3f);
			tower.instPathCircle.transform.localPosition = posCircle;
		}

		return points;
	}

	private void Update()
	{
		// Frame index 0 to 3 from a 0.4 s cycle: at Time.time 1.55, 1.55 % 0.4 is 0.35, times 10
		// gives 3.
		int state = (int)(Time.time % 0.4f * 10f);
		for (int i = 0; i < pathArrows.Count; i++)
		{
			var currentState = pathArrows[i].GetComponent<exSpriteAnimation>().GetCurrentAnimation();
			pathArrows[i].GetComponent<exSpriteAnimation>().SetFrame(currentState.name, state);
			pathArrows[i].transform.localScale = new Vector3(1, 1, 1);
		}
	}
	
	/// <summary>
	/// Half arrow at the centre of the start cell pointing toward the second cell, flipped when the
	/// step is -1.
	/// </summary>
	private void addHalfBegin(int row1, int col1, int row2, int col2)
	{
		GameObject pathArrow;
		int rowStep = row2 - row1;
		int colStep = col2 - col1;
		
		Vector3 pos = new Vector3(tower.offsetX + col1 * Cannon.WIDTH + Cannon.WIDTH / 2f, tower.offsetY + row1 * Cannon.HEIGHT - Cannon.HEIGHT / 2f, -3f);
		
		if (colStep != 0)
		{
			pathArrow = Instantiate(tower.instPathHorHalf);
			if (colStep == -1)
			{
				pathArrow.GetComponent<exSprite>().HFlip();
			}
		}
		else
		{
			pathArrow = Instantiate(tower.instPathVertHalf);
			if (rowStep == -1)
			{
				pathArrow.GetComponent<exSprite>().VFlip();
			}
		}
		pathArrow.transform.parent = tower.transform;
		pathArrow.transform.localPosition = pos;
				
		pathArrows.Add(pathArrow);		
	}
	
	private void addHalfEnd(int row1, int col1, int row2, int col2)
	{
		GameObject pathArrow;
		int rowStep = row2 - row1;
		int colStep = col2 - col1;
		
		// Starts at the target cell's left side and top line, then moves to the side the route
		// enters by. Horizontal arrivals sit at mid-height, on the left or right edge. Vertical
		// arrivals sit at mid-width, on the top or bottom edge.
		Vector3 pos = new Vector3(tower.offsetX + col2 * Cannon.WIDTH, tower.offsetY + row2 * Cannon.HEIGHT, -3f);
		
		if (colStep != 0)
		{
			pos.y -= Cannon.HEIGHT / 2f;
			pathArrow = Instantiate(tower.instPathHorHalf);
			if (colStep == -1)
			{
				pos.x += Cannon.WIDTH;
				pathArrow.GetComponent<exSprite>().HFlip();				
			}
		}
		else
		{
			pos.x += Cannon.WIDTH / 2f;
			pathArrow = Instantiate(tower.instPathVertHalf);
			if (rowStep == -1)
			{
				pathArrow.GetComponent<exSprite>().VFlip();
			}
			else
			{
				pos.y -= Cannon.HEIGHT;
			}
		}
		pathArrow.transform.parent = tower.transform;
		pathArrow.transform.localPosition = pos;
		
		pathArrows.Add(pathArrow);		
	}
	
	/// <summary>
	/// Also hides the target circle; needs initialize to have run.
	/// </summary>
	public void clearPath()
	{
		for (int i = 0; i < pathArrows.Count; i++)
		{
			Destroy(pathArrows[i]);		
		}
		pathArrows.Clear();
		tower.instPathCircle.SetActive(false);
	}
}
