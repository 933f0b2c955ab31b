/*
 * Inherits AbstractSolver unchanged, including the awake check for needy components.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class NeedyVentSolver : AbstractSolver
	{
		public NeedyVentSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
