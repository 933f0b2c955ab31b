using Assets.Scripts.Settings;
using System;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// We need more information here than just a mission ID apparently in order to serialize
	/// from command line argument, as well as the mission when you hit "Run Unit Task" in Game view
	/// </summary>
	[Serializable]
	public class TestMissionData : ICloneable
	{
		public string MissionID;
		public FreeplaySettings FreeplaySettings;
		public bool OverrideBombSeed;
		/// <summary>
		/// -1 marks a seed that has not been set.
		/// </summary>
		public int RequestedBombSeed = -1;
		[HideInInspector]
		public int ActualBombSeed = -1;

		/// <summary>
		/// Example: freeplay with override gives "Freeplay: &lt;settings&gt; RequestedBombSeed: 4
		/// ActualBombSeed: -1".
		/// </summary>
		public override string ToString()
		{
			string m = string.Empty;
			if (FreeplaySettings == null)
			{
				m = string.Format("Mission: {0}", MissionID);
			}
			else
			{
				m = string.Format("Freeplay: {0}", FreeplaySettings.ToString());
			}

			if (OverrideBombSeed)
			{
				return string.Format("{0} RequestedBombSeed: {1} ActualBombSeed: {2}", m, RequestedBombSeed, ActualBombSeed);
			}
			else
			{
				return string.Format("{0} ActualBombSeed: {1}", m, ActualBombSeed);
			}
		}

		/// <summary>
		/// This is a shallow copy, so the clone shares the same FreeplaySettings instance.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
