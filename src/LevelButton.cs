/*
 * Drives one level marker on the map: it reads its level number from its object name, picks its
 * sprite from the saved stars, and shows or hides itself with its road and its paired challenge
 * button. Unlocking runs as a chain of callbacks: animateRoad plays the road, then
 * onCompleteAnimRoad fires the road callback and starts the grow animation, and onCompleteGrowAni
 * ends it and fires the grow callback. prepareLevelComplete sets the grow sprite to the old look
 * and hides the button sprite, and animateComplete then crossfades to the new look with particle
 * bursts.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LevelButton : MouseInteractive
{
	public GameObject smallPartsInst;
	public exSprite circle;
	
	public string textureName = "tw_bronz";
	public LevelButton nextButton;
	public LevelButton chaButton;
	public MapRoad road;
	public bool isChallenge;
	public int index;
	public exSpriteAnimation aniGrow;
	public exSprite shadow;
	
	private Transform yellowCircle;
	private Map map;
	private bool initialized = false;
	
	private System.Action onCompleteRoad;
	private System.Action onCompleteGrow;
	
	public void initialize(Map map)
	{
		// Repeated calls return at once, so the road and the yellow circle are set up only once
		// per button.
		if (initialized)
			return;
		
		this.map = map;
		initialized = true;		
		
		if (road)
			road.initialize();
		
		isChallenge = name.IndexOf("challenge") == 0;
		
		if (isChallenge)
		{
			// "challenge" has nine characters, so "challenge3" gives index 2.
			index = int.Parse(name.Substring(9))-1;
			int t = Saves.curSaves.starsChallenge[index];
			
			yellowCircle = (Transform)Instantiate(map.yellowCircle);
			yellowCircle.parent = transform;
			yellowCircle.gameObject.SetActive(true);
			yellowCircle.localPosition = new Vector3(0, 15, 0.1f);
			
			// Any stars on a challenge mean it is won, so the pulsing circle is stopped and
			// hidden.
			if (t > 0)
			{	
				yellowCircle.GetComponent<Animation>().Stop();
				yellowCircle.GetComponent<Renderer>().enabled = false;
				setState( 6 );	
			}
			else
			{
				setState( 5 );	
			}
		}
		else
		{
			// The digits after the first five characters are the level number, so "12" there gives
			// index 11.
			index = int.Parse(name.Substring(5))-1;
			
			// The level the save is currently on is drawn red whatever stars it holds; other
			// levels show their star count, with 0 falling back to bronze.
			if (index == Saves.curSaves.levelIndex)
			{
				setState( 4 );
			}
			else
			{
				int t = Saves.curSaves.stars[index];
				setState( t );
			}
		}		
		
		// Rounds the position to whole units.
		Vector3 pos2 = transform.localPosition;
		pos2.x = Mathf.RoundToInt(pos2.x);
		pos2.y = Mathf.RoundToInt(pos2.y);
		transform.localPosition = pos2;
	}
	
	/// <summary>
	/// States 1–3 are star counts, 4 is the current level, 5 is an open challenge and 6 a won one;
	/// any other value, 0 included, keeps bronze.
	/// </summary>
	private void setState(int state)
	{
		textureName = "tw_bronz";
		if (state == 1)
			textureName = "tw_bronz";
		else if (state == 2)
			textureName = "tw_silver";
		else if (state == 3)
			textureName = "tw_gold";
		else if (state == 4)
			textureName = "tw_red";
		else if (state == 5)
			textureName = "tw_challenge";
		else if (state == 6)
			textureName = "tw_challenge_win";
		
		exSprite sprite = GetComponent<exSprite>();
		sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(textureName));
	}
	
	public void show(bool showChallenge)
	{
		gameObject.SetActive(true);
		if (road)
			road.show(true, isChallenge);
		
		// The challenge button and its road follow showChallenge and are hidden entirely when it
		// is false.
		if (chaButton)
		{
			chaButton.gameObject.SetActive(showChallenge);
			if (showChallenge)
			{
				if (chaButton.road)
					chaButton.road.show(true, true);
			}
			else
			{
				if (chaButton.road)
					chaButton.road.hide();
			}
		}
	}
	
	public void showFade()
	{
		if (road)
			road.showFade();
	}
	
	public void hide()
	{
		gameObject.SetActive(false);
		if (road)
			road.hide();
		
		if (chaButton)
		{
			chaButton.gameObject.SetActive(false);
			if (chaButton.road)
				chaButton.road.hide();
		}
	}
	
	public void animateRoad(System.Action onCompleteRoad, System.Action onCompleteGrow)
	{
		this.onCompleteRoad = onCompleteRoad;
		this.onCompleteGrow = onCompleteGrow;
		// With no road the chain goes straight on to the road callback and the grow animation.
		if (road)
			road.animate(onCompleteAnimRoad, isChallenge);
		else
			onCompleteAnimRoad();
		
	}
	
	public void animateRoadFade()
	{
		if (road)
			road.animateFade();
	}
	
	private void onCompleteAnimRoad()
	{
		if (onCompleteRoad != null)
			onCompleteRoad();
		
		playAnimGrow();
	}
	
	/// <summary>
	/// Hides the button and shadow sprites at alpha 0 so only the opaque grow animation is seen.
	/// </summary>
	public void playAnimGrow()
	{		
		circle.gameObject.SetActive(false);
		
		gameObject.SetActive(true);
		shadow.color = new Color(1, 1, 1, 0);
		GetComponent<exSprite>().color = new Color(1, 1, 1, 0);
		
		if (isChallenge)
			yellowCircle.gameObject.SetActive(false);
		
		aniGrow.gameObject.SetActive(true);
		aniGrow.GetComponent<exSprite>().color = new Color(1, 1, 1, 1);
		aniGrow.PlayDefault();
	}
	
	/// <summary>
	/// For challenges the grow callback goes to the yellow circle's fade-in, so it fires only when
	/// that fade ends; other levels show the map's red circle and call it at once.
	/// </summary>
	public void onCompleteGrowAni()
	{
		if (isChallenge)
		{
			yellowCircle.gameObject.SetActive(true);
			yellowCircle.GetComponent<AlphaController>().show(1, onCompleteGrow, true);
			yellowCircle.GetComponent<Animation>().Stop();
			yellowCircle.GetComponent<Animation>().Play();
		}
		else
		{
			map.showRedCircle();
			
			if (onCompleteGrow != null)
				onCompleteGrow();
		}
	}
	
	public void animateComplete(TweenDelegate.TweenCallback onCompleteAnim)
	{
		// Two bursts are parented to the button's parent at 20 and 35 units above the button,
		// slightly in front of it, each removed by AutoRemoveParticleSystem.
		GameObject smallParts = (GameObject)Instantiate(smallPartsInst);
		smallParts.AddComponent<AutoRemoveParticleSystem>();
		smallParts.transform.parent = transform.parent;
		Vector3 pos = transform.localPosition;
		pos.z -= 0.1f;
		pos.y += 20;
		smallParts.transform.eulerAngles = new Vector3(-56, 90, -90);
		smallParts.transform.localPosition = pos;
		smallParts.GetComponent<ParticleSystem>().Play();
		
		smallParts = (GameObject)Instantiate(smallPartsInst);
		smallParts.AddComponent<AutoRemoveParticleSystem>();
		smallParts.transform.parent = transform.parent;
		smallParts.transform.eulerAngles = new Vector3(-61, -90, -90);
		pos.y += 15;
		smallParts.transform.localPosition = pos;
		smallParts.GetComponent<ParticleSystem>().Play();
		
		// Over one second the grow sprite fades out while the button sprite fades in, and
		// onCompleteAnim runs when the fade-in ends.
		HOTween.To(aniGrow.GetComponent<exSprite>(), 1, "color", new Color(1, 1, 1, 0));
		HOTween.To(GetComponent<exSprite>(), 1, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).OnComplete(onCompleteAnim));
		SoundManager.playUpgradeCannonLaboratory();
	}
	
	public void prepareLevelComplete()
	{
		exAtlas atlas = GetComponent<exSprite>().atlas;
		// Shows the sprite the level had before this win: challenge, bronze for 1 star, silver for
		// 2, otherwise red.
		string t = "tw_red";
		if (Saves.curSaves.aniCompleteLevelIsChallenge)
			t = "tw_challenge";
		else if (Saves.curSaves.aniCompleteLevelPrevStars == 1)
			t = "tw_bronz";
		else if (Saves.curSaves.aniCompleteLevelPrevStars == 2)
			t = "tw_silver";
		
		aniGrow.GetComponent<exSprite>().SetSprite(atlas, atlas.GetIndexByName(t));
		aniGrow.Stop();
		aniGrow.gameObject.SetActive(true);
		aniGrow.GetComponent<exSprite>().color = new Color(1, 1, 1, 1);
		GetComponent<exSprite>().color = new Color(1, 1, 1, 0);
		
		// A level finished for the first time hides its challenge button.
		if (Saves.curSaves.aniCompleteLevelPrevStars == 0 && chaButton)
			chaButton.hide();
	}
	
	public void stopAnimation()
	{
		if (road)
			road.stopAnimation();
		
		aniGrow.Stop();
		// Kills the tweens on the sprites and shadow so a later tween does not run against an
		// unfinished one.
		HOTween.Kill(GetComponent<exSprite>());
		HOTween.Kill(aniGrow.GetComponent<exSprite>());
		HOTween.Kill(shadow);
	}
}
