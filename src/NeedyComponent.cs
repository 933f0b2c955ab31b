using UnityEngine;

/// <summary>
/// A module that is never solved: from the round's start it sleeps, then wakes and counts down; its right press puts
/// it back to sleep, and running out of time is a strike.
/// </summary>
public class NeedyComponent : BombComponent
{
	public float SleepTime = 2f;
	public float CountdownTime = 30f;

	public bool IsAwake { get; protected set; }

	protected bool isActive;
	protected float timeLeft;

	public override bool IsSolvable
	{
		get { return false; }
	}

	public override void Activate()
	{
		isActive = true;
		timeLeft = SleepTime;
	}

	private void Update()
	{
		if (!isActive || Bomb.IsRoundOver)
		{
			return;
		}
		timeLeft -= Time.deltaTime;
		if (timeLeft > 0f)
		{
			return;
		}
		if (IsAwake)
		{
			HandleStrike();
			Sleep();
		}
		else
		{
			IsAwake = true;
			timeLeft = CountdownTime;
		}
	}

	public override void HandlePass()
	{
		if (IsAwake)
		{
			Sleep();
		}
	}

	public override void HandleStrike()
	{
		if (IsAwake)
		{
			base.HandleStrike();
		}
	}

	protected void Sleep()
	{
		IsAwake = false;
		timeLeft = SleepTime;
	}
}
