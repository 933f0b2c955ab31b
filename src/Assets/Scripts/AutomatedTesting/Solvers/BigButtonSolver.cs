/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class BigButtonSolver : AbstractSolver
	{
		public BigButtonSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
