/*
 * Gives each indicator a label that the widget manager's other indicators do not already use, plus
 * a random lit state. The lit state stays hidden until activation, and both values are reported in
 * answer to the indicator query.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using KMHelper;

public class IndicatorWidget : Widget
{
	public static List<string> Labels = new List<string>
	{
		"SND",
		"CLR",
		"CAR",
		"IND",
		"FRQ",
		"SIG",
		"NSA",
		"MSA",
		"TRN",
		"BOB",
		"FRK"
	};


	public Renderer LightGlow;
	public TextMeshPro LabelText;
	public GameObject LEDOff;
	public GameObject LEDOn;

	public bool On { get; protected set; }
	public string Label { get; protected set; }

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(IndicatorWidget));

	public override void InitWidget(WidgetManager widgetManager)
	{
		// Works on a copy, so removing used labels never alters the shared static list.
		List<string> possibleLabels = new List<string>(Labels);
		List<string> existingLabels = WidgetHelpers.GetIndicatorLabels(widgetManager);
		foreach(string label in existingLabels)
		{
			if (possibleLabels.Contains(label))
			{
				possibleLabels.Remove(label);
			}
		}


		if (possibleLabels.Count > 0)
		{
			Label = possibleLabels[Random.Range(0, possibleLabels.Count)];
		}
		else
		{
			// Once every listed label is taken, each further indicator falls back to this same
			// label.
			Label = "NLL";
		}
		// The LED shows off until Activate applies On.
		SetLED(false);
		LabelText.text = Label;
		// Random.value lies between 0 and 1, so about 60 percent of indicators come out lit.
		On = (Random.value > 0.4f);
		logger.DebugFormat("Randomizing Indicator Widget: {0} {1}", On ? "lit" : "unlit", Label);
	}

	protected void SetLED( bool on )
	{
		LEDOff.SetActive( !on );
		LEDOn.SetActive( on );
		LightGlow.enabled = on;
	}

	public override void Activate()
	{
		SetLED( On );
	}

	public override string GetQueryResponse(string queryKey, string queryInfo)
	{
		if (queryKey == KMBombInfo.QUERYKEY_GET_INDICATOR)
		{
			Dictionary<string, string> resultDict = new Dictionary<string, string>();
			resultDict.Add("label", Label);
			// String concatenation gives "True" or "False", so the state is stored as text, e.g.
			// {"label":"CAR","on":"True"}.
			resultDict.Add("on", "" + On);
			string jsonResponse = Newtonsoft.Json.JsonConvert.SerializeObject(resultDict);
			return jsonResponse;
		}

		return null;
	}
}
