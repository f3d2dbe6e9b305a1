/*
 * Fades every sprite and sprite font on this object and all its descendants toward a target alpha.
 * show, hide and hideAndDestroy only set the target through fade; Update then steps alpha each
 * frame until it arrives, runs the callback and, if asked, destroys the object.
 */
using UnityEngine;

/// <summary>
/// Fades every sprite and sprite font on its object and the objects under it together.
/// </summary>
public class AlphaController : MonoBehaviour
{
	float alpha = 1;
	float targetAlpha = 1;
	float speed;
	bool isFading;
	bool destroyOnEnd;
	System.Action onComplete;

	/// <summary>
	/// fromZero starts the fade from transparent instead of the current alpha.
	/// </summary>
	public void show(float time, System.Action onComplete = null, bool fromZero = false)
	{
		if (fromZero) setAlpha(0);
		fade(1, time, onComplete);
	}

	public void hide(float time, System.Action onComplete = null)
	{
		fade(0, time, onComplete);
	}

	public void hideAndDestroy(float time)
	{
		destroyOnEnd = true;
		hide(time);
	}

	void fade(float to, float time, System.Action onComplete)
	{
		targetAlpha = to;
		// Rate in alpha per second, so 0 to 1 takes time seconds (0.5 s gives 2); a partial fade
		// finishes sooner. Zero time jumps straight to the target on the next Update.
		speed = time > 0 ? 1 / time : float.MaxValue;
		this.onComplete = onComplete;
		isFading = true;
	}

	void Update()
	{
		if (!isFading)
			return;
		setAlpha(Mathf.MoveTowards(alpha, targetAlpha, speed * Time.deltaTime));
		// MoveTowards lands exactly on the target, so this equality ends the fade.
		if (alpha == targetAlpha)
		{
			isFading = false;
			if (onComplete != null) onComplete();
			if (destroyOnEnd) Destroy(gameObject);
		}
	}

	public void setAlpha(float value)
	{
		alpha = value;
		setAlpha(transform, value);
	}

	static void setAlpha(Transform t, float value)
	{
		exSprite sprite = t.GetComponent<exSprite>();
		if (sprite != null)
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, value);
		exSpriteFont font = t.GetComponent<exSpriteFont>();
		if (font != null)
			Utilites.setAlphaColor(font, value);
		for (int i = 0; i < t.childCount; i++)
			setAlpha(t.GetChild(i), value);
	}
}
