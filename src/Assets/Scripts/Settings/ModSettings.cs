namespace Assets.Scripts.Settings
{
	public class ModSettings
	{
		/// <summary>
		/// Starts as an empty array, not null, when the JSON has no such field.
		/// </summary>
		public string[] DisabledModPaths = new string[0];
	}
}
