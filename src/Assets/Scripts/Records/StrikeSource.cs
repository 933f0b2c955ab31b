using Assets.Scripts.Missions;

namespace Assets.Scripts.Records
{
	/// <summary>
	/// What a strike came from.
	/// </summary>
	public class StrikeSource
	{
		public ComponentTypeEnum ComponentType;
		public float TimeRemaining;
	}
}
