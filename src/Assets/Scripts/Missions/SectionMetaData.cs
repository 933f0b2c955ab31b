using System.Collections.Generic;

namespace Assets.Scripts.Missions
{
	/// <summary>
	/// A section of the table of contents: its missions in order.
	/// </summary>
	public class SectionMetaData
	{
		public List<string> MissionIDs = new List<string>();
	}
}
