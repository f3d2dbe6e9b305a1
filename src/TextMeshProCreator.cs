using UnityEngine;

/// <summary>
/// Scene object holding the prefab that UILocalize copies for its TextMeshPro child.
/// </summary>
public class TextMeshProCreator : MonoBehaviour
{
	public GameObject textMeshProPrefab;
}
