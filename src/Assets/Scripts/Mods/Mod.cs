/*
 * Represents one mod folder on disk. LoadMod reads the ID and title from modInfo.json, falls back
 * to the folder name, and lists the manual PDFs. Each bundle passed to LoadBundle has game
 * components added to its mod-kit objects and is kept in memory. Unload clears only the manual
 * path lists and Reload reads them again, while the kept objects and the service object list stay
 * as they are.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Mods
{
	/// <summary>
	/// A mod folder: its bundles' objects, its service objects and its manual pages.
	/// </summary>
	public class Mod
	{
		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Mod));

		public string ModID { get; protected set; }

		public string Title { get; protected set; }

		public List<string> ModuleManualPaths { get; protected set; }

		public List<string> NeedyModuleManualPaths { get; protected set; }

		public List<string> AppendixManualPaths { get; protected set; }

		protected string path;

		protected List<GameObject> modObjects = new List<GameObject>();

		protected List<GameObject> serviceObjects = new List<GameObject>();

		public static Mod LoadMod(string path, ModInfo.ModSourceEnum source)
		{
			Mod mod = new Mod();
			mod.path = path;
			ModInfo modInfo = null;
			// A missing or unreadable modInfo.json is only logged, and the mod still loads using
			// the fallback names.
			try
			{
				modInfo = JsonConvert.DeserializeObject<ModInfo>(File.ReadAllText(Path.Combine(path, "modInfo.json")));
			}
			catch (Exception ex)
			{
				logger.WarnFormat("Failed to read modInfo.json of {0} mod \"{1}\": {2}", source, path, ex.Message);
			}
			// ModInfo.ID defaults to empty, so a file without an ID falls back too. For example,
			// folder Mods/Foo gets ModID "Foo", and with no title the Title becomes "Foo" as well.
			mod.ModID = (modInfo != null && !string.IsNullOrEmpty(modInfo.ID)) ? modInfo.ID : Path.GetFileName(path);
			mod.Title = (modInfo != null && !string.IsNullOrEmpty(modInfo.Title)) ? modInfo.Title : mod.ModID;
			// path must be set before this call, because every manual lookup combines it.
			mod.ReadManualPaths();
			return mod;
		}

		protected void ReadManualPaths()
		{
			ModuleManualPaths = GetManualPaths("Modules");
			NeedyModuleManualPaths = GetManualPaths("NeedyModules");
			AppendixManualPaths = GetManualPaths("Appendix");
		}

		protected List<string> GetManualPaths(string folder)
		{
			// Looks in <mod>/Manual/<folder>. A missing folder gives an empty list rather than an
			// error.
			string dir = Path.Combine(path, "Manual", folder);
			if (!Directory.Exists(dir))
			{
				return new List<string>();
			}
			// Ordinal sorting does not depend on culture, so "B.pdf" comes before "a.pdf" because
			// uppercase letters sort first.
			return Directory.GetFiles(dir, "*.pdf").OrderBy(p => p, StringComparer.Ordinal).ToList();
		}

		public List<string> GetAssetBundlePaths()
		{
			// Subfolders are searched too, and the ordinal sort gives the bundle paths the same
			// order on every call.
			return Directory.GetFiles(path, "*.bundle", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal).ToList();
		}

		/// <summary>
		/// Takes the bundle's objects, giving each mod-kit object the game component that plays it.
		/// </summary>
		public void LoadBundle(AssetBundle bundle)
		{
			foreach (GameObject go in bundle.LoadAllAssets<GameObject>())
			{
				// The checks are independent, so one object can receive several game components.
				if (go.GetComponent<KMBombModule>() != null)
				{
					go.AddComponent<BombComponent>();
				}
				if (go.GetComponent<KMNeedyModule>() != null)
				{
					go.AddComponent<NeedyComponent>();
				}
				if (go.GetComponent<KMHoldable>() != null)
				{
					go.AddComponent<ModHoldable>();
				}
				if (go.GetComponent<KMSetupRoom>() != null)
				{
					go.AddComponent<ModSetupRoom>();
				}
				if (go.GetComponent<KMGameplayRoom>() != null)
				{
					go.AddComponent<ModGameplayRoom>();
				}
				// Every object is tagged and kept, including one that has no mod-kit component.
				go.AddComponent<ModSource>().ModName = ModID;
				modObjects.Add(go);
			}
		}

		public List<T> GetModObjects<T>()
		{
			List<T> list = new List<T>();
			foreach (GameObject go in modObjects)
			{
				// Only objects that carry a component of type T are added. The cast through object
				// lets the method compile for any T.
				Component component = go.GetComponent(typeof(T));
				if (component != null)
				{
					list.Add((T)(object)component);
				}
			}
			return list;
		}

		public void AddServiceObject(GameObject go)
		{
			serviceObjects.Add(go);
		}

		public void RemoveServiceObjects()
		{
			// Destroy removes each object at the end of the frame. The list is cleared so a later
			// call does not try to destroy the same objects again.
			foreach (GameObject go in serviceObjects)
			{
				UnityEngine.Object.Destroy(go);
			}
			serviceObjects.Clear();
		}

		/// <summary>
		/// Drops the manual pages; the objects stay in memory for Reload.
		/// </summary>
		public void Unload()
		{
			logger.InfoFormat("Unloading mod \"{0}\"", ModID);
			// The lists are emptied in place, so a caller holding one sees it empty. Reload
			// assigns new lists instead of refilling these.
			ModuleManualPaths.Clear();
			NeedyModuleManualPaths.Clear();
			AppendixManualPaths.Clear();
		}

		/// <summary>
		/// Brings an unloaded mod back from memory, reading only its manual pages again.
		/// </summary>
		public void Reload()
		{
			logger.InfoFormat("Reloading mod \"{0}\"", ModID);
			// No bundle is read again, so the modObjects from earlier LoadBundle calls are still
			// used.
			ReadManualPaths();
		}
	}
}
