using System.Collections.Generic;

namespace Assets.Scripts.Missions
{
	/// <summary>
	/// The binder's table of contents: its sections of missions.
	/// </summary>
	public class TableOfContentsMetaData
	{
		public List<SectionMetaData> Sections = new List<SectionMetaData>();
	}
}
