using UnityEngine;
using System;

/// <summary>
/// A question with Yes and No; either answer closes it. Callers add their own Yes handler and
/// place the panel after show.
/// </summary>
public class PanelYesNo : MonoBehaviour
{
	public exButtonText btYes;
	public exButtonText btNo;

	public bool isShow
	{
		get { return gameObject.activeSelf; }
	}

	void Awake()
	{
		btYes.onClick += hide;
		btNo.onClick += hide;
		gameObject.SetActive(false);
	}

	public void show()
	{
		SoundManager.playWindow();
		gameObject.SetActive(true);
	}

	public void hide(object sender, EventArgs e)
	{
		gameObject.SetActive(false);
	}
}
