namespace Assets.Scripts.Missions
{
	public class Mission
	{
	}
}
