namespace Assets.Scripts.Records
{
	public enum GameResultEnum
	{
		/// <summary>
		/// Defused is zero, the default value of this enum.
		/// </summary>
		Defused,
		Exploded
	}
}
