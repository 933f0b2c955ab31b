using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FlowTests
{
	private static Selectable Current()
	{
		return KTInputManager.Instance.GetCurrentSelectable();
	}

	[Fact]
	public void SelectOnTheTitleLeadsToTheSetupRoomWithFourHoldables()
	{
		TestGame.Start();
		Assert.Equal("loadingScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(SceneManager.Instance == null);
		TestGame.ToSetupRoom();
		Assert.Equal("mainScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Selectable room = KTInputManager.Instance.RootSelectable;
		Assert.Equal(4, room.Children.Count(c => c != null));
		Assert.All(room.Children.Where(c => c != null), c => Assert.NotNull(c.GetComponent<FloatingHoldable>()));
		Assert.Same(room, Current().Parent);
	}

	[Fact]
	public void DPadMovesAcrossTheHoldablesSkippingEmptyCellsAndStopsAtTheEdge()
	{
		TestGame.ToSetupRoom();
		Selectable[] row = KTInputManager.Instance.RootSelectable.Children.Where(c => c != null).ToArray();
		Assert.Same(row[0], Current());
		for (int i = 1; i < row.Length; i++)
		{
			TestGame.Press(a => a.ChangeSelectionRight);
			Assert.Same(row[i], Current());
		}
		TestGame.Press(a => a.ChangeSelectionRight);
		TestGame.Press(a => a.ChangeSelectionDown);
		Assert.Same(row[row.Length - 1], Current());
		TestGame.Press(a => a.ChangeSelectionLeft);
		Assert.Same(row[row.Length - 2], Current());
	}

	[Fact]
	public void SelectPicksAHoldableUpAndDeselectPutsItDown()
	{
		TestGame.ToSetupRoom();
		Selectable holdable = Current();
		TestGame.Press(a => a.Select);
		Assert.Same(holdable.GetComponent<FloatingHoldable>(), KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable());
		Assert.True(holdable.GetComponent<FloatingHoldable>().IsHeld);
		TestGame.Press(a => a.Deselect);
		Assert.Null(KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable());
		Assert.False(holdable.GetComponent<FloatingHoldable>().IsHeld);
		Assert.Same(holdable, Current());
	}

	[Fact]
	public void AModsSetupRoomIsUsedWithTheDefaultHoldablesAtItsSpawnPoints()
	{
		string dir = Path.Combine(Path.GetTempPath(), "flowtests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir + "/mods/room");
		File.WriteAllText(dir + "/mods/room/modInfo.json", "{'id':'room','title':'Room'}");
		File.WriteAllText(dir + "/mods/room/mod.bundle", "{'objects':[{'name':'Room','components':[{'type':'KMSetupRoom','fields':{'BombBinderSpawn':'B'," +
			"'DossierSpawn':'D','FreeplayDeviceSpawn':'F','ModManagerHoldableSpawn':'M','PlayerSpawnPosition':'F','HoldableSpawnPoints':['X'],'UseModQualitySettings':true}}]," +
			"'children':[{'name':'B'},{'name':'D'},{'name':'F'},{'name':'M'},{'name':'X','components':[{'type':'KMHoldableSpawnPoint','fields':{'SelectableIndexX':1,'SelectableIndexY':3}}]}]}," +
			"{'name':'Extra','components':[{'type':'KMHoldable','fields':{}}]}]}");
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", dir + "/data");
		ModManager.MOD_PATH = dir + "/mods";
		TestGame.Start();
		ModManager.Instance.EnableMods();
		bool loaded = false;
		ModManager.Instance.StartCoroutine(Then(ModManager.Instance.CheckAndLoadMods(), () => loaded = true));
		Player.RunUntil(() => loaded, 600);
		TestGame.FromTitleToSetupRoom();
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", null);
		Directory.Delete(dir, true);

		Selectable room = KTInputManager.Instance.RootSelectable;
		Assert.NotNull(room.GetComponent<ModSetupRoom>());
		Assert.Equal(ModManager.MOD_QUALITY_INDEX, QualitySettings.GetQualityLevel());
		Assert.Equal(new[] { "FreeplayDevice", "BombBinder", "ModManagerHoldable", "Dossier" }, room.Children.Skip(10).Take(5).Where(c => c != null).Select(c => c.name.Replace("(Clone)", "")));
		Assert.Equal("Extra(Clone)", room.GetChild(1, 3).name);
	}

	private static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, Action then)
	{
		yield return routine;
		then();
	}

	private class TestScreen : MenuScreen
	{
		public override void SetupSelection()
		{
			KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
			KTInputManager.Instance.SelectRootDefault();
		}

		public override void ReleaseSelection()
		{
			KTInputManager.Instance.RootSelectable = null;
		}
	}

	private static MenuScreen ScreenLayout(string name)
	{
		GameObject go = Layout.Prefab(name);
		go.AddComponent<TestScreen>();
		Selectable selectable = go.AddComponent<Selectable>();
		selectable.Children = new[] { Layout.Child<Selectable>(go, name + "Button") };
		selectable.Init();
		return go.GetComponent<MenuScreen>();
	}

	[Fact]
	public void MenuScreensArePushedSwappedAndPopped()
	{
		TestGame.Start();
		MenuManager menu = MenuManager.Instance;
		menu.ScreenPrefabs[MenuManager.ScreenType.ModWarningScreen] = ScreenLayout("Warning");
		menu.ScreenPrefabs[MenuManager.ScreenType.ModManagerMainMenu] = ScreenLayout("Main");
		menu.ScreenPrefabs[MenuManager.ScreenType.ModDetail] = ScreenLayout("Detail");
		menu.TransitionToScreen(MenuManager.ScreenType.ModWarningScreen, MenuManager.TransitionType.Swap, null);
		MenuScreen warning = menu.CurrentScreen;
		menu.TransitionToScreen(MenuManager.ScreenType.ModManagerMainMenu, MenuManager.TransitionType.Swap, null);
		MenuScreen main = menu.CurrentScreen;
		Assert.False(warning.gameObject.activeSelf);
		bool done = false;
		menu.TransitionToScreen(MenuManager.ScreenType.ModDetail, MenuManager.TransitionType.PushAndReplace, () => done = true);
		Player.Frame();
		Assert.True(done);
		Assert.Equal("DetailButton", Current().name);
		Assert.False(main.gameObject.activeSelf);
		menu.PopScreen(null);
		Assert.Same(main, menu.CurrentScreen);
		Assert.True(main.gameObject.activeSelf);
		Assert.Same(main.GetComponent<Selectable>(), KTInputManager.Instance.RootSelectable);
		menu.PopScreen(null);
		Assert.Null(menu.CurrentScreen);
		Assert.Null(Current());
	}
}
