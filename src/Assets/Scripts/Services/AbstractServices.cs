using System.Collections.Generic;
using Assets.Scripts.Mods;
using UnityEngine;

namespace Assets.Scripts.Services
{
	/// <summary>
	/// The platform's online services: where its mods come from.
	/// </summary>
	public abstract class AbstractServices : MonoBehaviour
	{
		public static AbstractServices Instance { get; protected set; }

		public LeaderboardMediator LeaderboardMediator { get; } = new LeaderboardMediator();

		protected virtual void Awake()
		{
			// Each service object that wakes replaces Instance, and Instance is null before the
			// first one does.
			Instance = this;
		}

		public abstract ModInfo.ModSourceEnum GetModSource();

		public abstract bool SupportsWorkshop();

		public abstract List<string> GetModFolders();

		public abstract List<ModInfo> GetSubscribedMods();

		public virtual void OnAllModsLoadComplete()
		{
		}
	}
}
