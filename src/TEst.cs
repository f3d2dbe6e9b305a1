using UnityEngine;

/// <summary>
/// Duplicates pile up if the scene holding this object loads again.
/// </summary>
public class TEst : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		// Set in Start, so the object can still be destroyed by a scene load before its first
		// frame.
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
