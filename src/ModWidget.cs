/// <summary>
/// The widget of a mod's KMWidget object.
/// </summary>
public class ModWidget : Widget
{
}
