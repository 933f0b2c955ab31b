/// <summary>
/// The gameplay room of a mod's KMGameplayRoom object.
/// </summary>
public class ModGameplayRoom : GameplayRoom
{
	public void CopySettingsFromProxy()
	{
		BombSpawnPosition = GetComponent<KMGameplayRoom>().BombSpawnPosition;
	}
}
