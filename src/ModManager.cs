/*
 * Discovers installed mods from the local mod folder and from the platform service's mod source,
 * and reads their metadata. It loads and unloads each mod's asset bundles, registers their bomb
 * modules and services, and rebuilds a combined PDF manual. CheckAndLoadMods is the main
 * coroutine: it refreshes metadata, unloads mods on the disabled list, then loads every enabled
 * mod not yet loaded. The loadedMods, unloadedMods and loadedBombComponents dictionaries are
 * shared by the load, unload and query methods, and they stay consistent only when mods move
 * between them through LoadMod and UnloadMod. The disabled list lives in ModSettingsManager and is
 * only changed by copying it, editing the copy and writing it back.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using log4net;
using PdfSharp.Pdf.IO;
using Newtonsoft.Json;
using Assets.Scripts.BombBinder;
using Events;
using Assets.Scripts.Missions;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Platform;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;

public class ModManager : MonoBehaviour
{
	/// <summary>
	/// Audio data kept for one sound effect so that a previous override can be restored later.
	/// </summary>
	public struct SoundOverride
	{
		public int VoiceCount;

		public List<AudioClip> Clips;
	}

	/// <summary>
	/// Set in Awake, so it stays null until this component has woken.
	/// </summary>
	public static ModManager Instance;

	public ModDefaultPrefabs ModDefaultPrefabs;

	public static int MOD_QUALITY_INDEX = 2;

	public static string MOD_PATH = "mods";

	public Action<string, string> OnLoadingStringChange;

	public bool HaveModsEverBeenUnloaded { get; protected set; }

	public List<Assets.Scripts.Missions.Mission> ModMissions { get; protected set; }

	public List<TableOfContentsMetaData> ModMissionToCs { get; protected set; }

	public Dictionary<string, ModInfo> InstalledModInfos { get; protected set; }

	public Texture2D PlaceHolderTexture { get; protected set; }

	protected bool modsEnabled;

	protected bool slowModLoading;

	/// <summary>
	/// Keyed by mod folder path; a path is in at most one of loadedMods and unloadedMods at a time,
	/// because LoadMod and UnloadMod move a mod between the two.
	/// </summary>
	protected Dictionary<string, Mod> loadedMods;

	protected Dictionary<string, Mod> unloadedMods;

	/// <summary>
	/// Keyed by module type ID for both solvable and needy modules, so the two kinds share a single
	/// namespace of IDs.
	/// </summary>
	protected Dictionary<string, BombComponent> loadedBombComponents;

	protected static ILog logger = LogManager.GetLogger(typeof(ModManager));

	protected Dictionary<KMSoundOverride.SoundEffect, SoundOverride> soundOverrideBackups;

	/// <summary>
	/// Keyed by ModInfo.ID and holds either a loaded preview or the shared placeholder; it is
	/// emptied at the end of each CheckAndLoadMods pass.
	/// </summary>
	protected Dictionary<string, Texture2D> localPreviewImageCache;

	private void Awake()
	{
		// Registers this object as the shared instance and keeps it alive across scene loads; mod
		// services are parented under it later.
		Instance = this;
		DontDestroyOnLoad(gameObject);
		loadedMods = new Dictionary<string, Mod>();
		unloadedMods = new Dictionary<string, Mod>();
		InstalledModInfos = new Dictionary<string, ModInfo>();
		loadedBombComponents = new Dictionary<string, BombComponent>();
		ModMissions = new List<Assets.Scripts.Missions.Mission>();
		ModMissionToCs = new List<TableOfContentsMetaData>();
		soundOverrideBackups = new Dictionary<KMSoundOverride.SoundEffect, SoundOverride>();
		localPreviewImageCache = new Dictionary<string, Texture2D>();
		HaveModsEverBeenUnloaded = false;
		PlaceHolderTexture = Resources.Load<Texture2D>("PC/Textures/ModCog");
	}

	public bool AreModsEnabled()
	{
		// A player setting to always use mods makes this true even while modsEnabled is false.
		return modsEnabled || PlayerSettingsManager.Instance.PlayerSettings.UseModsAlways;
	}

	public void EnableMods()
	{
		logger.Info("EnableMods");
		// Metadata is refreshed on every call, even when mods were already enabled; the event
		// fires only on an actual false-to-true change.
		ReloadModMetaData();
		bool wasEnabled = modsEnabled;
		modsEnabled = true;
		if (wasEnabled != modsEnabled && GameEvents.OnModsEnabled != null)
		{
			GameEvents.OnModsEnabled(modsEnabled);
		}
	}

	public void DisableMods()
	{
		logger.Info("DisableMods");
		bool wasEnabled = modsEnabled;
		modsEnabled = false;
		if (wasEnabled != modsEnabled && GameEvents.OnModsEnabled != null)
		{
			GameEvents.OnModsEnabled(modsEnabled);
		}
	}

	public bool ModsFound()
	{
		// A local mods folder that has at least one subfolder is enough; otherwise this falls back
		// to asking the platform service for its mod folders.
		if (Directory.Exists(MOD_PATH) && Directory.GetDirectories(MOD_PATH).Length > 0)
		{
			return true;
		}
		return AbstractServices.Instance.GetModFolders().Count > 0;
	}

	public void ReloadModMetaData()
	{
		logger.Info("Loading all mod meta-data");
		// Rebuilt from scratch, so mods that were removed from disk or unsubscribed disappear from
		// InstalledModInfos; UnloadMod relies on this to tell which mods are no longer installed.
		InstalledModInfos.Clear();
		foreach (ModInfo.ModSourceEnum source in new List<ModInfo.ModSourceEnum>
		{
			ModInfo.ModSourceEnum.Local,
			AbstractServices.Instance.GetModSource()
		})
		{
			foreach (string modPath in GetAllModPathsFromSource(source))
			{
				// Dictionary.Add throws if a path is already present, so each path is expected to
				// come back once across both sources.
				InstalledModInfos.Add(modPath, GetModInfoFromPath(modPath, source));
			}
		}
		logger.InfoFormat("Mod meta-data load complete. {0} mods installed.", InstalledModInfos.Count);
	}

	public bool ShouldShowModBrochure()
	{
		return ModsFound() || AbstractServices.Instance.SupportsWorkshop();
	}

	/// <summary>
	/// Builds a ModInfo for one mod folder. If modInfo.json is missing or unreadable, a placeholder
	/// info is used with the folder path as its title, so every installed folder still gets an
	/// entry.
	/// </summary>
	protected ModInfo GetModInfoFromPath(string path, ModInfo.ModSourceEnum source)
	{
		string modInfoPath = Path.Combine(path, "modInfo.json");
		ModInfo modInfo;
		try
		{
			modInfo = JsonConvert.DeserializeObject<ModInfo>(File.ReadAllText(modInfoPath));
		}
		catch (Exception ex)
		{
			logger.WarnFormat("Failed to read modInfo.json from path \"{0}\": {1}", path, ex.Message);
			modInfo = new ModInfo
			{
				Title = path,
				Author = "Error parsing modInfo.json"
			};
		}
		modInfo.FilePath = path;
		modInfo.ModSource = source;
		switch (source)
		{
		case ModInfo.ModSourceEnum.SteamWorkshop:
		{
			// Workshop mods whose JSON already carries a published file ID are kept exactly as
			// read.
			if (modInfo.SteamInfo != null && modInfo.SteamInfo.PublishedFileID != 0)
			{
				break;
			}
			ulong fileID;
			// The folder name is parsed as the file ID; for example a folder ending in 123456
			// gives fileID 123456, while a folder name that is not a number leaves the info
			// unchanged.
			if (ulong.TryParse(Path.GetFileNameWithoutExtension(path), out fileID))
			{
				// If the request manager has cached info for that ID, it replaces the local info,
				// but the version, description, Unity version, motion-controls flag and file path
				// are taken over from modInfo.json first.
				ModInfo cachedModInfo = SteamWorkshopRequestManager.Instance.GetCachedModInfo(fileID);
				if (cachedModInfo != null)
				{
					cachedModInfo.Version = modInfo.Version;
					cachedModInfo.ShortDescription = modInfo.ShortDescription;
					cachedModInfo.UnityVersion = modInfo.UnityVersion;
					cachedModInfo.MotionControlsSupport = modInfo.MotionControlsSupport;
					cachedModInfo.FilePath = modInfo.FilePath;
					cachedModInfo.ModSource = ModInfo.ModSourceEnum.SteamWorkshop;
					modInfo = cachedModInfo;
				}
				else
				{
					if (modInfo.SteamInfo == null)
					{
						modInfo.SteamInfo = new SteamWorkshopInfo();
					}
					modInfo.SteamInfo.PublishedFileID = fileID;
				}
			}
			break;
		}
		case ModInfo.ModSourceEnum.Local:
		{
			// Local mods always point at previewImage.png inside their folder;
			// GetLocalPreviewTexture checks whether the file exists.
			modInfo.PreviewTextureURL = Path.Combine(path, "previewImage.png");
			if (modInfo.FilesizeInBytes == 0)
			{
				try
				{
					DirectoryInfo directoryInfo = new DirectoryInfo(path);
					// Sums the sizes of every file in the folder and all its subfolders; a failure
					// only logs a warning and leaves the size at 0.
					modInfo.FilesizeInBytes = (int)(from file in directoryInfo.GetFiles("*.*", SearchOption.AllDirectories)
						select file.Length).Sum();
				}
				catch (Exception ex)
				{
					logger.WarnFormat("Failed to calculate directory size for local mod: {0}", ex.Message);
				}
			}
			break;
		}
		}
		return modInfo;
	}

	public Texture2D GetLocalPreviewTexture(ModInfo modInfo)
	{
		// Both real previews and the placeholder are cached, so a missing or broken image is not
		// read again until the cache is cleared at the end of CheckAndLoadMods.
		if (localPreviewImageCache.ContainsKey(modInfo.ID))
		{
			return localPreviewImageCache[modInfo.ID];
		}
		Texture2D texture = null;
		try
		{
			if (File.Exists(modInfo.PreviewTextureURL))
			{
				// The 2x2 size is only a starting size; LoadImage resizes the texture to match the
				// decoded PNG.
				texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(modInfo.PreviewTextureURL));
				texture.name = "local_preview_" + modInfo.ID;
			}
		}
		catch (Exception ex)
		{
			logger.WarnFormat("Failed to read previewImage.png from path \"{0}\": {1}", modInfo.PreviewTextureURL, ex.Message);
		}
		if (texture == null)
		{
			texture = PlaceHolderTexture;
		}
		localPreviewImageCache.Add(modInfo.ID, texture);
		return texture;
	}

	public List<string> GetAllModPathsFromSource(ModInfo.ModSourceEnum source)
	{
		// Local paths can always be requested; any other source must match the one the current
		// platform services provide, or an exception is thrown.
		if (source == ModInfo.ModSourceEnum.Local)
		{
			return GetModPathsFromFolder();
		}
		if (AbstractServices.Instance.GetModSource() != source)
		{
			throw new Exception(string.Format("Requested mods from source {0} but the current services is for source {1}", source, AbstractServices.Instance.GetModSource()));
		}
		switch (source)
		{
		case ModInfo.ModSourceEnum.SteamWorkshop:
			return GetModPathsFromService();
		case ModInfo.ModSourceEnum.Invalid:
		default:
			return new List<string>();
		}
	}

	public List<string> GetDisabledModPaths()
	{
		// Returns a copy, so callers can edit the list and then write it back to the settings as
		// an array.
		return new List<string>(ModSettingsManager.Instance.ModSettings.DisabledModPaths);
	}

	public List<string> GetEnabledModPaths(ModInfo.ModSourceEnum source)
	{
		// Paths on the disabled list are dropped, and Except also removes duplicate paths from the
		// result.
		return GetAllModPathsFromSource(source).Except(GetDisabledModPaths()).ToList();
	}

	protected void UpdateLoadingStatus(string status, string filePath)
	{
		logger.DebugFormat("Status: {0} FilePath: {1}", status, filePath);
		if (OnLoadingStringChange != null)
		{
			// Listeners receive the status text and the mod path, or null for messages that are
			// not about a single mod.
			OnLoadingStringChange(status, filePath);
		}
	}

	protected string GetModTitle(string path)
	{
		// Installed metadata is checked first; a loaded mod's own title is the fallback for mods
		// that are no longer installed, such as one being unloaded after an unsubscribe.
		if (InstalledModInfos.ContainsKey(path))
		{
			return InstalledModInfos[path].Title;
		}
		if (loadedMods.ContainsKey(path))
		{
			return loadedMods[path].Title;
		}
		return "Unknown";
	}

	/// <summary>
	/// Does nothing unless the platform supports mods and mods are enabled. Each load or unload is
	/// yielded in turn, so a single mod is processed at a time, and slowModLoading adds a
	/// one-second pause after each.
	/// </summary>
	public IEnumerator CheckAndLoadMods()
	{
		if (AbstractPlatformUtil.Instance.AreModsSupported() && AreModsEnabled())
		{
			ReloadModMetaData();
			List<string> disabledModPaths = GetDisabledModPaths();
			int unloadProgress = 1;
			// Counts only disabled paths that are currently loaded, so the progress text matches
			// the number of mods actually unloaded.
			int unloadTotal = disabledModPaths.Intersect(loadedMods.Keys).Count();
			foreach (string disabledPath in disabledModPaths)
			{
				// Empty paths and mods that are not loaded are skipped without advancing the
				// progress counter.
				if (!string.IsNullOrEmpty(disabledPath) && loadedMods.ContainsKey(disabledPath))
				{
					HaveModsEverBeenUnloaded = true;
					UpdateLoadingStatus(string.Format("Disabling mod {0} of {1}: \n\"{2}\"", unloadProgress, unloadTotal, GetModTitle(disabledPath)), disabledPath);
					yield return UnloadMod(disabledPath);
					if (slowModLoading)
					{
						yield return new WaitForSeconds(1f);
					}
					unloadProgress++;
				}
			}
			// Unloading happens before loading, so a mod that was disabled is gone before the
			// remaining mods are loaded and before the manual is rebuilt.
			foreach (ModInfo.ModSourceEnum modSource in new List<ModInfo.ModSourceEnum>
			{
				ModInfo.ModSourceEnum.Local,
				AbstractServices.Instance.GetModSource()
			})
			{
				// An Invalid services source is skipped here; GetAllModPathsFromSource would
				// return an empty list for it anyway.
				if (modSource == ModInfo.ModSourceEnum.Invalid)
				{
					continue;
				}
				logger.InfoFormat("Loading all mods from source: {0}", modSource);
				List<string> modPathsToLoad = GetEnabledModPaths(modSource);
				int loadProgress = 1;
				// Counts only the paths still to load; for example, 5 enabled paths of which 2 are
				// already loaded give a total of 3 and messages "1 of 3" to "3 of 3".
				int loadTotal = modPathsToLoad.Count - modPathsToLoad.Intersect(loadedMods.Keys).Count();
				foreach (string modPathToLoad in modPathsToLoad)
				{
					if (!loadedMods.ContainsKey(modPathToLoad))
					{
						UpdateLoadingStatus(string.Format("Loading {0} mod {1} of {2}: \n\"{3}\"", modSource, loadProgress, loadTotal, GetModTitle(modPathToLoad)), modPathToLoad);
						yield return LoadMod(modPathToLoad, modSource);
						if (slowModLoading)
						{
							yield return new WaitForSeconds(1f);
						}
						loadProgress++;
					}
				}
			}
			if (loadedBombComponents.Count > 0)
			{
				string logText = "Loaded modules:\n";
				foreach (KeyValuePair<string, BombComponent> loadedBombComponent in loadedBombComponents)
				{
					// Each registered component is expected to carry a ModSource component, which
					// supplies the mod name for the log.
					logText += string.Format("Mod: {0} ModuleID: {1}\n", loadedBombComponent.Value.GetComponent<ModSource>().ModName, loadedBombComponent.Key);
				}
				logger.Debug(logText);
			}
			UpdateLoadingStatus("Building manual", null);
			// Rebuilt after every load pass, so the manual always reflects whatever set of mods is
			// loaded at that point.
			BuildManual();
			// Preview textures are only needed while browsing, so they are destroyed after each load
			// pass and read again on demand; the placeholder is kept.
			foreach (Texture2D texture in localPreviewImageCache.Values)
			{
				if (texture != PlaceHolderTexture)
				{
					UnityEngine.Object.Destroy(texture);
				}
			}
			localPreviewImageCache.Clear();
			UpdateLoadingStatus("Mod loading complete.", null);
			// The platform services are told only after the manual and caches are done.
			AbstractServices.Instance.OnAllModsLoadComplete();
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Instantiates each mod service as a child of this persistent object and registers the mod's
	/// bomb and needy modules by module type.
	/// </summary>
	protected void AddModContent(Mod mod)
	{
		foreach (ModService modService in mod.GetModObjects<ModService>())
		{
			GameObject serviceObject = UnityEngine.Object.Instantiate(modService).gameObject;
			serviceObject.transform.parent = transform;
			mod.AddServiceObject(serviceObject);
		}
		foreach (KMBombModule bombModule in mod.GetModObjects<KMBombModule>())
		{
			string moduleType = bombModule.ModuleType;
			// The first module registered for an ID wins; a later one with the same ID, whether
			// from the same or another mod and of either kind, is logged and ignored.
			if (!loadedBombComponents.ContainsKey(moduleType))
			{
				loadedBombComponents.Add(moduleType, bombModule.GetComponent<BombComponent>());
				continue;
			}
			logger.WarnFormat("Duplicate mod module with ID \"{0}\" found! Skipping.", moduleType);
		}
		foreach (KMNeedyModule needyModule in mod.GetModObjects<KMNeedyModule>())
		{
			string moduleType = needyModule.ModuleType;
			if (!loadedBombComponents.ContainsKey(moduleType))
			{
				loadedBombComponents.Add(moduleType, needyModule.GetComponent<BombComponent>());
				continue;
			}
			logger.WarnFormat("Duplicate mod needy module with ID \"{0}\" found! Skipping.", moduleType);
		}
	}

	protected void RemoveModContent(Mod mod)
	{
		// Mirrors AddModContent: the service instances are removed and each of the mod's module
		// types is dropped from the registry.
		mod.RemoveServiceObjects();
		foreach (KMBombModule bombModule in mod.GetModObjects<KMBombModule>())
		{
			loadedBombComponents.Remove(bombModule.ModuleType);
		}
		foreach (KMNeedyModule needyModule in mod.GetModObjects<KMNeedyModule>())
		{
			loadedBombComponents.Remove(needyModule.ModuleType);
		}
	}

	/// <summary>
	/// Writes two PDFs: a full manual with mod pages spliced into the base manual, and one with
	/// only the mod pages. The base manual's pages 0 to 15 come first, then all module manuals,
	/// then base pages 16 to 19, then needy module manuals, then the remaining base pages, then
	/// appendix manuals.
	/// </summary>
	protected void BuildManual()
	{
		int firstNeedyModulePage = 16;
		int firstAppendixPage = 20;
		string manualFolder = Application.persistentDataPath + "/Manual";
		string manualPath = manualFolder + "/Manual.pdf";
		string modsOnlyManualPath = manualFolder + "/ModsOnlyManual.pdf";
		if (!Directory.Exists(manualFolder))
		{
			Directory.CreateDirectory(manualFolder);
		}
		// The base manual is read from a TextAsset in Resources and wrapped in a memory stream so
		// PdfReader can open it.
		Stream baseManualStream = new MemoryStream(Resources.Load<TextAsset>("PC/Manual/Bomb-Defusal-Manual_1").bytes);
		try
		{
			using (PdfSharp.Pdf.PdfDocument manual = new PdfSharp.Pdf.PdfDocument())
			{
				using (PdfSharp.Pdf.PdfDocument onlyMods = new PdfSharp.Pdf.PdfDocument())
				{
					// Import mode lets pages be copied into the new documents; each source
					// document is only disposed after its pages have been added.
					using (PdfSharp.Pdf.PdfDocument baseManual = PdfReader.Open(baseManualStream, PdfDocumentOpenMode.Import))
					{
						for (int i = 0; i < firstNeedyModulePage; i++)
						{
							manual.AddPage(baseManual.Pages[i]);
						}
						foreach (string moduleManualPath in GetAllModuleManuals())
						{
							using (PdfSharp.Pdf.PdfDocument moduleManual = PdfReader.Open(moduleManualPath, PdfDocumentOpenMode.Import))
							{
								for (int j = 0; j < moduleManual.PageCount; j++)
								{
									manual.AddPage(moduleManual.Pages[j]);
									// The same page is added to both output documents, so the
									// mods-only file holds the mod pages in the same order as the
									// full manual.
									onlyMods.AddPage(moduleManual.Pages[j]);
								}
							}
						}
						for (int k = firstNeedyModulePage; k < firstAppendixPage; k++)
						{
							manual.AddPage(baseManual.Pages[k]);
						}
						foreach (string needyModuleManualPath in GetAllNeedyModuleManuals())
						{
							using (PdfSharp.Pdf.PdfDocument needyModuleManual = PdfReader.Open(needyModuleManualPath, PdfDocumentOpenMode.Import))
							{
								for (int l = 0; l < needyModuleManual.PageCount; l++)
								{
									manual.AddPage(needyModuleManual.Pages[l]);
									onlyMods.AddPage(needyModuleManual.Pages[l]);
								}
							}
						}
						for (int m = firstAppendixPage; m < baseManual.Pages.Count; m++)
						{
							manual.AddPage(baseManual.Pages[m]);
						}
						foreach (string appendixManualPath in GetAllAppendixManuals())
						{
							using (PdfSharp.Pdf.PdfDocument appendixManual = PdfReader.Open(appendixManualPath, PdfDocumentOpenMode.Import))
							{
								for (int n = 0; n < appendixManual.PageCount; n++)
								{
									manual.AddPage(appendixManual.Pages[n]);
									onlyMods.AddPage(appendixManual.Pages[n]);
								}
							}
						}
					}
					// Saving overwrites the existing files; any failure while reading or saving is
					// caught below and only logged, leaving the previous files in place.
					manual.Save(manualPath);
					onlyMods.Save(modsOnlyManualPath);
				}
			}
		}
		catch (Exception ex)
		{
			logger.Warn("Could not write mod manual, it is likely currently open:\n " + ex.Message);
		}
	}

	/// <summary>
	/// Manual paths are gathered from every loaded mod in dictionary enumeration order; disabled
	/// mods contribute nothing because they are not in loadedMods.
	/// </summary>
	protected List<string> GetAllModuleManuals()
	{
		List<string> list = new List<string>();
		foreach (Mod mod in loadedMods.Values)
		{
			list.AddRange(mod.ModuleManualPaths);
		}
		return list;
	}

	protected List<string> GetAllNeedyModuleManuals()
	{
		List<string> list = new List<string>();
		foreach (Mod mod in loadedMods.Values)
		{
			list.AddRange(mod.NeedyModuleManualPaths);
		}
		return list;
	}

	protected List<string> GetAllAppendixManuals()
	{
		List<string> list = new List<string>();
		foreach (Mod mod in loadedMods.Values)
		{
			list.AddRange(mod.AppendixManualPaths);
		}
		return list;
	}

	protected List<string> GetModPathsFromService()
	{
		return AbstractServices.Instance.GetModFolders();
	}

	/// <summary>
	/// Each immediate subfolder of the mods folder counts as one mod; an absent folder gives an
	/// empty list.
	/// </summary>
	protected List<string> GetModPathsFromFolder()
	{
		if (Directory.Exists(MOD_PATH))
		{
			return new List<string>(Directory.GetDirectories(MOD_PATH));
		}
		return new List<string>();
	}

	public bool HasBombComponent(string moduleName)
	{
		return loadedBombComponents.ContainsKey(moduleName);
	}

	/// <summary>
	/// Keeps only components whose game object has no KMNeedyModule.
	/// </summary>
	public List<BombComponent> GetSolvableBombModules()
	{
		List<BombComponent> list = new List<BombComponent>();
		foreach (BombComponent bombComponent in loadedBombComponents.Values)
		{
			if (bombComponent.GetComponent<KMNeedyModule>() == null)
			{
				list.Add(bombComponent);
			}
		}
		return list;
	}

	/// <summary>
	/// Uses a type check against NeedyComponent rather than the KMNeedyModule check used for
	/// solvable modules.
	/// </summary>
	public List<NeedyComponent> GetNeedyModules()
	{
		List<NeedyComponent> list = new List<NeedyComponent>();
		foreach (BombComponent bombComponent in loadedBombComponents.Values)
		{
			NeedyComponent needyComponent = bombComponent as NeedyComponent;
			if (needyComponent != null)
			{
				list.Add(needyComponent);
			}
		}
		return list;
	}

	public List<Bomb> GetBombs()
	{
		List<Bomb> list = new List<Bomb>();
		foreach (KMBomb modBomb in GetAllModObjects<KMBomb>())
		{
			// The helper adds a ModBomb to the bomb's object if it has none, so the first call
			// attaches the component and later calls reuse it.
			list.Add((ModBomb)GetComponent(modBomb.gameObject, typeof(ModBomb)));
		}
		return list;
	}

	public List<Widget> GetWidgets()
	{
		List<Widget> list = new List<Widget>();
		foreach (KMWidget modWidget in GetAllModObjects<KMWidget>())
		{
			list.Add((ModWidget)GetComponent(modWidget.gameObject, typeof(ModWidget)));
		}
		return list;
	}

	public List<GameplayRoom> GetGameplayRooms()
	{
		List<GameplayRoom> list = new List<GameplayRoom>();
		foreach (ModGameplayRoom gameplayRoom in GetAllModObjects<ModGameplayRoom>())
		{
			// Room settings are copied from the proxy on every call before the room is returned.
			gameplayRoom.CopySettingsFromProxy();
			list.Add(gameplayRoom);
		}
		return list;
	}

	public List<SetupRoom> GetSetupRooms()
	{
		List<SetupRoom> list = new List<SetupRoom>();
		foreach (ModSetupRoom setupRoom in GetAllModObjects<ModSetupRoom>())
		{
			setupRoom.CopySettingsFromProxy();
			list.Add(setupRoom);
		}
		return list;
	}

	public List<ModHoldable> GetSetupRoomHoldables()
	{
		List<ModHoldable> list = new List<ModHoldable>();
		foreach (ModHoldable holdable in GetAllModObjects<ModHoldable>())
		{
			// Clipboard-only and clipboard-and-gameplay holdables are returned for the setup room;
			// GetGameplayRoomHoldables uses gameplay-only and clipboard-and-gameplay, so holdables
			// marked for both appear in both lists.
			if (holdable.GetComponent<KMHoldable>().HoldableAvailability == KMHoldable.HoldableAvailabilityEnum.ClipboardOnly || holdable.GetComponent<KMHoldable>().HoldableAvailability == KMHoldable.HoldableAvailabilityEnum.ClipboardAndGameplay)
			{
				list.Add(holdable);
			}
		}
		return list;
	}

	public List<ModHoldable> GetGameplayRoomHoldables()
	{
		List<ModHoldable> list = new List<ModHoldable>();
		foreach (ModHoldable holdable in GetAllModObjects<ModHoldable>())
		{
			if (holdable.GetComponent<KMHoldable>().HoldableAvailability == KMHoldable.HoldableAvailabilityEnum.GameplayOnly || holdable.GetComponent<KMHoldable>().HoldableAvailability == KMHoldable.HoldableAvailabilityEnum.ClipboardAndGameplay)
			{
				list.Add(holdable);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the existing component of type t, adding one if the object has none.
	/// </summary>
	protected Component GetComponent(GameObject go, Type t)
	{
		if (go.GetComponent(t) != null)
		{
			return go.GetComponent(t);
		}
		return go.AddComponent(t);
	}

	/// <summary>
	/// Collects objects of type T from every loaded mod; unloaded mods are excluded.
	/// </summary>
	protected List<T> GetAllModObjects<T>()
	{
		List<T> list = new List<T>();
		foreach (Mod mod in loadedMods.Values)
		{
			list.AddRange(mod.GetModObjects<T>());
		}
		return list;
	}

	/// <summary>
	/// Returns the largest anchor count over all mod bombs, summed over every face, minus one; for
	/// example faces with 6 and 6 anchors give 11. With no mod bombs the result is -1.
	/// </summary>
	public int GetMaximumModules()
	{
		int result = -1;
		foreach (Bomb bomb in GetBombs())
		{
			int anchorCount = 0;
			foreach (KMBombFace face in bomb.GetComponent<KMBomb>().Faces)
			{
				anchorCount += face.Anchors.Count;
			}
			if (anchorCount - 1 > result)
			{
				result = anchorCount - 1;
			}
		}
		return result;
	}

	public int GetMaximumModulesFrontFace()
	{
		int result = -1;
		foreach (Bomb bomb in GetBombs())
		{
			int anchorCount = 0;
			// Only the first face counts here; a bomb with no faces gives 0 anchors and so -1.
			if (bomb.GetComponent<KMBomb>().Faces.Count > 0)
			{
				anchorCount += bomb.GetComponent<KMBomb>().Faces[0].Anchors.Count;
			}
			if (anchorCount - 1 > result)
			{
				result = anchorCount - 1;
			}
		}
		return result;
	}

	protected IEnumerator LoadModAssetBundles(Mod mod)
	{
		foreach (string assetBundlePath in mod.GetAssetBundlePaths())
		{
			logger.DebugFormat("Loading bundle \"{0}\"", assetBundlePath);
			// Each bundle is loaded asynchronously and awaited before the next, so bundles are
			// processed one at a time.
			AssetBundleCreateRequest mainBundleRequest = AssetBundle.LoadFromFileAsync(assetBundlePath);
			yield return mainBundleRequest;
			AssetBundle mainBundle = mainBundleRequest.assetBundle;
			if (mainBundle != null)
			{
				try
				{
					// A failure in one bundle is logged and the remaining bundles are still
					// loaded.
					mod.LoadBundle(mainBundle);
				}
				catch (Exception ex)
				{
					logger.ErrorFormat("Load of mod \"{0}\" failed: {1}", mod.ModID, ex.Message);
				}
				logger.DebugFormat("Unloading bundle \"{0}\"", assetBundlePath);
				// Passing false frees the bundle itself but keeps the objects already loaded from
				// it, which the mod goes on using.
				mainBundle.Unload(unloadAllLoadedObjects: false);
			}
		}
		yield return new WaitForEndOfFrame();
	}

	public void BackupSoundOverride(KMSoundOverride.SoundEffect soundEffect, SoundOverride soundOverride)
	{
		// Only the first backup for each effect is kept, so later calls cannot replace the stored
		// one.
		if (!soundOverrideBackups.ContainsKey(soundEffect))
		{
			soundOverrideBackups.Add(soundEffect, soundOverride);
		}
	}

	public SoundOverride GetSoundOverrideBackup(KMSoundOverride.SoundEffect soundEffect)
	{
		if (soundOverrideBackups.ContainsKey(soundEffect))
		{
			return soundOverrideBackups[soundEffect];
		}
		// With no backup the default is returned: VoiceCount 0 and Clips null.
		return default(SoundOverride);
	}

	/// <summary>
	/// Has three cases: a previously unloaded mod is re-enabled from memory without reading its
	/// bundles again, a new path is loaded from disk, and an already loaded path is only logged.
	/// </summary>
	public IEnumerator LoadMod(string modPath, ModInfo.ModSourceEnum source)
	{
		if (unloadedMods.ContainsKey(modPath))
		{
			logger.InfoFormat("Re-enabling mod at path: \"{0}\"", modPath);
			Mod mod = unloadedMods[modPath];
			// Re-registers the mod's services and modules before its Reload call, and only then
			// moves it from unloadedMods to loadedMods.
			AddModContent(mod);
			mod.Reload();
			loadedMods.Add(modPath, mod);
			unloadedMods.Remove(modPath);
		}
		else if (!loadedMods.ContainsKey(modPath))
		{
			logger.InfoFormat("Loading mod at path: \"{0}\"", modPath);
			// A new mod is read from disk and its bundles are fully loaded before its content is
			// registered and it is added to loadedMods.
			Mod mod = Mod.LoadMod(modPath, source);
			yield return StartCoroutine(LoadModAssetBundles(mod));
			AddModContent(mod);
			loadedMods.Add(modPath, mod);
			logger.InfoFormat("Finished loading mod at path: \"{0}\"", modPath);
		}
		else
		{
			logger.WarnFormat("Tried to load mod path \"{0}\" but it is already loaded.", modPath);
		}
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Moves a loaded mod into unloadedMods after removing its services and modules, keeping the
	/// Mod object so a later LoadMod can re-enable it without reading bundles again.
	/// </summary>
	public IEnumerator UnloadMod(string modPath)
	{
		if (loadedMods.ContainsKey(modPath))
		{
			logger.InfoFormat("Disabling mod at path: \"{0}\"", modPath);
			Mod mod = loadedMods[modPath];
			RemoveModContent(mod);
			mod.Unload();
			unloadedMods.Add(modPath, mod);
			loadedMods.Remove(modPath);
			// A mod that is no longer in the installed metadata, as after a workshop unsubscribe,
			// is also taken off the disabled list, so a later re-subscribe starts out enabled.
			if (!InstalledModInfos.ContainsKey(modPath))
			{
				Debug.LogFormat("Disabled mod from path {0}, which is no longer considered installed. Clearing it from disabled list in case user re-subscribes.", modPath);
				RemoveModFromDisabledList(modPath);
			}
			yield return new WaitForSeconds(0.1f);
			logger.InfoFormat("Finished disabling mod at path: \"{0}\"", modPath);
		}
		else
		{
			logger.WarnFormat("Tried to disable mod path \"{0}\" but it isn't loaded.", modPath);
		}
		yield return new WaitForEndOfFrame();
	}

	public bool IsModEnabled(string modPath)
	{
		return !GetDisabledModPaths().Contains(modPath);
	}

	public void AddModToDisabledList(string modPath)
	{
		List<string> disabledModPaths = GetDisabledModPaths();
		if (!disabledModPaths.Contains(modPath))
		{
			logger.DebugFormat("Adding mod path \"{0}\" to disabled list.", modPath);
			disabledModPaths.Add(modPath);
			// The edited copy is written back as an array and saved at once; if the path is
			// already listed, nothing is saved.
			ModSettingsManager.Instance.ModSettings.DisabledModPaths = disabledModPaths.ToArray();
			ModSettingsManager.Instance.SaveModSettings();
		}
		else
		{
			logger.DebugFormat("Tried to add mod path \"{0}\" to disabled list, but it's already there.", modPath);
		}
	}

	public void RemoveModFromDisabledList(string modPath)
	{
		List<string> disabledModPaths = GetDisabledModPaths();
		if (disabledModPaths.Contains(modPath))
		{
			logger.DebugFormat("Removing mod path \"{0}\" from disabled list.", modPath);
			disabledModPaths.Remove(modPath);
			// List.Remove only removes the first match, so this detects a path that was listed
			// more than once and throws instead of saving.
			if (disabledModPaths.Contains(modPath))
			{
				throw new Exception("How did this get here twice?? " + modPath);
			}
			ModSettingsManager.Instance.ModSettings.DisabledModPaths = disabledModPaths.ToArray();
			ModSettingsManager.Instance.SaveModSettings();
		}
		else
		{
			logger.DebugFormat("Tried to remove mod path \"{0}\" from disabled list, but it's not there.", modPath);
		}
	}

	/// <summary>
	/// Finds the first installed workshop mod with this file ID and stops there. A loaded mod is
	/// put on the disabled list so the next CheckAndLoadMods unloads it, and UnloadMod then takes
	/// it off the list again because it is no longer installed; a mod that is not loaded is taken
	/// off the list right away.
	/// </summary>
	public void HandleUnsubscribedSteamMod(ulong fileID)
	{
		foreach (KeyValuePair<string, ModInfo> installedModInfo in InstalledModInfos)
		{
			if (installedModInfo.Value.ModSource == ModInfo.ModSourceEnum.SteamWorkshop && installedModInfo.Value.SteamInfo.PublishedFileID == fileID)
			{
				if (loadedMods.ContainsKey(installedModInfo.Key))
				{
					Debug.LogFormat("Unsubscribed from {0}, which is currently loaded. Adding to disabled list so it will get unloaded.", fileID);
					AddModToDisabledList(installedModInfo.Key);
				}
				else
				{
					Debug.LogFormat("Unsubscribed from {0}, which is NOT currently loaded. Clearing it from disabled list in case user re-subscribes.", fileID);
					RemoveModFromDisabledList(installedModInfo.Key);
				}
				break;
			}
		}
	}
}
