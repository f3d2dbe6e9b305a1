using UnityEngine;

/// <summary>
/// A button made of its text label; the events come from MouseInteractive.
/// </summary>
[RequireComponent(typeof(exSpriteFont))]
public class exButtonText : MouseInteractive
{
}
