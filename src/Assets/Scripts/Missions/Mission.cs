namespace Assets.Scripts.Missions
{
	/// <summary>
	/// A mission: what its bomb needs.
	/// </summary>
	public class Mission
	{
		public string ID;
		public bool IsTutorial;
		public float TimeLimit;
		public int ModuleCount;
		public bool HasNeedy;
		public int NumStrikes = 3;
		public bool OnlyMods;
	}
}
