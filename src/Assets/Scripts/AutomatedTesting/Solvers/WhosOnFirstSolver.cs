/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class WhosOnFirstSolver : AbstractSolver
	{
		public WhosOnFirstSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
