using UnityEngine;

/// <summary>
/// Destroys its object once its particle system has played through.
/// </summary>
public class AutoRemoveParticleSystem : MonoBehaviour
{
	void Start()
	{
		Destroy(gameObject, GetComponent<ParticleSystem>().duration);
	}
}
