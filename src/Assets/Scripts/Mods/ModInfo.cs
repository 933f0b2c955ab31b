namespace Assets.Scripts.Mods
{
	/// <summary>
	/// A mod's meta-data, as read from its modInfo.json or from the Workshop.
	/// </summary>
	public class ModInfo
	{
		public enum ModSourceEnum
		{
			Invalid,
			Local,
			SteamWorkshop
		}

		public string ID = string.Empty;

		public string Title;

		public string Author;

		public string Version;

		public string ShortDescription;

		public string UnityVersion;

		public string MotionControlsSupport;

		public string FilePath;

		public string PreviewTextureURL;

		public int FilesizeInBytes;

		public ModSourceEnum ModSource;

		public SteamWorkshopInfo SteamInfo;
	}
}
