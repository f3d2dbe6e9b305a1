using UnityEngine;

/// <summary>
/// Turns a gear; addSpeed is a spurt that runs down to the steady speed.
/// </summary>
public class GearsRotator : MonoBehaviour
{
	public float speed = 20f;
	public float addSpeed;

	private void Update()
	{
		base.transform.Rotate(0f, 0f, (this.speed + this.addSpeed) * Time.deltaTime);
		this.addSpeed = Mathf.MoveTowards(this.addSpeed, 0f, 100f * Time.deltaTime);
	}
}
