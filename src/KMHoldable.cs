using UnityEngine;

/// <summary>
/// The mod kit's holdable: an object the player can pick up, with the controller axes and buttons it may read.
/// </summary>
public class KMHoldable : MonoBehaviour
{
	public enum HoldableAvailabilityEnum
	{
		ClipboardOnly,
		GameplayOnly,
		ClipboardAndGameplay
	}

	public enum AxisEnum
	{
		X,
		Y,
		XY_Grip,
		Z_Trigger
	}

	public enum ButtonEnum
	{
		Three,
		Four,
		TouchPadClick
	}

	public HoldableAvailabilityEnum HoldableAvailability;
}
