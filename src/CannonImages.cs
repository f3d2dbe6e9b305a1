using UnityEngine;

/// <summary>
/// The main menu's cannon pictures; the scene holds them, no code reads them.
/// </summary>
public class CannonImages : MonoBehaviour
{
}
