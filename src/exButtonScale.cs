/// <summary>
/// A button drawn as a scaled sprite; the events come from MouseInteractive.
/// </summary>
public class exButtonScale : MouseInteractive
{
}
