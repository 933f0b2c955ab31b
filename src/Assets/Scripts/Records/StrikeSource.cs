namespace Assets.Scripts.Records
{
	/// <summary>
	/// A strike made in the round.
	/// </summary>
	public class StrikeSource
	{
	}
}
