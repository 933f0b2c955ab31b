using Assets.Scripts.Missions;
using Assets.Scripts.Setup;
using System.Collections;

namespace Assets.Scripts.AutomatedTesting.TestFixtures
{
	/// <summary>
	/// Runs the verification screen flow followed by the gamepad tutorial
	/// </summary>
	public class VerificationTestFixture : TestFixture
	{
		/// <summary>
		/// There is no [Setup] here because the test expects to begin in the Unlock state reached
		/// straight after the title screen; it does not work once the game has left that state.
		/// </summary>
		[Test]
		public IEnumerator TestVerificationUnlockThenGamepadTutorial()
		{
			// This is "setup"
			yield return defuseBot.WaitForState(SceneManager.State.Unlock);
			yield return defuseBot.HandleGameOverview();
			yield return defuseBot.HandleVerificationScreen();

			// This is the actual test
			yield return defuseBot.HandleGamepadTutorial();

			// Wait until we're back at the setup room. We could test for this instead if we wanted to.
			yield return defuseBot.WaitForState(SceneManager.State.Setup);
		}
	}
}
