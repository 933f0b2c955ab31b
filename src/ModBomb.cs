/// <summary>
/// The bomb of a mod's KMBomb object.
/// </summary>
public class ModBomb : Bomb
{
}
