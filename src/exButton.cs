/*
 * Switches its exSprite between two atlas sprites by name: the over one while pressed, else the
 * normal one. Setting a name, initialize, press, release and exit all redraw at once, and each
 * mouse handler redraws before it passes the event on.
 */
using UnityEngine;

/// <summary>
/// Shows normalTexture on its sprite, and overTexture while pressed.
/// </summary>
public class exButton : MouseInteractive
{
	string _normalTexture;
	string _overTexture;
	bool isPressed;

	public string normalTexture
	{
		get { return _normalTexture; }
		set { _normalTexture = value; updateTexture(); }
	}

	public string overTexture
	{
		get { return _overTexture; }
		set { _overTexture = value; updateTexture(); }
	}

	public void initialize()
	{
		updateTexture();
	}

	protected override void OnMouseDown()
	{
		setPressed(true);
		base.OnMouseDown();
	}

	protected override void OnMouseUp()
	{
		setPressed(false);
		base.OnMouseUp();
	}

	protected override void OnMouseExit()
	{
		setPressed(false);
		base.OnMouseExit();
	}

	void setPressed(bool value)
	{
		isPressed = value;
		updateTexture();
	}

	void updateTexture()
	{
		string texture = isPressed ? _overTexture : _normalTexture;
		exSprite sprite = GetComponent<exSprite>();
		// With no exSprite, or an empty name, the sprite stays as it is; for example, a press
		// shows no change when no over name is set.
		if (sprite != null && !string.IsNullOrEmpty(texture))
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(texture));
	}
}
