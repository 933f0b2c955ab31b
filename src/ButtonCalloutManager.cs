using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds the icon material of each gamepad button that ButtonCallout shows.
/// </summary>
public class ButtonCalloutManager : MonoBehaviour
{
	public static ButtonCalloutManager Instance { get; private set; }

	public Material IconButton_A;

	public Material IconButton_B;

	public Material IconButton_X;

	public Material IconButton_Y;

	public Material IconButton_Start;

	public Material IconButton_Back;

	public Material Icon_DPad;

	public Material Icon_LeftStick;

	public Material Icon_RightStick;

	public Material Icon_LeftBumper;

	public Material Icon_RightBumper;

	public Material Icon_LeftTrigger;

	public Material Icon_RightTrigger;

	private void Awake()
	{
		Instance = this;
		// There is no icon art here: each unassigned icon gets a placeholder material of its name.
		foreach(FieldInfo field in GetType().GetFields())
		{
			if(field.FieldType == typeof(Material) && field.GetValue(this) == null)
			{
				field.SetValue(this, new Material(field.Name));
			}
		}
	}
}
