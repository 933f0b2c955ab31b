namespace Assets.Scripts.Missions
{
	public class TableOfContentsMetaData
	{
	}
}
