/*
 * Only holds a button and five labels; it has no behaviour.
 */
using UnityEngine;

public class PanelRight : MonoBehaviour
{
	public Transform bt1;
	public exSpriteFont txtMoney, txtHealth, txtRash1, txtRash2, txtRash3;
}
