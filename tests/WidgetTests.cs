/*
 * Tests widget spawning, in which Unity's Random is seeded before spawning. The tests check that
 * five spawned widgets carry distinct indicator labels and stay unlit until activation, and that
 * KMBombInfo queries return the JSON strings built in the asserts. They also check that a repeated
 * seed gives identical query responses and that surplus indicators are labelled "NLL". Each test
 * calls TestGame.Start before creating any widget area.
 */
using System.Collections.Generic;
using System.Linq;
using KMHelper;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WidgetTests
{
	private static WidgetManager PlaceWidgets(int seed)
	{
		// Seeding first makes the prefab choices and widget states repeat for the same seed, which
		// TheSameSeedGivesTheSameWidgets relies on.
		Random.InitState(seed);
		WidgetManager manager = new GameObject("WidgetArea").AddComponent<WidgetManager>();
		manager.WidgetPrefabs = WidgetLayouts.CreateWidgetPrefabs();
		manager.SpawnWidgets(5);
		return manager;
	}

	[Fact]
	public void WidgetsAreRandomisedLitOnActivateAndAnswerQueries()
	{
		TestGame.Start();
		WidgetManager manager = PlaceWidgets(7);
		List<Widget> widgets = manager.GetWidgets();
		Assert.Equal(5, widgets.Count);
		List<string> labels = WidgetHelpers.GetIndicatorLabels(manager);
		Assert.Equal(labels.Count, labels.Distinct().Count());

		IEnumerable<Renderer> leds = widgets.OfType<BatteryWidget>().SelectMany(b => b.LEDS).Select(l => l.GetComponent<Renderer>());
		IEnumerable<IndicatorWidget> indicators = widgets.OfType<IndicatorWidget>();
		Assert.All(leds, led => Assert.False(led.enabled));
		Assert.All(indicators, i => Assert.False(i.LEDOn.activeSelf));
		manager.ActivateAllWidgets();
		Assert.All(leds, led => Assert.True(led.enabled));
		// An indicator counts as lit only when LEDOn is active, LightGlow is enabled and LEDOff is
		// hidden, and that must match its On flag exactly.
		Assert.All(indicators, i => Assert.Equal(i.On, i.LEDOn.activeSelf && i.LightGlow.enabled && !i.LEDOff.activeSelf));

		KMBombInfo info = new GameObject("Module").AddComponent<KMBombInfo>();
		// The queries below are expected to report this manager's widgets once the info object
		// sits under the manager's transform.
		info.transform.parent = manager.transform;
		List<string> batteries = info.QueryWidgets(KMBombInfo.QUERYKEY_GET_BATTERIES, null);
		Assert.Equal(widgets.OfType<BatteryWidget>().Select(b => "{\"numbatteries\":" + b.GetNumberOfBatteries() + "}"), batteries);
		Assert.Equal(indicators.Select(i => "{\"label\":\"" + i.Label + "\",\"on\":\"" + i.On + "\"}"), info.QueryWidgets(KMBombInfo.QUERYKEY_GET_INDICATOR, null));
		Assert.Equal(widgets.OfType<PortWidget>().Count(), info.QueryWidgets(KMBombInfo.QUERYKEY_GET_PORTS, null).Count(r => r.StartsWith("{\"presentPorts\":[")));
		// A ModWidget spawned after the first query must leave the battery response unchanged, so
		// it adds no battery entry.
		manager.WidgetPrefabs = new List<Widget> { Layout.Prefab("KMWidget").AddComponent<ModWidget>() };
		manager.SpawnWidgets(1);
		Assert.Equal(batteries, info.QueryWidgets(KMBombInfo.QUERYKEY_GET_BATTERIES, null));
	}

	[Fact]
	public void TheSameSeedGivesTheSameWidgets()
	{
		TestGame.Start();
		string[] keys = { KMBombInfo.QUERYKEY_GET_BATTERIES, KMBombInfo.QUERYKEY_GET_INDICATOR, KMBombInfo.QUERYKEY_GET_PORTS };
		// SelectMany calls PlaceWidgets once per key, so each list comes from three fresh
		// managers, each reseeded with 3.
		List<string> first = keys.SelectMany(k => PlaceWidgets(3).GetWidgetQueryResponses(k, null)).ToList();
		List<string> second = keys.SelectMany(k => PlaceWidgets(3).GetWidgetQueryResponses(k, null)).ToList();
		Assert.Equal(first, second);
	}

	[Fact]
	public void IndicatorLabelsRunOutToNll()
	{
		TestGame.Start();
		Random.InitState(1);
		WidgetManager manager = new GameObject("WidgetArea").AddComponent<WidgetManager>();
		manager.WidgetPrefabs = new List<Widget> { WidgetLayouts.Indicator() };
		// Spawns two more indicators than there are labels, so after every label is used the last
		// two must fall back to "NLL".
		manager.SpawnWidgets(IndicatorWidget.Labels.Count + 2);
		List<string> labels = manager.GetWidgets().Cast<IndicatorWidget>().Select(i => i.Label).ToList();
		// Comparing the sorted lists shows that each label is used exactly once, with none
		// repeated or skipped.
		Assert.Equal(IndicatorWidget.Labels.OrderBy(l => l), labels.Where(l => l != "NLL").OrderBy(l => l));
		Assert.Equal(2, labels.Count(l => l == "NLL"));
	}
}
