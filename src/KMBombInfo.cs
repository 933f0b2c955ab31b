using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mod kit's view of the bomb a module sits on: its widgets answer queries by key.
/// </summary>
public class KMBombInfo : MonoBehaviour
{
	public static string QUERYKEY_GET_BATTERIES = "batteries";
	public static string QUERYKEY_GET_INDICATOR = "indicator";
	public static string QUERYKEY_GET_PORTS = "ports";

	/// <summary>
	/// Each widget's JSON answer to the key, from the widget manager of the bomb this sits on.
	/// </summary>
	public List<string> QueryWidgets(string queryKey, string queryInfo)
	{
		WidgetManager widgetManager = transform.root.GetComponentInChildren<WidgetManager>();
		return widgetManager == null ? new List<string>() : widgetManager.GetWidgetQueryResponses(queryKey, queryInfo);
	}
}
