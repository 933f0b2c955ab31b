using System;
using UnityEngine;

/// <summary>
/// An object in the room that the player picks up by selecting it and puts down by backing out of it; held, it
/// turns with the rotate actions.
/// </summary>
public class FloatingHoldable : MonoBehaviour
{
	/// <summary>
	/// Degrees a second that a full rotate input turns the holdable.
	/// </summary>
	public float TurnSpeed = 180f;

	public bool IsHeld { get; protected set; }

	/// <summary>
	/// Raised after each turn, with the holdable's new rotation.
	/// </summary>
	public Action<Quaternion> OnTurned;

	protected Vector3 restPosition;
	protected Quaternion restRotation;

	public void PickUp()
	{
		restPosition = transform.localPosition;
		restRotation = transform.localRotation;
		IsHeld = true;
	}

	public void PutDown()
	{
		transform.localPosition = restPosition;
		transform.localRotation = restRotation;
		IsHeld = false;
	}

	public void Turn(float horizontal, float vertical)
	{
		float step = TurnSpeed * Time.deltaTime;
		transform.localRotation = Quaternion.Euler(vertical * step, -horizontal * step, 0f) * transform.localRotation;
		if (OnTurned != null)
		{
			OnTurned(transform.localRotation);
		}
	}
}
