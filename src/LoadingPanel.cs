/*
 * Runs a loading overlay that survives scene changes: it shows a hint, fades in, loads the scene
 * asynchronously and fades out. Hints are chosen from the least-shown ones via per-hint counters.
 * Scenes whose names contain "fon", and "game to main menu", skip the fades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingPanel : MonoBehaviour {
    public static LoadingPanel instance;
    public exSprite line;
    public exSpriteFont txtHint;
    public UILocalize txtLoading;
    List<string> hints = new List<string>()
	{
		"Hint1", "Hint2", "Hint3", "Hint4", "Hint5", "Hint6", "Hint7", "Hint8", "Hint9", "Hint10", 
		"Hint11", "Hint12", "Hint13", "Hint14", "Hint15", "Hint16"
	};
    List<int> hintsCount = new List<int>();
   
    void Start() {
        // The first Start makes this panel the kept instance, hides it and zeroes one counter per
        // hint.
        if (instance == this)
            return;
        instance = this;
        DontDestroyOnLoad(gameObject);
        gameObject.SetActive(false);
        transform.position = new Vector3(0, 0, -90);
		
		for (int i = 0; i < hints.Count; i ++)
		{
			hintsCount.Add(0);
		}
    }

    public void loadLevel(string level)
    {
        // Runs Start here if no instance exists yet, so the counters exist before the first load.
        if (instance == null)
            Start();
        gameObject.SetActive(true); 
        StartCoroutine(load(level));
    }

    IEnumerator load(string level)
    {
        if (((Application.loadedLevelName.IndexOf("fon") != 0)  && (Application.loadedLevelName != "game to main menu"))) {
			// Begins with a random hint and moves to any hint shown fewer times: with counts
			// [1,0,0] and a random pick of 0 it ends on 1; a random pick already at the minimum
			// stays.
			int randInd = Utilites.randomInt(0, hints.Count);
			for (int i = 0; i < hintsCount.Count; i ++)
			{
				if (i != randInd)
					if (hintsCount[i] < hintsCount[randInd])
						randInd = i;
			}
			hintsCount[randInd] ++;
            txtHint.GetComponent<UILocalize>().SetKey(hints[randInd]);
			txtHint.ForceUpdateMesh (txtHint.meshFilter.mesh);
			if(Languages.instance.isXiaomiChineseLang() && !txtLoading.text_mesh_pro.gameObject.activeInHierarchy)
			{
				txtLoading.text_mesh_pro.gameObject.SetActive(true);
			} 
            // The bar behind the hint is sized to the text width plus 25.
            line.width = txtHint.boundingRect.width+25;
        }

        AlphaController ac = GetComponent<AlphaController>();
        float alpha = 0;
        if (((Application.loadedLevelName.IndexOf("fon") == -1) && (Application.loadedLevelName != "game to main menu")))
        {
            SoundManager.muteSmoothAll(1);
            // Alpha rises 0.07 every 0.02 s, reaching 1 in 15 steps, while all sound is muted
            // smoothly.
            while (alpha < 1) {
                alpha += 0.07f;
                ac.setAlpha(alpha);
                yield return new WaitForSeconds(0.02f);
            }
        }
        yield return new WaitForSeconds(0.5f);
        // Unused assets are released before loading the next scene.
        Resources.UnloadUnusedAssets();
        
        Application.LoadLevelAsync(level);

        while (Application.isLoadingLevel)
        {
			yield return new WaitForSeconds(0.01f);
		}

        // The name read here is the newly loaded scene's, so that scene decides whether the panel
        // fades out.
        if (((Application.loadedLevelName.IndexOf("fon") == -1) && (Application.loadedLevelName != "game to main menu"))) {
            alpha = 1;
			if ( Languages.instance.isXiaomiChineseLang () )
			{
		          UILocalize uiHint = txtHint.GetComponent<UILocalize>();
				if ( uiHint.text_mesh_pro != null )
				{
			          uiHint.text_mesh_pro.gameObject.SetActive(false);
				}
		          if ( txtLoading.text_mesh_pro != null )
				{
			           txtLoading.text_mesh_pro.gameObject.SetActive(false);
				}
			}
            // Fades out in the same 15 steps, then hides the panel for the next load.
            while (alpha > 0) {
                alpha -= 0.07f;
                ac.setAlpha(alpha);
                yield return new WaitForSeconds(0.02f);
            }
            gameObject.SetActive(false);
        }
    }
}
