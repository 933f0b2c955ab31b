using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Mods;
using Assets.Scripts.Settings;
using Events;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Steamworks;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ModTests : IDisposable
{
	private string dir = Path.Combine(Path.GetTempPath(), "modtests-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(SteamAPI.CatalogueVariable, null);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
		// A test that writes no files never creates the folder.
		if (Directory.Exists(dir))
		{
			Directory.Delete(dir, true);
		}
	}

	private ModManager Start(params int[] workshopItems)
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir + "/data");
		string items = string.Join(",", workshopItems.Select(id => "{'id':" + id + ",'subscribed':true,'installed':true,'folder':'ws/" + id + "'}"));
		Environment.SetEnvironmentVariable(SteamAPI.CatalogueVariable, workshopItems.Length == 0 ? null : Write("steam.json", "{'items':[" + items + "]}"));
		ModManager.MOD_PATH = dir + "/mods";
		// The event is static, so handlers from earlier tests are dropped before the game starts.
		GameEvents.OnModsEnabled = null;
		TestGame.Start();
		return ModManager.Instance;
	}

	private string Write(string path, string text)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(dir + "/" + path));
		File.WriteAllText(dir + "/" + path, text);
		return dir + "/" + path;
	}

	// A mod folder whose bundle holds the given objects.
	private string Mod(string folder, string id, params string[] objects)
	{
		Write(folder + "/modInfo.json", "{'id':'" + id + "','title':'" + id.ToUpper() + "'}");
		Write(folder + "/mod.bundle", "{'objects':[" + string.Join(",", objects) + "]}");
		return dir + "/" + folder;
	}

	private static string Obj(string type, string fields = "{}", string children = "", string name = null)
	{
		// One object with a single component of the given type, named after the type unless a name
		// is given.
		return "{'name':'" + (name ?? type) + "','components':[{'type':'" + type + "','fields':" + fields + "}],'children':[" + children + "]}";
	}

	private static void Load(ModManager m)
	{
		bool done = false;
		// Then marks the coroutine finished. The load must end within 1000 frames.
		m.StartCoroutine(TestGame.Then(m.CheckAndLoadMods(), () => done = true));
		Assert.True(Player.RunUntil(() => done, 1000));
	}

	private int[] Widths(string manual)
	{
		// Import mode opens the PDF for reading, and the widths are in points.
		using (PdfDocument doc = PdfReader.Open(dir + "/data/Manual/" + manual, PdfDocumentOpenMode.Import))
		{
			return doc.Pages.Cast<PdfPage>().Select(p => (int)p.Width.Point).ToArray();
		}
	}

	[Fact]
	public void MetaDataListsEveryModFolderFromBothSources()
	{
		string good = Mod("mods/good", "good");
		File.WriteAllBytes(good + "/previewImage.png", TestGame.Png);
		string plain = Mod("mods/plain", "plain");
		string broken = Path.GetDirectoryName(Write("mods/broken/modInfo.json", "{oops"));
		Mod("ws/1001", "one");
		Write("ws/1002/modInfo.json", "{'SteamInfo':{'PublishedFileID':7}}");
		ModManager m = Start(1001, 1002);

		m.ReloadModMetaData();

		Dictionary<string, ModInfo> infos = m.InstalledModInfos;
		// Good, plain, broken, ws/1001 and ws/1002: every folder is listed, even one whose
		// modInfo.json fails to parse.
		Assert.Equal(5, infos.Count);
		Assert.Equal(broken, infos[broken].Title);
		Assert.Equal("Error parsing modInfo.json", infos[broken].Author);
		Assert.Equal(Directory.GetFiles(good).Sum(f => new FileInfo(f).Length), infos[good].FilesizeInBytes);
		Assert.Equal(1001UL, infos[dir + "/ws/1001"].SteamInfo.PublishedFileID);
		// The PublishedFileID in modInfo.json (7) wins over the folder's catalogue id 1002.
		Assert.Equal(7UL, infos[dir + "/ws/1002"].SteamInfo.PublishedFileID);
		Texture2D preview = m.GetLocalPreviewTexture(infos[good]);
		Assert.Equal(4, preview.width);
		File.Delete(good + "/previewImage.png");
		// The preview is cached: deleting the file still returns the same texture.
		Assert.Same(preview, m.GetLocalPreviewTexture(infos[good]));
		Assert.Same(m.PlaceHolderTexture, m.GetLocalPreviewTexture(infos[plain]));
	}

	[Fact]
	public void EnablingRaisesOnChangeAndTheDisabledListPersists()
	{
		Write("data/playerSettings.json", "{'UseModsAlways':true}");
		ModManager m = Start();
		List<bool> raised = new List<bool>();
		GameEvents.OnModsEnabled = raised.Add;
		m.EnableMods();
		// A second EnableMods raises nothing, so the events are one true and one false.
		m.EnableMods();
		m.DisableMods();
		Assert.Equal(new[] { true, false }, raised);
		// With UseModsAlways set, mods still report enabled after DisableMods, though the event
		// fired.
		Assert.True(m.AreModsEnabled());

		m.AddModToDisabledList("a");
		// Adding the same path twice keeps one entry, and the list survives a restart.
		m.AddModToDisabledList("a");
		m = Start();
		Assert.Equal(new[] { "a" }, m.GetDisabledModPaths());
		m.RemoveModFromDisabledList("a");
		Assert.Empty(new ModSettingsManager().ModSettings.DisabledModPaths);

		ModSettingsManager.Instance.ModSettings.DisabledModPaths = new[] { "b", "b" };
		Assert.Equal("How did this get here twice?? b", Assert.Throws<Exception>(() => m.RemoveModFromDisabledList("b")).Message);
	}

	[Fact]
	public void CheckAndLoadModsRegistersContentUnloadsAndReloadsFromMemory()
	{
		// Each face has 6 anchors, so the two-faced bomb has 12. GetMaximumModules gives 11, and
		// the front face gives 6 - 1 = 5.
		Func<string, string> face = f => Obj("KMBombFace", "{'Anchors':['" + string.Join("','", Enumerable.Range(0, 6).Select(i => f + "/" + i)) + "']}",
			string.Join(",", Enumerable.Range(0, 6).Select(i => "{'name':'" + i + "'}")), f);
		string spawns = string.Join(",", "BDFMP".Select(n => "{'name':'" + n + "'}")) + "," + Obj("KMHoldableSpawnPoint", "{'SelectableIndexX':1,'SelectableIndexY':3}");
		Mod("mods/a", "a", Obj("KMBombModule", "{'ModuleType':'modA'}"), Obj("Assets.Scripts.Mods.ModService"), Obj("KMBomb", "{'Faces':['F','G']}", face("F") + "," + face("G")),
			Obj("KMWidget"), Obj("KMHoldable"), Obj("KMGameplayRoom", "{'BombSpawnPosition':'P'}", "{'name':'P'}"),
			Obj("KMSetupRoom", "{'BombBinderSpawn':'B','DossierSpawn':'D','FreeplayDeviceSpawn':'F','ModManagerHoldableSpawn':'M','PlayerSpawnPosition':'P','HoldableSpawnPoints':['KMHoldableSpawnPoint'],'UseModQualitySettings':true}", spawns));
		Mod("mods/b", "b", Obj("KMBombModule", "{'ModuleType':'modA'}"), Obj("KMBombModule", "{'ModuleType':'modB'}", "", "B"));
		string ws = Mod("ws/2001", "ws", Obj("KMNeedyModule", "{'ModuleType':'needy'}"), Obj("KMHoldable", "{'HoldableAvailability':1}"));
		ModManager m = Start(2001);
		List<string> status = new List<string>();
		m.OnLoadingStringChange = (s, path) => status.Add(s);
		m.EnableMods();

		Load(m);

		Assert.StartsWith("Loading Local mod 2 of 2: \n\"", status[1]);
		Assert.Equal("Loading SteamWorkshop mod 1 of 1: \n\"WS\"", status[2]);
		// b's modA is skipped, so the solvable modules are a's modA and b's modB.
		Assert.Single(TestGame.Log, l => l.Contains("Duplicate mod module with ID \"modA\" found! Skipping."));
		Assert.Equal(2, m.GetSolvableBombModules().Count);
		Assert.Single(m.GetNeedyModules());
		Assert.Equal(1, m.transform.childCount);
		Assert.Equal("a", m.GetBombs().Single().GetComponent<ModSource>().ModName);
		Assert.Equal(11, m.GetMaximumModules());
		Assert.Equal(5, m.GetMaximumModulesFrontFace());
		Assert.Single(m.GetWidgets());
		Assert.Equal("P", m.GetGameplayRooms().Single().BombSpawnPosition.name);
		SetupRoom room = m.GetSetupRooms().Single();
		Assert.Equal(2, room.BombBinderSpawn.SelectableIndexX);
		Assert.Equal(3, room.HoldableSpawnPoints.Single().SelectableIndexY);
		// The room gives no dossier prefab, so the default one is used.
		Assert.Same(m.ModDefaultPrefabs.DossierPrefab, room.DossierMenuPrefab);
		UnityEngine.Object.Instantiate(room.gameObject);
		// UseModQualitySettings switches the quality level when the room is instantiated.
		Assert.Equal(ModManager.MOD_QUALITY_INDEX, QualitySettings.GetQualityLevel());
		Assert.Single(m.GetSetupRoomHoldables());
		Assert.Single(m.GetGameplayRoomHoldables());

		m.HandleUnsubscribedSteamMod(2001);
		Load(m);
		Assert.Contains("Disabling mod 1 of 1: \n\"WS\"", status);
		Assert.Empty(m.GetNeedyModules());

		m.HandleUnsubscribedSteamMod(2001);
		// The bundle file is gone, yet the needy module returns after loading, taken from what was
		// loaded before.
		File.Delete(ws + "/mod.bundle");
		Load(m);
		Assert.Single(m.GetNeedyModules());

		// Unloading either copy of a duplicate module type drops the type.
		m.AddModToDisabledList(dir + "/mods/b");
		Load(m);
		Assert.False(m.HasBombComponent("modA"));

		KMSoundOverride.SoundEffect strike = KMSoundOverride.SoundEffect.Strike;
		m.BackupSoundOverride(strike, new ModManager.SoundOverride { VoiceCount = 1 });
		m.BackupSoundOverride(strike, new ModManager.SoundOverride { VoiceCount = 2 });
		// The first backup for a sound effect is kept, and later ones are ignored.
		Assert.Equal(1, m.GetSoundOverrideBackup(strike).VoiceCount);
	}

	[Fact]
	public void BuildManualSplicesModPagesIntoTheBaseManualAndKeepsItWhenWritingFails()
	{
		Mod("mods/m", "m");
		// Module manual pages 100 and 101 points wide, a needy page of 200, an appendix page of 300.
		foreach (int[] pdf in new[] { new[] { 0, 100, 101 }, new[] { 1, 200 }, new[] { 2, 300 } })
		{
			PdfDocument doc = new PdfDocument();
			foreach (int w in pdf.Skip(1))
			{
				doc.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(w);
			}
			// Write creates the folder and an empty file, which Save then replaces.
			doc.Save(Write("mods/m/Manual/" + new[] { "Modules", "NeedyModules", "Appendix" }[pdf[0]] + "/p.pdf", ""));
		}
		ModManager m = Start();
		m.EnableMods();
		Load(m);
		int[] b = Enumerable.Repeat(612, 16).ToArray();
		// The base manual is 612 points wide. The result is 16 base pages, the 2 module pages, 4
		// base, the needy page, 3 base, then the appendix: 27 pages.
		int[] manual = b.Concat(new[] { 100, 101 }).Concat(b.Take(4)).Concat(new[] { 200, 612, 612, 612, 300 }).ToArray();
		Assert.Equal(manual, Widths("Manual.pdf"));
		Assert.Equal(new[] { 100, 101, 200, 300 }, Widths("ModsOnlyManual.pdf"));

		// An unreadable mod PDF logs a warning and leaves the last Manual.pdf untouched.
		Write("mods/m/Manual/Modules/p.pdf", "not a pdf");
		Load(m);
		Assert.Contains(TestGame.Log, l => l.StartsWith("Warning") && l.Contains("Could not write mod manual"));
		Assert.Equal(manual, Widths("Manual.pdf"));
	}

	[Fact]
	public void OnlyTheServicesOwnSourceIsServedAndAPathInBothSourcesAborts()
	{
		ModManager m = Start();
		// Without Steam, the Invalid source is empty and asking for the Workshop throws.
		Assert.Empty(m.GetAllModPathsFromSource(ModInfo.ModSourceEnum.Invalid));
		Assert.Throws<Exception>(() => m.GetAllModPathsFromSource(ModInfo.ModSourceEnum.SteamWorkshop));
		Assert.False(m.ShouldShowModBrochure());

		Mod("ws/3001", "both");
		m = Start(3001);
		// MOD_PATH now points at the Workshop folder, so ws/3001 is found through both sources.
		ModManager.MOD_PATH = dir + "/ws";
		Assert.True(m.ShouldShowModBrochure());
		Assert.Throws<ArgumentException>(() => m.ReloadModMetaData());
	}

	[Fact]
	public void AnUnsubscribedModIsUnloadedAndClearedFromTheDisabledList()
	{
		string ws = Mod("ws/4001", "ws");
		ModManager m = Start(4001);
		m.EnableMods();
		Load(m);
		SteamUGC.UnsubscribeItem(new PublishedFileId_t(4001));
		m.HandleUnsubscribedSteamMod(4001);
		Assert.Contains(ws, m.GetDisabledModPaths());
		Load(m);
		// The next load clears the unsubscribed mod's path from the disabled list.
		Assert.Empty(m.GetDisabledModPaths());
	}
}
