using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the bomb's widgets in its widget area and answers the bomb-info queries that the widgets serve.
/// </summary>
public class WidgetManager : MonoBehaviour
{
	public List<Widget> WidgetPrefabs = new List<Widget>();

	protected List<Widget> widgets = new List<Widget>();

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WidgetManager));

	/// <summary>
	/// Makes count widgets from randomly chosen prefabs, side by side along the area, each initialised once it is
	/// placed so that it sees the widgets before it.
	/// </summary>
	public void SpawnWidgets(int count)
	{
		float offset = 0f;
		for (int i = 0; i < count && WidgetPrefabs.Count > 0; i++)
		{
			Widget widget = Instantiate(WidgetPrefabs[Random.Range(0, WidgetPrefabs.Count)], transform);
			widget.transform.localPosition = new Vector3(offset, 0f, 0f);
			offset += Widget.BaseSize.x * Mathf.Max(widget.SizeX, 1);
			widgets.Add(widget);
			widget.InitWidget(this);
		}
		logger.DebugFormat("Spawned {0} widgets", widgets.Count);
	}

	public List<Widget> GetWidgets()
	{
		return widgets;
	}

	/// <summary>
	/// Lights the widgets when the round starts.
	/// </summary>
	public void ActivateAllWidgets()
	{
		foreach (Widget widget in widgets)
		{
			widget.Activate();
		}
	}

	public List<string> GetWidgetQueryResponses(string queryKey, string queryInfo)
	{
		List<string> responses = new List<string>();
		foreach (Widget widget in widgets)
		{
			string response = widget.GetQueryResponse(queryKey, queryInfo);
			if (response != null)
			{
				responses.Add(response);
			}
		}
		return responses;
	}
}
