using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The shadow behind panels: half dark under a panel, solid while a screen changes behind it.
/// Taps on it reach the panels through mouseInteractive.
/// </summary>
public class BackBg : MonoBehaviour
{
	public exSprite shadow;
	public MouseInteractive mouseInteractive;

	void Awake()
	{
		shadow.color = new Color(0, 0, 0, 0);
	}

	public void showShadow()
	{
		fade(0.6f, 0.3f);
	}

	public void hideShadow(float time = 0.3f)
	{
		fade(0, time);
	}

	public void showShadowSolid()
	{
		fade(1, 0.5f);
	}

	public void hideShadowSolid()
	{
		fade(0, 0.5f);
	}

	void fade(float alpha, float time)
	{
		HOTween.Kill(shadow);
		HOTween.To(shadow, time, "color", new Color(0, 0, 0, alpha));
	}
}
