using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The map's tutorial helper: a hint text keyed "Help_" + number and an arrow placed in world
/// coordinates.
/// </summary>
public class MapHelp : MonoBehaviour
{
	public Transform arrow;
	public exSpriteFont txtHint;
	
	public void showHint(int n)
	{
		txtHint.gameObject.SetActive(true);
		txtHint.text = Localization.Get("Help_" + n);
	}
	
	public void hideHint()
	{
		txtHint.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The arrow, turned by angle, moves to point at (x, y) after delay seconds; hint n shows too.
	/// </summary>
	public void showArrow(int n, float x, float y, float angle, float delay)
	{
		showHint(n);
		arrow.gameObject.SetActive(true);
		arrow.eulerAngles = new Vector3(0, 0, angle);
		HOTween.To(arrow, 0, new TweenParms().Prop("position", new Vector3(x, y, arrow.position.z)).Delay(delay));
	}
	
	public void hideArrow()
	{
		arrow.gameObject.SetActive(false);
	}
}
