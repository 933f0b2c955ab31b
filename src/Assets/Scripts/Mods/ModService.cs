using UnityEngine;

namespace Assets.Scripts.Mods
{
	/// <summary>
	/// Marks a mod object that runs for as long as the mod is loaded; the mod manager keeps a live
	/// copy of it.
	/// </summary>
	public class ModService : MonoBehaviour
	{
	}
}
