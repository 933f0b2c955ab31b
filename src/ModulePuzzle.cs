// Stand-in for the bomb modules' puzzles, which this source does not hold: each kind of module has a few buttons and one right button per stage, drawn from the bomb's seed; a wrong press is a strike.
using Assets.Scripts.Missions;
using UnityEngine;

public class ModulePuzzle : MonoBehaviour
{
	public Selectable[] Buttons;
	public int Stages = 1;

	protected int[] answers;
	protected int stage;

	/// <summary>
	/// The layout of a module of the kind: its component, and its buttons in one row as its Selectable's children.
	/// </summary>
	public static BombComponent CreatePrefab(ComponentTypeEnum type)
	{
		GameObject go = Layout.Prefab(type.ToString());
		bool needy = type >= ComponentTypeEnum.NeedyVentGas;
		BombComponent component = needy ? go.AddComponent<NeedyComponent>() : go.AddComponent<BombComponent>();
		component.ComponentType = type;
		ModulePuzzle puzzle = go.AddComponent<ModulePuzzle>();
		puzzle.Stages = needy ? 1 : 1 + (int)type % 3;
		puzzle.Buttons = new Selectable[2 + (int)type % 4];
		for (int i = 0; i < puzzle.Buttons.Length; i++)
		{
			puzzle.Buttons[i] = Layout.Child<Selectable>(go, "Button" + i);
		}
		Selectable selectable = go.AddComponent<Selectable>();
		selectable.Children = puzzle.Buttons;
		selectable.ChildRowLength = puzzle.Buttons.Length;
		selectable.Init();
		return component;
	}

	public Selectable RightButton
	{
		get { return Buttons[answers[stage]]; }
	}

	public void Init(System.Random random)
	{
		answers = new int[Stages];
		for (int i = 0; i < Stages; i++)
		{
			answers[i] = random.Next(Buttons.Length);
		}
		for (int i = 0; i < Buttons.Length; i++)
		{
			int button = i;
			Buttons[i].OnInteract = () =>
			{
				Press(button);
				return false;
			};
		}
	}

	public void Press(int button)
	{
		BombComponent component = GetComponent<BombComponent>();
		if (button != answers[stage])
		{
			component.HandleStrike();
			return;
		}
		stage = (stage + 1) % Stages;
		if (stage == 0)
		{
			component.HandlePass();
		}
	}
}
