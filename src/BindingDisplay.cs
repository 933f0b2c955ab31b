/*
 * Shows the current bindings of a list of named actions through one template ButtonCallout,
 * cloning it into a row when several gamepad icons are needed. SetPlayerActionSet, or Start once a
 * set is present, calls Refresh. Refresh destroys earlier clones, collects distinct icons for
 * gamepad-bound actions and distinct key names for the rest, then lays out the icons or writes the
 * key names as joined text. Refresh does nothing before Start has run, so a set assigned earlier
 * is applied in Start.
 */
using InControl;
using UnityEngine;
using System.Collections.Generic;
using log4net;

public class BindingDisplay : MonoBehaviour
{
	public ButtonCallout ButtonCallout;

	public string[] PlayerActions;

	public PlayerActionSet actionSet;

	/// <summary>
	/// Set in Start. Until then Refresh returns without acting.
	/// </summary>
	protected bool isInitialized;

	protected List<ButtonCallout.IconEnum> combinedIcons = new List<ButtonCallout.IconEnum>();

	protected List<string> combinedText = new List<string>();

	/// <summary>
	/// Callouts shown by the last Refresh. When icons were used this includes the template itself,
	/// which is never destroyed.
	/// </summary>
	protected List<ButtonCallout> buttonCallouts = new List<ButtonCallout>();

	protected float HorzSpacing = 0.1f;

	protected static ILog logger = LogManager.GetLogger(typeof(BindingDisplay));

	private void Start()
	{
		isInitialized = true;
		if(actionSet != null)
		{
			Refresh();
		}
	}

	public void SetPlayerActionSet(PlayerActionSet actionSet)
	{
		this.actionSet = actionSet;
		Refresh();
	}

	[ContextMenu("Refresh")]
	private void Refresh()
	{
		if(isInitialized)
		{
			combinedIcons.Clear();
			combinedText.Clear();
			for(int i = 0; i < buttonCallouts.Count; i++)
			{
				// The template is in the list too but must survive, because every later Refresh
				// reuses it.
				if(ButtonCallout != buttonCallouts[i])
				{
					UnityEngine.Object.Destroy(buttonCallouts[i].gameObject);
				}
			}
			buttonCallouts.Clear();
			if(actionSet != null && PlayerActions != null && PlayerActions.Length > 0)
			{
				for(int j = 0; j < PlayerActions.Length; j++)
				{
					PlayerAction playerActionFromSet = Assets.Scripts.Utility.BindingUtil.GetPlayerActionFromSet(PlayerActions[j], actionSet);
					// Actions with no bindings add nothing. If every action is like this, the
					// result is "<unbound>".
					if(playerActionFromSet.Bindings != null && playerActionFromSet.Bindings.Count > 0)
					{
						InputControlType inputControlType = Assets.Scripts.Utility.BindingUtil.GetInputControlType(playerActionFromSet, actionSet);
						// None means the binding is not a gamepad control, so the key
						// combination's text is used instead.
						if(inputControlType != InputControlType.None)
						{
							ButtonCallout.IconEnum iconForControl = ButtonCallout.GetIconForControl(inputControlType);
							if(iconForControl != ButtonCallout.IconEnum.None)
							{
								if(!combinedIcons.Contains(iconForControl))
								{
									combinedIcons.Add(iconForControl);
								}
							}
							else
							{
								logger.WarnFormat("No icon found for InputControlType {0}", inputControlType);
							}
						}
						else
						{
							string keyName = Assets.Scripts.Utility.BindingUtil.GetKeyCombo(playerActionFromSet, actionSet).ToString();
							// Shortens arrow keys, e.g. "Up Arrow" becomes "Up".
							keyName = keyName.Replace(" Arrow", string.Empty);
							if(!combinedText.Contains(keyName))
							{
								combinedText.Add(keyName);
							}
						}
					}
				}
				// Icons take precedence. If any action yields an icon, the collected key text is
				// not shown at all.
				if(combinedIcons.Count > 0)
				{
					buttonCallouts.Add(ButtonCallout);
					ButtonCallout.Set(combinedIcons[0]);
					for(int k = 1; k < combinedIcons.Count; k++)
					{
						// The first icon goes on the template. Each further icon gets a clone
						// parented to this object.
						ButtonCallout buttonCallout = UnityEngine.Object.Instantiate(ButtonCallout);
						buttonCallout.transform.parent = transform;
						// The k-th clone sits k template widths plus spacing along, so the icons
						// form one row with none on top of another.
						buttonCallout.transform.localPosition = ButtonCallout.transform.localPosition + new Vector3((ButtonCallout.GetSize().x + HorzSpacing) * k, 0f, 0f);
						buttonCallout.Set(combinedIcons[k]);
						buttonCallouts.Add(buttonCallout);
					}
				}
				else if(combinedText.Count > 0)
				{
					// Two actions bound to "W" and "Space" give "W, Space". Duplicate names were
					// already dropped above.
					ButtonCallout.SetAsText(string.Join(", ", combinedText.ToArray()));
				}
				else
				{
					ButtonCallout.SetAsText("<unbound>");
				}
			}
		}
	}
}
