/*
 * Builds the battery, indicator and port widget prefabs in code: each builder adds a widget
 * component to an object from Layout.Prefab, sets a 2 by 1 footprint and fills its fields from
 * children fetched by name through Layout.Child. CreateWidgetPrefabs returns one of each, battery
 * first.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The three widget prefabs, with just the objects and fields that the widget scripts bind.
/// </summary>
public static class WidgetLayouts
{
	public static List<Widget> CreateWidgetPrefabs()
	{
		return new List<Widget> { Battery(), Indicator(), Ports() };
	}

	public static BatteryWidget Battery()
	{
		BatteryWidget widget = Layout.Prefab("BatteryWidget").AddComponent<BatteryWidget>();
		widget.SizeX = 2;
		widget.SizeZ = 1;
		widget.LEDS = new List<GameObject> { Layout.Child<MeshRenderer>(widget.gameObject, "LED").gameObject };
		widget.Batteries = new List<GameObject>();
		foreach (string battery in new[] { "DoubleA", "DCell" })
		{
			GameObject model = Layout.Child(widget.gameObject, battery);
			// Both battery models start inactive; Batteries keeps them in the order DoubleA,
			// DCell.
			model.SetActive(false);
			widget.Batteries.Add(model);
		}
		return widget;
	}

	public static IndicatorWidget Indicator()
	{
		IndicatorWidget widget = Layout.Prefab("IndicatorWidget").AddComponent<IndicatorWidget>();
		widget.SizeX = 2;
		widget.SizeZ = 1;
		widget.LightGlow = Layout.Child<MeshRenderer>(widget.gameObject, "LightGlow");
		widget.LabelText = Layout.Child<TextMeshPro>(widget.gameObject, "Label");
		widget.LEDOff = Layout.Child(widget.gameObject, "LEDOff");
		widget.LEDOn = Layout.Child(widget.gameObject, "LEDOn");
		return widget;
	}

	public static PortWidget Ports()
	{
		PortWidget widget = Layout.Prefab("PortWidget").AddComponent<PortWidget>();
		widget.SizeX = 2;
		widget.SizeZ = 1;
		widget.PortGroups = new List<GameObject>();
		// The first group holds four port types and the second two; PortGroups keeps the groups in
		// this order.
		PortWidget.PortType[][] groups =
		{
			new[] { PortWidget.PortType.DVI, PortWidget.PortType.PS2, PortWidget.PortType.RJ45, PortWidget.PortType.StereoRCA },
			new[] { PortWidget.PortType.Parallel, PortWidget.PortType.Serial }
		};
		foreach (PortWidget.PortType[] group in groups)
		{
			GameObject portGroup = Layout.Child(widget.gameObject, "PortGroup");
			foreach (PortWidget.PortType type in group)
			{
				// The child is found by the enum member's name, so PortType.DVI looks for "DVI",
				// and its Port is then set to that same type.
				Layout.Child<Port>(portGroup, type.ToString()).PortType = type;
			}
			widget.PortGroups.Add(portGroup);
		}
		return widget;
	}
}
