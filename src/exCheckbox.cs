using System;

/// <summary>
/// A click toggles isChecked and reports it through onCheckedChange.
/// </summary>
public class exCheckbox : MouseInteractive
{
	public bool isChecked;
	public event EventHandler onCheckedChange;

	protected override void OnMouseUpAsButton()
	{
		isChecked = !isChecked;
		if (onCheckedChange != null) onCheckedChange(this, EventArgs.Empty);
		base.OnMouseUpAsButton();
	}
}
