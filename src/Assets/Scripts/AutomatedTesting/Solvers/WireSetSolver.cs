/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class WireSetSolver : AbstractSolver
	{
		public WireSetSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
