/// <summary>
/// A Unity UI Button subclass that adds no members of its own.
/// </summary>
public class DCButton : UnityEngine.UI.Button
{
}
