/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class MazeSolver : AbstractSolver
	{
		public MazeSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
