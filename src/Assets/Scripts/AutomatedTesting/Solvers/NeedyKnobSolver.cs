/*
 * Inherits AbstractSolver unchanged, including the awake check for needy components.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class NeedyKnobSolver : AbstractSolver
	{
		public NeedyKnobSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
