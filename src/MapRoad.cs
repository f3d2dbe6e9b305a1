using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// The dotted road leading to a map button: its children are the dots, shown one after another
/// when the road is animated. Challenge roads are tinted yellow.
/// </summary>
public class MapRoad : MonoBehaviour
{
	public float dotTime = 0.1f;
	public float fadeAlpha = 0.3f;
	
	List<exSprite> dots = new List<exSprite>();
	System.Action onComplete;
	
	public void initialize()
	{
		for (int i = 0; i < transform.childCount; i++)
			dots.Add(transform.GetChild(i).GetComponent<exSprite>());
	}
	
	Color getColor(float alpha, bool isChallenge)
	{
		return isChallenge ? new Color(1, 0.85f, 0.3f, alpha) : new Color(1, 1, 1, alpha);
	}
	
	void setColor(Color c)
	{
		gameObject.SetActive(true);
		foreach (exSprite dot in dots)
			dot.color = c;
	}
	
	public void show(bool isSolid, bool isChallenge)
	{
		setColor(getColor(isSolid ? 1 : fadeAlpha, isChallenge));
	}
	
	public void showFade()
	{
		show(false, false);
	}
	
	public void hide()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The dots appear one by one, dotTime apart; onComplete runs when the last one is shown.
	/// </summary>
	public void animate(System.Action onComplete, bool isChallenge)
	{
		this.onComplete = onComplete;
		setColor(getColor(0, isChallenge));
		for (int i = 0; i < dots.Count; i++)
		{
			TweenParms parms = new TweenParms().Prop("color", getColor(1, isChallenge)).Delay(i * dotTime);
			if (i == dots.Count - 1)
				parms = parms.OnComplete(onCompleteAnim);
			HOTween.To(dots[i], dotTime, parms);
		}
		if (dots.Count == 0)
			onCompleteAnim();
	}
	
	void onCompleteAnim()
	{
		if (onComplete != null)
			onComplete();
	}
	
	public void animateFade()
	{
		setColor(getColor(0, false));
		foreach (exSprite dot in dots)
			HOTween.To(dot, 1, "color", getColor(fadeAlpha, false));
	}
	
	public void stopAnimation()
	{
		foreach (exSprite dot in dots)
			HOTween.Kill(dot);
	}
}
