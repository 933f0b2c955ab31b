namespace Assets.Scripts.Settings
{
	public class PlayerSettings
	{
		/// <summary>
		/// False unless the settings file sets it.
		/// </summary>
		public bool UseModsAlways;
	}
}
