namespace Assets.Scripts.Missions
{
	/// <summary>
	/// The kinds of bomb components; Mod is a mod's module.
	/// </summary>
	public enum ComponentTypeEnum
	{
		Wires,
		BigButton,
		Keypad,
		Simon,
		WhosOnFirst,
		Memory,
		Morse,
		Venn,
		WireSequence,
		Maze,
		Password,
		NeedyVentGas,
		NeedyCapacitor,
		NeedyKnob,
		Mod
	}
}
