/*
 * Uses AbstractSolver's readiness check and solve step unchanged.
 */
namespace Assets.Scripts.AutomatedTesting.Solvers
{
	public class KeypadSolver : AbstractSolver
	{
		public KeypadSolver(DefuseBot bot) : base(bot)
		{
		}
	}
}
