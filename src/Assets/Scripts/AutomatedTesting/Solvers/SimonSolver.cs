/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class SimonSolver : AbstractSolver
	{
		public SimonSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
