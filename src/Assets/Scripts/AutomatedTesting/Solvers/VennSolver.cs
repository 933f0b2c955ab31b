/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class VennSolver : AbstractSolver
	{
		public VennSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
