/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class WireSequenceSolver : AbstractSolver
	{
		public WireSequenceSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
