namespace Assets.Scripts.Mods
{
	public class SteamWorkshopInfo
	{
		public ulong PublishedFileID;
	}
}
