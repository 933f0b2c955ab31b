/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class PasswordSolver : AbstractSolver
	{
		public PasswordSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
