using System.Collections.Generic;

namespace Assets.Scripts.Missions
{
	/// <summary>
	/// The missions and their table of contents.
	/// </summary>
	public class MissionDatabase
	{
		public TableOfContentsMetaData TableOfContents;
		public List<Mission> Missions = new List<Mission>();
	}
}
