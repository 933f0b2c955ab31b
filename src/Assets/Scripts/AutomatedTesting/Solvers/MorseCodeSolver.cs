/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class MorseCodeSolver : AbstractSolver
	{
		public MorseCodeSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
