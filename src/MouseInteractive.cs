using UnityEngine;
using System;

/// <summary>
/// Turns the mouse messages of the object's collider into events; the sender is this component.
/// </summary>
public class MouseInteractive : MonoBehaviour
{
	public event EventHandler onClick;
	public event EventHandler onMouseDown;
	public event EventHandler onMouseUp;
	public event EventHandler onMouseOut;

	protected virtual void OnMouseDown()
	{
		if (onMouseDown != null) onMouseDown(this, EventArgs.Empty);
	}

	protected virtual void OnMouseUp()
	{
		if (onMouseUp != null) onMouseUp(this, EventArgs.Empty);
	}

	protected virtual void OnMouseExit()
	{
		if (onMouseOut != null) onMouseOut(this, EventArgs.Empty);
	}

	protected virtual void OnMouseUpAsButton()
	{
		onClickHandler();
	}

	public void onClickHandler()
	{
		if (onClick != null) onClick(this, EventArgs.Empty);
	}
}
