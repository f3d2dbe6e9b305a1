using UnityEngine;
using System;

/// <summary>
/// A message with OK and close, both of which close it. Callers place the panel after show.
/// </summary>
public class PanelInfo : MonoBehaviour
{
	public exButtonText btOk;
	public exButton btClose;

	public bool isShow
	{
		get { return gameObject.activeSelf; }
	}

	void Awake()
	{
		btOk.onClick += HandleBtOkonClick;
		btClose.onClick += HandleBtOkonClick;
		gameObject.SetActive(false);
	}

	void HandleBtOkonClick(object sender, EventArgs e)
	{
		hide();
	}

	public void show()
	{
		SoundManager.playWindow();
		gameObject.SetActive(true);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}
}
