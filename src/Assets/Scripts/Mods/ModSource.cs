using UnityEngine;

namespace Assets.Scripts.Mods
{
	/// <summary>
	/// Tags an object taken from a mod's bundles with the mod it came from.
	/// </summary>
	public class ModSource : MonoBehaviour
	{
		public string ModName;
	}
}
