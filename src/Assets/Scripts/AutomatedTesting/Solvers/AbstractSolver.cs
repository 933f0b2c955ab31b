using System.Collections;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
	/// <summary>
	/// Solves a kind of bomb component a step at a time through the defuse bot: each step presses the right button of
	/// the module's current stage. A needy module is ready only while it is awake.
	/// </summary>
	public abstract class AbstractSolver
	{
		protected DefuseBot bot;

		public AbstractSolver(DefuseBot bot)
		{
			this.bot = bot;
		}

		public virtual bool CanBeInterrupted()
		{
			return true;
		}

		public virtual bool IsReadyToBeSolved(BombComponent component)
		{
			NeedyComponent needy = component as NeedyComponent;
			return needy == null || needy.IsAwake;
		}

		public virtual IEnumerator PerformSolveStep(BombComponent component)
		{
			yield return bot.ChangeToAndSelect(component.GetComponent<ModulePuzzle>().RightButton);
		}
	}
}
