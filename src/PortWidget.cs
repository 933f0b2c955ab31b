/*
 * Gathers the ports under each port group on wake. On init, it hides them all, picks one group,
 * and shows each of that group's ports with even odds, recording the shown types in a flag set.
 * The ports query returns the names of the flags that are set.
 */
using UnityEngine;
using System.Collections.Generic;
using KMHelper;

public class PortWidget : Widget 
{
	/// <summary>
	/// Each value is its own bit, so several port types combine into one value with |.
	/// </summary>
	[System.Flags]
	public enum PortType
	{
		 DVI = 1,
		 Parallel = 2,
		 PS2 = 4,
		 RJ45 = 8,
		 Serial = 16,
		 StereoRCA = 32,
	}
	
	public List< GameObject > PortGroups;

	protected List< List< Port >> portsByGroup;
	protected PortType presentPorts = (PortType)0;
	
	protected static log4net.ILog logger = log4net.LogManager.GetLogger( typeof( PortWidget ) );

	public virtual void Awake()
	{
		CreateValidPortCombinations();
	}

	protected void CreateValidPortCombinations()
	{
		portsByGroup = new List<List<Port>>();

		foreach( var portGroup in PortGroups )
		{
			var ports = new List<Port>();
			foreach( var port in portGroup.GetComponentsInChildren< Port >() )
			{
				ports.Add( port );
			}
			portsByGroup.Add( ports );
		}
	}

	public override void InitWidget(WidgetManager widgetManager)
	{
		base.InitWidget(widgetManager);
		SetRandomState();
	}

	/// <summary>
	/// Can also be run from the inspector's context menu to reroll the ports in the editor.
	/// </summary>
	[ContextMenu( "Randomize Ports!" )]
	private void SetRandomState()
	{
		foreach( var portGroup in portsByGroup )
		{
			foreach( var port in portGroup )
			{
				port.gameObject.SetActive( false );
			}
		}

		// Requires PortGroups to hold at least one group.
		var selectedPortGroup = portsByGroup[ Random.Range( 0, portsByGroup.Count )];
		
		presentPorts = (PortType)0;
		foreach( var port in selectedPortGroup )
		{
			if( Random.value > 0.5f )
			{
				port.gameObject.SetActive( true );
				// Two shown ports of the same type set the same bit, so the set records which
				// types are present, not how many.
				presentPorts |= port.PortType;
			}
		}

		logger.DebugFormat( "Randomizing Port Widget: {0}", presentPorts );
	}

	public bool IsPortPresent(PortType port)
	{
		// True only when every bit of the argument is set. E.g. with DVI and PS2 present (5),
		// asking for PS2 gives 5 & 4 == 4, which is true.
		return (presentPorts & port) == port;
	}
	
	public override string GetQueryResponse(string queryKey, string queryInfo)
	{
		if (queryKey == KMBombInfo.QUERYKEY_GET_PORTS)
		{
			// Names are added in flag order, e.g. {"presentPorts":["DVI","PS2"]}.
			Dictionary<string, List<string>> resultDict = new Dictionary<string, List<string>>();
			List<string> presentPortsList = new List<string>();
			if (IsPortPresent(PortType.DVI))
			{
				presentPortsList.Add("DVI");
			}
			if (IsPortPresent(PortType.Parallel))
			{
				presentPortsList.Add("Parallel");
			}
			if (IsPortPresent(PortType.PS2))
			{
				presentPortsList.Add("PS2");
			}
			if (IsPortPresent(PortType.RJ45))
			{
				presentPortsList.Add("RJ45");
			}
			if (IsPortPresent(PortType.Serial))
			{
				presentPortsList.Add("Serial");
			}
			if (IsPortPresent(PortType.StereoRCA))
			{
				presentPortsList.Add("StereoRCA");
			}
			resultDict.Add("presentPorts", presentPortsList);
			string jsonResponse = Newtonsoft.Json.JsonConvert.SerializeObject(resultDict);
			return jsonResponse;
		}
		return null;
	}
}
