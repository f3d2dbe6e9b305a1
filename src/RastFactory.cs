using UnityEngine;

/// <summary>
/// Holds the level's prefabs: the cannon turrets and the enemies are children named as the code
/// asks for them ("MG 1", "HG 3-2", "tank1", "armored bug").
/// </summary>
public class RastFactory : MonoBehaviour
{
	public GameObject instRicoshet1Small, instRicoshet4;

	public GameObject getInstCannon(string name)
	{
		return transform.Find(name).gameObject;
	}

	public GameObject getInstEnemy(string name)
	{
		return transform.Find(name).gameObject;
	}
}
