/*
 * Walks the front-end flow through the TestGame helpers. It goes from the loading scene to the
 * setup room in mainScene and moves with the D-pad over the holdables that sit in the root
 * selectable's grid. It also picks a holdable up and puts it down, and loads a mod that supplies
 * its own setup room. Current and Press read and drive the selection through KTInputManager.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FlowTests
{
	[Fact]
	public void SelectOnTheTitleLeadsToTheSetupRoomWithFourHoldables()
	{
		TestGame.Start();
		Assert.Equal("loadingScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// The SceneManager doesn't exist yet while the loading scene is up.
		Assert.True(SceneManager.Instance == null);
		TestGame.ToSetupRoom();
		Assert.Equal("mainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Selectable room = KTInputManager.Instance.RootSelectable;
		// Empty grid cells are null entries in Children, so only the non-null ones are counted.
		Assert.Equal(4, room.Children.Count(c => c != null));
		Assert.All(room.Children.Where(c => c != null), c => Assert.NotNull(c.GetComponent<FloatingHoldable>()));
		// The starting selection is one of the room's own children.
		Assert.Same(room, TestGame.Current().Parent);
	}

	[Fact]
	public void DPadMovesAcrossTheHoldablesSkippingEmptyCellsAndStopsAtTheEdge()
	{
		TestGame.ToSetupRoom();
		Selectable[] row = KTInputManager.Instance.RootSelectable.Children.Where(c => c != null).ToArray();
		Assert.Same(row[0], TestGame.Current());
		// Each press of Right moves to the next non-null child in array order and skips the empty
		// cells between them.
		for (int i = 1; i < row.Length; i++)
		{
			TestGame.Press(a => a.ChangeSelectionRight);
			Assert.Same(row[i], TestGame.Current());
		}
		TestGame.Press(a => a.ChangeSelectionRight);
		// At the last holdable, Right and Down have nowhere to go, so the selection stays put.
		TestGame.Press(a => a.ChangeSelectionDown);
		Assert.Same(row[row.Length - 1], TestGame.Current());
		TestGame.Press(a => a.ChangeSelectionLeft);
		Assert.Same(row[row.Length - 2], TestGame.Current());
	}

	[Fact]
	public void SelectPicksAHoldableUpAndDeselectPutsItDown()
	{
		TestGame.ToSetupRoom();
		Selectable holdable = TestGame.Current();
		TestGame.Press(a => a.Select);
		Assert.Same(holdable.GetComponent<FloatingHoldable>(), KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable());
		Assert.True(holdable.GetComponent<FloatingHoldable>().IsHeld);
		TestGame.Press(a => a.Deselect);
		Assert.Null(KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable());
		Assert.False(holdable.GetComponent<FloatingHoldable>().IsHeld);
		// Putting a holdable down leaves it selected.
		Assert.Same(holdable, TestGame.Current());
	}

	[Fact]
	public void AModsSetupRoomIsUsedWithTheDefaultHoldablesAtItsSpawnPoints()
	{
		// A unique temp folder, so runs don't share mod files.
		string dir = Path.Combine(Path.GetTempPath(), "flowtests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir + "/mods/room");
		File.WriteAllText(dir + "/mods/room/modInfo.json", "{'id':'room','title':'Room'}");
		// The bundle describes a Room with a KMSetupRoom whose spawn fields name the children B,
		// D, F and M, plus one holdable spawn point X at grid cell (1,3). It also holds a separate
		// Extra object with a KMHoldable.
		File.WriteAllText(dir + "/mods/room/mod.bundle", "{'objects':[{'name':'Room','components':[{'type':'KMSetupRoom','fields':{'BombBinderSpawn':'B'," +
			"'DossierSpawn':'D','FreeplayDeviceSpawn':'F','ModManagerHoldableSpawn':'M','PlayerSpawnPosition':'F','HoldableSpawnPoints':['X'],'UseModQualitySettings':true}}]," +
			"'children':[{'name':'B'},{'name':'D'},{'name':'F'},{'name':'M'},{'name':'X','components':[{'type':'KMHoldableSpawnPoint','fields':{'SelectableIndexX':1,'SelectableIndexY':3}}]}]}," +
			"{'name':'Extra','components':[{'type':'KMHoldable','fields':{}}]}]}");
		// Points the persistent data path into the temp folder.
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir + "/data");
		ModManager.MOD_PATH = dir + "/mods";
		TestGame.Start();
		ModManager.Instance.EnableMods();
		bool loaded = false;
		// Then calls the callback once the loading coroutine finishes, so loaded marks that mods
		// are ready.
		ModManager.Instance.StartCoroutine(TestGame.Then(ModManager.Instance.CheckAndLoadMods(), () => loaded = true));
		Player.RunUntil(() => loaded, 600);
		TestGame.FromTitleToSetupRoom();
		// The folder and variable are cleaned up before the asserts, so a failing assert doesn't
		// leave them behind.
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
		Directory.Delete(dir, true);

		Selectable room = KTInputManager.Instance.RootSelectable;
		Assert.NotNull(room.GetComponent<ModSetupRoom>());
		// UseModQualitySettings true switches the quality level to MOD_QUALITY_INDEX.
		Assert.Equal(ModManager.MOD_QUALITY_INDEX, QualitySettings.GetQualityLevel());
		// Cells 10 to 14 of the room grid hold the four default holdables in this order once null
		// cells are dropped.
		Assert.Equal(new[] { "FreeplayDevice", "BombBinder", "ModManagerHoldable", "Dossier" }, room.Children.Skip(10).Take(5).Where(c => c != null).Select(c => c.name.Replace("(Clone)", "")));
		// The mod's extra holdable is placed at spawn point X's cell (1,3).
		Assert.Equal("Extra(Clone)", room.GetChild(1, 3).name);
	}
}
