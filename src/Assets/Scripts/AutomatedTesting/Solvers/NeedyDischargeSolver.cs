/*
 * Inherits AbstractSolver unchanged, including the awake check for needy components.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class NeedyDischargeSolver : AbstractSolver
	{
		public NeedyDischargeSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
