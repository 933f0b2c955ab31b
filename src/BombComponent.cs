using Assets.Scripts.Missions;
using UnityEngine;

/// <summary>
/// A part of the bomb that takes a place on one of its faces: a module, or the area that holds widgets.
/// </summary>
public class BombComponent : MonoBehaviour
{
	public ComponentTypeEnum ComponentType = ComponentTypeEnum.Mod;

	public Bomb Bomb;

	public virtual bool IsSolvable
	{
		get { return true; }
	}

	public bool IsSolved { get; protected set; }

	/// <summary>
	/// Called as the round starts.
	/// </summary>
	public virtual void Activate()
	{
	}

	public virtual void HandlePass()
	{
		if (!IsSolved)
		{
			IsSolved = true;
			Bomb.OnPass(this);
		}
	}

	public virtual void HandleStrike()
	{
		if (!IsSolved)
		{
			Bomb.OnStrike(this);
		}
	}
}
