/*
 * Picks one battery model at random on wake and shows it with its lights off. Activate turns the
 * lights on, and the batteries query is answered with the count that the picked model stands for.
 */
using System.Collections.Generic;
using UnityEngine;
using KMHelper;

public class BatteryWidget : Widget
{
	public enum BatteryTypeEnum
	{
		DoubleA,
		DCell
	}

	public List<GameObject> LEDS;

	public List<GameObject> Batteries;

	protected BatteryTypeEnum batteryType;

	void Awake()
	{
		// The upper bound is exclusive, so the pick always indexes Batteries directly. This relies
		// on Batteries listing its models in enum order, e.g. index 1 is DCell and counts as one
		// battery.
		batteryType = (BatteryTypeEnum)Random.Range(0, Batteries.Count);
		Batteries[(int)batteryType].SetActive(true);

		foreach (GameObject led in LEDS)
		{
			if (led.GetComponent<MeshRenderer>() != null)
			{
				led.GetComponent<MeshRenderer>().enabled = false;
			}
		}

		logger.DebugFormat("Randomizing Battery Widget: {0}", GetNumberOfBatteries());
	}
	public int GetNumberOfBatteries()
	{
		switch(batteryType)
		{
		case BatteryTypeEnum.DoubleA:
			return 2;
		case BatteryTypeEnum.DCell:
			return 1;
		default:
			// Reached only if batteryType holds neither named value.
			return 0;
		}
	}

	public override void Activate()
	{
		foreach (GameObject led in LEDS)
		{
			if (led.GetComponent<MeshRenderer>() != null)
			{
				led.GetComponent<MeshRenderer>().enabled = true;
			}
		}
	}

	public override string GetQueryResponse(string queryKey, string queryInfo)
	{
		if (queryKey == KMBombInfo.QUERYKEY_GET_BATTERIES)
		{
			Dictionary<string, int> resultDict = new Dictionary<string, int>();
			resultDict.Add("numbatteries", GetNumberOfBatteries());
			// Produces a one-key JSON object, e.g. {"numbatteries":2} for DoubleA.
			string jsonResponse = Newtonsoft.Json.JsonConvert.SerializeObject(resultDict);
			return jsonResponse;
		}

		return null;
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(BatteryWidget));
}
