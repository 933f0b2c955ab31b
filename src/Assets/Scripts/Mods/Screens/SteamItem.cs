using Steamworks;

namespace Assets.Scripts.Mods.Screens
{
	/// <summary>
	/// A Workshop item named by another, such as a collection's child.
	/// </summary>
	public class SteamItem
	{
		public PublishedFileId_t FileID;

		public string Title;
	}
}
