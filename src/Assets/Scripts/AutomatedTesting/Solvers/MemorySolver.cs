/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class MemorySolver : AbstractSolver
	{
		public MemorySolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
