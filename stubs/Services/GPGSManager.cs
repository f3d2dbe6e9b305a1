// Stands in for the Google Play Games sign-in manager: never signed in.
using UnityEngine;

public class GPGSManager
{
	public static readonly GPGSManager Instance = new GPGSManager();

	public void showAchievements()
	{
		Debug.Log("GPGS: not signed in, achievements not shown");
	}
}
