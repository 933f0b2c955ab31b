using System.Collections.Generic;

namespace KMHelper
{
	public class WidgetHelpers
	{
		/// <summary>
		/// The labels of the indicators already placed by the manager; one still being set up has none yet.
		/// </summary>
		public static List<string> GetIndicatorLabels(WidgetManager widgetManager)
		{
			List<string> labels = new List<string>();
			foreach (Widget widget in widgetManager.GetWidgets())
			{
				IndicatorWidget indicator = widget as IndicatorWidget;
				if (indicator != null && indicator.Label != null)
				{
					labels.Add(indicator.Label);
				}
			}
			return labels;
		}
	}
}
