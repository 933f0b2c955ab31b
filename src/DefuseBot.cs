/*
 * Drives the game through a virtual gamepad so an automated run can go from the title screen to
 * the setup room, start a freeplay or binder mission, solve the bomb, and clear the unlock
 * screens. High-level coroutines break each goal into navigation steps: pick up a holdable, rotate
 * to a face, move the highlight by grid coordinates, then select. After every step they re-read
 * the current selectable, and every press passes through DoAction, which first forces the input
 * manager back onto the virtual device. Solving each component is handed to solvers keyed by
 * component type; all are built in Awake and given this bot. StartMission must set
 * currentMissionData before SetBombSeed reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.AutomatedTesting.Solvers;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using InControl;
using UnityEngine;

/// <summary>
/// Unity component whose action bindings and solver table exist from Awake, while the virtual
/// gamepad exists only between OnEnable and OnDisable, so the coroutines below are meant to run
/// while the component is enabled.
/// </summary>
public class DefuseBot : MonoBehaviour
{
    /// <summary>
    /// Named per game object in Awake, so several bots in one scene write to separate loggers.
    /// </summary>
    protected log4net.ILog logger;
    /// <summary>
    /// A fresh device is created and attached on each enable; every press and release in this class
    /// is sent through it.
    /// </summary>
    protected KTVirtualGamepadDevice virtualDevice;
    /// <summary>
    /// Action set whose default bindings tie each defuser action to a gamepad control; the same
    /// action objects are handed to the virtual device to press.
    /// </summary>
    protected DefuserActions actions;
    /// <summary>
    /// One solver per supported component type; a component whose type has no entry here is never
    /// chosen by GetComponentToSolve.
    /// </summary>
    protected System.Collections.Generic.Dictionary<ComponentTypeEnum, AbstractSolver> solvers;
    /// <summary>
    /// Stays null until StartMission stores the mission; SolveBomb checks for null before recording
    /// the seed, but SetBombSeed does not.
    /// </summary>
    protected TestMissionData currentMissionData;
    protected int waitFrames;
    /// <summary>
    /// The component SolveBomb last chose; GetComponentToSolve keeps returning it while it is
    /// unsolved and its solver reports it cannot be interrupted.
    /// </summary>
    protected BombComponent currentComponent;
    /// <summary>
    /// False until the first takeover, so only later takeovers are logged as warnings about
    /// interrupted input.
    /// </summary>
    protected bool hasAssumedControl;

	private void Awake()
	{
        logger = log4net.LogManager.GetLogger(string.Format("DefuseBot-{0}", gameObject.name));
        actions = new DefuserActions();
        // D-pad moves the highlight, the right stick rotates the held object, and the two face
        // buttons select and deselect.
        actions.ChangeSelectionLeft.AddDefaultBinding(InControl.InputControlType.DPadLeft);
        actions.ChangeSelectionUp.AddDefaultBinding(InControl.InputControlType.DPadUp);
        actions.ChangeSelectionRight.AddDefaultBinding(InControl.InputControlType.DPadRight);
        actions.ChangeSelectionDown.AddDefaultBinding(InControl.InputControlType.DPadDown);
        actions.RotateLeft.AddDefaultBinding(InControl.InputControlType.RightStickLeft);
        actions.RotateUp.AddDefaultBinding(InControl.InputControlType.RightStickUp);
        actions.RotateRight.AddDefaultBinding(InControl.InputControlType.RightStickRight);
        actions.RotateDown.AddDefaultBinding(InControl.InputControlType.RightStickDown);
        actions.Select.AddDefaultBinding(InControl.InputControlType.Action1);
        actions.Deselect.AddDefaultBinding(InControl.InputControlType.Action2);

        // Dictionary.Add throws on a duplicate key, so each component type may be registered only
        // once.
        solvers = new System.Collections.Generic.Dictionary<ComponentTypeEnum, AbstractSolver>();
        solvers.Add(ComponentTypeEnum.BigButton, new BigButtonSolver(this));
        solvers.Add(ComponentTypeEnum.Keypad, new KeypadSolver(this));
        solvers.Add(ComponentTypeEnum.Maze, new MazeSolver(this));
        solvers.Add(ComponentTypeEnum.Memory, new MemorySolver(this));
        solvers.Add(ComponentTypeEnum.Morse, new MorseCodeSolver(this));
        solvers.Add(ComponentTypeEnum.Password, new PasswordSolver(this));
        solvers.Add(ComponentTypeEnum.Simon, new SimonSolver(this));
        solvers.Add(ComponentTypeEnum.Venn, new VennSolver(this));
        solvers.Add(ComponentTypeEnum.WhosOnFirst, new WhosOnFirstSolver(this));
        solvers.Add(ComponentTypeEnum.WireSequence, new WireSequenceSolver(this));
        solvers.Add(ComponentTypeEnum.Wires, new WireSetSolver(this));
        solvers.Add(ComponentTypeEnum.NeedyCapacitor, new NeedyDischargeSolver(this));
        solvers.Add(ComponentTypeEnum.NeedyKnob, new NeedyKnobSolver(this));
        solvers.Add(ComponentTypeEnum.NeedyVentGas, new NeedyVentSolver(this));

        // Frame rate is no longer tied to the display refresh; since every press waits two frames,
        // more frames per second means faster runs.
        QualitySettings.vSyncCount = 0; // Needed for much faster running
    }

    private void OnEnable()
    {
        virtualDevice = new KTVirtualGamepadDevice();
        // Attaching makes the device known to InControl, which EnsureGamepadControl relies on when
        // it makes this device the current one.
        InputManager.AttachDevice(virtualDevice);
    }

    private void OnDisable()
    {
        // Detaching on disable keeps a stale virtual device from remaining attached after the bot
        // stops.
        InputManager.DetachDevice(virtualDevice);
    }

    /// <summary>
    /// Called before every press so that input from a real controller or keyboard cannot leave the
    /// bot's presses going nowhere.
    /// </summary>
    private void EnsureGamepadControl()
    {
        // Control is reclaimed if any of three checks fails: the game's current device is not the
        // virtual one, the control type is not gamepad, or InControl's active device differs from
        // the game's current device.
        if (KTInputManager.CurrentDevice != virtualDevice ||
            KTInputManager.Instance.CurrentControlType != ControlType.Gamepad ||
            InputManager.ActiveDevice != KTInputManager.CurrentDevice)
        {
            // The first takeover is expected and silent; any later one means something else
            // grabbed input in the middle of a run.
            if (hasAssumedControl)
            {
                logger.WarnFormat("DefuseBot had to wrestle control back from {0} ({1})! Mistakes are possible since input has been interrupted!", KTInputManager.Instance.CurrentControlType, KTInputManager.CurrentDevice == null ? "null" : KTInputManager.CurrentDevice.Name);
            }
            KTInputManager.Instance.SetControlType(ControlType.Gamepad, false);
            KTInputManager.Instance.SetCurrentDevice(virtualDevice);
            hasAssumedControl = true;
        }
    }

    /// <summary>
    /// Precondition: currentMissionData is set. The seed is written to GameplayState before the
    /// start button is pressed, so the bomb that is then generated can pick it up.
    /// </summary>
    protected void SetBombSeed()
    {
        if (currentMissionData.OverrideBombSeed)
        {
            GameplayState.BombSeedToUse = currentMissionData.RequestedBombSeed;
        }
        else
        {
            // -1 is written whenever the mission does not ask to override the seed.
            GameplayState.BombSeedToUse = -1;
        }
    }
    
	/// <summary>
	/// Chooses the next target in a fixed priority order: the current component if its solver
	/// refuses interruption, then any needy component that is ready, then an unsolved regular
	/// component, preferring the face that is currently highlighted. Returns null when nothing is
	/// ready.
	/// </summary>
	private BombComponent GetComponentToSolve(Bomb bomb)
	{
        // The solvers lookup cannot miss here because currentComponent is only ever a component
        // that passed CanBeSolved, which requires a registered type.
        if (currentComponent != null && !currentComponent.IsSolved && !solvers[currentComponent.ComponentType].CanBeInterrupted())
        {
            return currentComponent;
        }

        // Needy components are not solvable in the IsSolvable sense, so the filter is only that
        // their solver is ready; they come ahead of every regular component.
        var needyComponents = bomb.BombComponents.Where(component => !component.IsSolvable && CanBeSolved(component));
        if (needyComponents.Count() > 0)
        {
            return needyComponents.First();
        }

		var regularComponents = bomb.BombComponents.Where(component => component.IsSolvable && !component.IsSolved && CanBeSolved(component));
		if (regularComponents.Count() > 0)
		{
			// For minor efficiency, if we're in a face, try those components first
			Selectable selectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
			// Finds the component, if any, that contains the current highlight, to decide which
			// face the bot is on.
			BombComponent parentBombComponent = selectable.GetComponentInParent<BombComponent>();
			if (parentBombComponent != null)
			{
                BombFace parentBombFace = GetBombFaceForBombComponent(parentBombComponent);
                if (parentBombFace != null)
                {
                    List<BombComponent> inSameFace = regularComponents.ToList();
                    // Sorting by face name makes the choice deterministic. For example, with faces
                    // named A and B and the highlight on B, the first B component in this list is
                    // returned; if B has none left, the first A component is returned.
                    inSameFace.Sort((c1, c2) => GetBombFaceForBombComponent(c1).name.CompareTo(GetBombFaceForBombComponent(c2).name));

                    for (int i = 0; i < inSameFace.Count; i++)
                    {
                        if (GetBombFaceForBombComponent(inSameFace[i]).name.Equals(parentBombFace.name))
                        {
                            return inSameFace[i];
                        }
                    }

                    // To make things consistent, grab the first by sorted face name if there is nothing in our face.
                    // This makes the time is takes seem more predictable to the user.
                    return inSameFace[0];
                }
			}
			
			// Reached when the highlight is not inside a component or that component has no face;
			// falls back to the filter's first match.
			return regularComponents.First();
		}

        return null;
	}

    /// <summary>
    /// Goes from the component's Selectable to its parent selectable and then up the hierarchy to
    /// the nearest BombFace.
    /// </summary>
    protected BombFace GetBombFaceForBombComponent(BombComponent component)
    {
        return component.GetComponent<Selectable>().Parent.GetComponentInParent<BombFace>();
    }
    
    /// <summary>
    /// Loops until the highlight is inside the desired component, judged by the BombComponent above
    /// the current selectable's parent. Each pass makes one move based on the level the highlight
    /// is at, then re-reads the selection.
    /// </summary>
    protected IEnumerator SelectComponent(BombComponent desiredComponent)
	{
        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
		BombComponent parentBombComponent = currentSelectable == null ? null : currentSelectable.Parent.gameObject.GetComponentInParent<BombComponent>();
		while (parentBombComponent != desiredComponent)
		{
			Selectable desiredSelectable = desiredComponent.GetComponent<Selectable>();
			// The component itself is highlighted but not yet entered, so Select drills into it.
			if (currentSelectable == desiredSelectable)
			{
				yield return Select();
			}
			else
			{
				// Three levels are told apart: the highlight is a face, the highlight is a
				// component on a face, or the highlight is deeper inside some component.
				bool currentSelectableIsBombFace = currentSelectable.GetComponent<BombFace>() != null;
				bool parentSelectableIsBombFace = currentSelectable.Parent.GetComponent<BombFace>() != null;
				if (currentSelectableIsBombFace)
				{
					yield return ChangeToFace(GetBombFaceForBombComponent(desiredComponent));
				}
				else if (parentSelectableIsBombFace)
				{
					// A component on another face can only be reached by rotating; on the same
					// face the highlight moves by the target's grid coordinates.
					if (currentSelectable.Parent != desiredSelectable.Parent)
					{
						yield return ChangeToFace(GetBombFaceForBombComponent(desiredComponent));
					}
					else
					{
						yield return ChangeSelectionTo(desiredSelectable.x, desiredSelectable.y);
					}
				}
				else
				{
					// Inside some other component's children, deselecting backs out one level
					// before the next pass.
					yield return LetGo();
				}
			}
			// Re-read after every step, because a press may not land where expected and the loop
			// must decide again from the real state.
			currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
			parentBombComponent = currentSelectable == null ? null : currentSelectable.Parent.gameObject.GetComponentInParent<BombComponent>();
		}
	}

    /// <summary>
    /// Unregistered types return false, so they are never picked or indexed in solvers.
    /// </summary>
    private bool CanBeSolved(BombComponent component)
    {
        if (solvers.ContainsKey(component.ComponentType))
        {
            return solvers[component.ComponentType].IsReadyToBeSolved(component);
        }
        return false;
    }

    /// <summary>
    /// Each pass makes at most one horizontal and one vertical press, with x growing rightward and
    /// y growing downward. For example, from (2,0) to (0,1), the first pass presses Left to reach
    /// (1,0) and Down to reach (1,1), and the second pass presses Left to reach (0,1) and stops,
    /// provided each press moves one cell.
    /// </summary>
    public IEnumerator ChangeSelectionTo(int desiredX, int desiredY)
    {
        logger.DebugFormat("ChangeSelectionTo: {0},{1}", desiredX, desiredY);
        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        while (currentSelectable.x != desiredX || currentSelectable.y != desiredY)
        {
            if (currentSelectable.x > desiredX)
            {
                yield return ChangeSelectionLeft();
            }
            else if (currentSelectable.x < desiredX)
            {
                yield return ChangeSelectionRight();
            }
            // Re-read between the two axes so the vertical decision uses the position after the
            // horizontal press.
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();

            if (currentSelectable.y > desiredY)
            {
                yield return ChangeSelectionUp();
            }
            else if (currentSelectable.y < desiredY)
            {
                yield return ChangeSelectionDown();
            }
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        }
    }

    /// <summary>
    /// Helper used by most menu and device steps: move the highlight onto the target, then press
    /// Select once.
    /// </summary>
    public IEnumerator ChangeToAndSelect(Selectable desiredSelectable)
    {
        yield return ChangeSelectionTo(desiredSelectable.x, desiredSelectable.y);
        yield return Select();
    }

	protected IEnumerator RotateLeft()
	{
		yield return DoAction(actions.RotateLeft);
	}

    /// <summary>
    /// Holds RotateLeft until a highlighted component lies on the target face, then releases it.
    /// currentFace is only updated while the highlight is inside a component, so it keeps its last
    /// value otherwise.
    /// </summary>
    protected IEnumerator ChangeToFace(BombFace targetFace)
    {
        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        BombComponent currentBombComponent = currentSelectable.GetComponentInParent<BombComponent>();
        BombFace currentFace = null;
        if (currentBombComponent != null)
        {
            currentFace = GetBombFaceForBombComponent(currentBombComponent);
        }
        while (currentFace != targetFace)
        {
            // hold=true keeps the rotation going across passes; it stays held until the
            // ClearAction below releases it.
            yield return DoAction(actions.RotateLeft, true);
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            currentBombComponent = currentSelectable.GetComponentInParent<BombComponent>();
            if (currentBombComponent != null)
            {
                currentFace = GetBombFaceForBombComponent(currentBombComponent);
            }
        }
        // Without this release the bomb would keep rotating after the target face was reached.
        yield return ClearAction(actions.RotateLeft);
    }

	protected IEnumerator LetGo()
	{
		// Deselect backs the highlight out one level or drops the held object.
		yield return DoAction(actions.Deselect);
	}

    public IEnumerator Select()
    {
        // Logs the name of the selectable about to be pressed, or None.
        logger.DebugFormat("Select: {0}", KTInputManager.Instance.GetCurrentSelectable() == null ? "None" : KTInputManager.Instance.GetCurrentSelectable().name);
        yield return DoAction(actions.Select);
    }

    public IEnumerator SelectAndHold()
    {
        // The press stays down until ReleaseHeldSelection clears it.
        yield return DoAction(actions.Select, true);
    }

    public IEnumerator ReleaseHeldSelection()
    {
        yield return ClearAction(actions.Select);
    }

    protected IEnumerator ChangeSelectionLeft()
	{
		yield return DoAction(actions.ChangeSelectionLeft);
	}

	protected IEnumerator ChangeSelectionRight()
	{
		yield return DoAction(actions.ChangeSelectionRight);
	}

	protected IEnumerator ChangeSelectionUp()
	{
		yield return DoAction(actions.ChangeSelectionUp);
	}

	protected IEnumerator ChangeSelectionDown()
	{
		yield return DoAction(actions.ChangeSelectionDown);
	}

	/// <summary>
	/// Shorthand for a single tap, with hold false.
	/// </summary>
	protected IEnumerator DoAction(InControl.PlayerAction action)
	{
        yield return DoAction(action, false);
	}
	/// <summary>
	/// Every press passes through here: reclaim input, send the action to the virtual device, then
	/// wait two end-of-frame points so the game can process the press before the caller re-reads
	/// the selection.
	/// </summary>
	protected IEnumerator DoAction(InControl.PlayerAction action, bool hold)
	{
        logger.DebugFormat("DoAction: {0} (held={1})", action.Name, hold);
        EnsureGamepadControl();
        virtualDevice.DoAction(action, hold);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
	}

    /// <summary>
    /// Releases an action held by DoAction with hold set. Unlike DoAction it does not reclaim
    /// control first, and it waits the same two frames.
    /// </summary>
    protected IEnumerator ClearAction(InControl.PlayerAction action)
    {
        logger.DebugFormat("ClearAction: {0}", action.Name);
        virtualDevice.ClearAction(action);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// A missing SceneManager is taken to mean the title screen is still up, and Select dismisses
    /// it.
    /// </summary>
    protected IEnumerator SkipTitleScreen()
    {
        if (SceneManager.Instance == null)
        {
            yield return Select();
        }
    }

    /// <summary>
    /// Steps through scene states until Setup is reached. Each pass handles the current state with
    /// one action or a one-frame wait, and it does not time out.
    /// </summary>
    public IEnumerator GoToSetupRoom()
    {
        logger.Debug("GoToSetupRoom");
        while (SceneManager.Instance == null || SceneManager.Instance.CurrentState != SceneManager.State.Setup)
        {
            if (SceneManager.Instance == null)
            {
                yield return SkipTitleScreen();
            }
            else if (SceneManager.Instance.CurrentState == SceneManager.State.PostGame)
            {
                Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
                if (currentSelectable != null)
                {
                    // In PostGame the highlight is moved to grid position (0,0) before Select is
                    // pressed; a missing selectable means the screen is not ready yet, so the bot
                    // waits a frame.
                    if (currentSelectable.x != 0)
                    {
                        yield return ChangeSelectionTo(0, 0);
                    }
                    else
                    {
                        yield return Select();
                    }
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            else if (SceneManager.Instance.CurrentState == SceneManager.State.Setup)
            {
                // Do nothing, we want to break the loop
            }
            else if (SceneManager.Instance.CurrentState == SceneManager.State.Transitioning)
            {
                // Scene changes are waited out one frame at a time.
                yield return new WaitForEndOfFrame();
            }
            else if (SceneManager.Instance.CurrentState == SceneManager.State.ModManager)
            {
                yield return Select();
            }
            else
            {
                // Any other state is logged and waited on each frame without pressing anything.
                logger.ErrorFormat("GoToSetupRoom but current state is {0}", SceneManager.Instance.CurrentState);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Stores the mission before branching so that SetBombSeed and the start routines can read it;
    /// freeplay is recognised only by its mission ID.
    /// </summary>
    public IEnumerator StartMission(TestMissionData missionData)
    {
        logger.DebugFormat("StartMission: {0}", missionData);
        currentMissionData = missionData;
        bool isFreeplay = currentMissionData.MissionID.Equals(FreeplayMissionGenerator.FREEPLAY_MISSION_ID);
        if (isFreeplay)
        {
            yield return StartFreeplayMission();
        }
        else
        {
            yield return StartBombBinderMission();
        }
    }

    /// <summary>
    /// Repeats until the desired object is the one being held. With nothing held, it moves to the
    /// object and selects it; holding something else, it lets go first.
    /// </summary>
    private IEnumerator PickupHoldable(FloatingHoldable desiredHoldable)
    {
        logger.DebugFormat("PickupHoldable: {0}", desiredHoldable.name);
        FloatingHoldable currentHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        while (currentHoldable != desiredHoldable)
        {
            if (currentHoldable == null)
            {
                // If the object is already highlighted, one Select picks it up without moving.
                if (currentSelectable == desiredHoldable.GetComponent<Selectable>())
                {
                    yield return Select();
                }
                else
                {
                    yield return ChangeToAndSelect(desiredHoldable.GetComponent<Selectable>());
                }
            }
            else if (currentHoldable != desiredHoldable)
            {
                yield return LetGo();
            }
            currentHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        }
    }

    /// <summary>
    /// Picks up the freeplay device, then nudges each setting with one button press per pass until
    /// it matches the mission: time, then module count, then the needy and hardcore toggles. The
    /// seed is set last, just before Start.
    /// </summary>
    private IEnumerator StartFreeplayMission()
    {
        logger.Debug("StartFreeplayMission");
        FreeplayDevice fpd = GameObject.FindObjectOfType<FreeplayDevice>();
        yield return PickupHoldable(fpd.GetComponent<FloatingHoldable>());
        
        // Each increment or decrement is a separate move-and-select, and the loop re-reads the
        // device's current settings after each one.
        while (fpd.CurrentSettings.Time < currentMissionData.FreeplaySettings.Time)
        {
            yield return ChangeToAndSelect(fpd.TimeIncrement.GetComponent<Selectable>());
        }

        while (fpd.CurrentSettings.Time > currentMissionData.FreeplaySettings.Time)
        {
            yield return ChangeToAndSelect(fpd.TimeDecrement.GetComponent<Selectable>());
        }

        while (fpd.CurrentSettings.ModuleCount < currentMissionData.FreeplaySettings.ModuleCount)
        {
            yield return ChangeToAndSelect(fpd.ModuleCountIncrement.GetComponent<Selectable>());
        }

        while (fpd.CurrentSettings.ModuleCount > currentMissionData.FreeplaySettings.ModuleCount)
        {
            yield return ChangeToAndSelect(fpd.ModuleCountDecrement.GetComponent<Selectable>());
        }

        // A toggle is pressed again whenever the value does not match, so it ends on the requested
        // value whatever its starting state.
        while (fpd.CurrentSettings.HasNeedy != currentMissionData.FreeplaySettings.HasNeedy)
        {
            yield return ChangeToAndSelect(fpd.NeedyToggle.GetComponent<Selectable>());
        }

        while (fpd.CurrentSettings.IsHardCore != currentMissionData.FreeplaySettings.IsHardCore)
        {
            yield return ChangeToAndSelect(fpd.HardcoreToggle.GetComponent<Selectable>());
        }
        
        SetBombSeed();
        
        yield return ChangeToAndSelect(fpd.StartButton.GetComponent<Selectable>());
    }

    /// <summary>
    /// Picks up the binder and, unless the highlight already sits on the matching detail page,
    /// pages through the table of contents to the mission entry, opens it and presses that page's
    /// Start button.
    /// </summary>
    protected IEnumerator StartBombBinderMission()
    {
        logger.Debug("StartBombBinderMission");
        BombBinder bombBinder = GameObject.FindObjectOfType<BombBinder>();

        yield return PickupHoldable(bombBinder.GetComponent<FloatingHoldable>());

        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();

        bool isTutorial = MissionManager.Instance.GetMission(currentMissionData.MissionID).IsTutorial;
        // Tutorials open a TutorialDetailPage and other missions a MissionDetailPage; if the
        // current selectable is already under the right page, nothing more is pressed.
        if ((isTutorial && currentSelectable.Parent.GetComponent<TutorialDetailPage>() == null) ||
            (!isTutorial && currentSelectable.Parent.GetComponent<MissionDetailPage>() == null))
        {
            int desiredToCIndex;
            int desiredPageIndex;
            MissionTableOfContentsMissionEntry missionEntry;
            // Yields the page that lists the mission and the entry to select; the ToC index is not
            // used.
            bool foundMission = bombBinder.MissionTableOfContentsPageManager.FindMissionInBinder(currentMissionData.MissionID, out desiredToCIndex, out desiredPageIndex, out missionEntry);
            if (!foundMission)
            {
                logger.ErrorFormat("Failed to find mission in binder: {0}", currentMissionData.MissionID);
                yield break;
            }

            int currentPageIndex = bombBinder.MissionTableOfContentsPageManager.GetCurrentPage();
            // Pages backward or forward one button press at a time, re-reading the page index
            // after each press.
            if (desiredPageIndex < currentPageIndex)
            {
                while (desiredPageIndex < currentPageIndex)
                {
                    yield return ChangeToAndSelect(bombBinder.MissionTableOfContentsPageManager.CurrentToCPage.PreviousButton.GetComponent<Selectable>());
                    currentPageIndex = bombBinder.MissionTableOfContentsPageManager.GetCurrentPage();
                }
            }
            else
            {
                while (desiredPageIndex > currentPageIndex)
                {

                    yield return ChangeToAndSelect(bombBinder.MissionTableOfContentsPageManager.CurrentToCPage.NextButton.GetComponent<Selectable>());
                    currentPageIndex = bombBinder.MissionTableOfContentsPageManager.GetCurrentPage();
                }
            }

            // The entry is checked only after paging, and a null or locked entry ends the
            // coroutine with an error log and no start.
            if (missionEntry == null)
            {
                logger.ErrorFormat("Failed to find mission in ToC: {0}", currentMissionData.MissionID);
                yield break;
            }

            if (!missionEntry.IsUnlocked)
            {
                logger.ErrorFormat("Mission is locked and cannot be run right now!: {0}", currentMissionData.MissionID);
                yield break;
            }

            yield return ChangeToAndSelect(missionEntry.Selectable);

            if (isTutorial)
            {
                // Tutorial missions start without SetBombSeed, so only non-tutorial binder
                // missions apply the seed override.
                yield return ChangeToAndSelect(bombBinder.TutorialDetailPage.StartButton);
            }
            else
            {
                SetBombSeed();
                yield return ChangeToAndSelect(bombBinder.MissionDetailPage.StartButton);
            }
        }
    }

    /// <summary>
    /// Presses Select while no SceneManager exists, then waits frame by frame for the requested
    /// state, all inside a TimeoutCoroutine scope.
    /// </summary>
    public IEnumerator WaitForState(SceneManager.State state)
    {
        logger.DebugFormat("WaitForState: {0} (current: {1})", state, SceneManager.Instance == null ? "null" : SceneManager.Instance.CurrentState.ToString());
        using (new TimeoutCoroutine(30, true))
        {
            while (SceneManager.Instance == null || SceneManager.Instance.CurrentState != state)
            {
                if (SceneManager.Instance == null)
                {
                    yield return Select();
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }

    /// <summary>
    /// Records the seed of the bomb actually generated, picks up the bomb, then loops until it is
    /// solved or has detonated: choose a component, navigate into it, run one solve step, and
    /// choose again.
    /// </summary>
    public IEnumerator SolveBomb()
    {
        logger.Debug("SolveBomb");
        Bomb bomb = GameObject.FindObjectOfType<Bomb>();
        if ( currentMissionData != null )
        {
            currentMissionData.ActualBombSeed = bomb.Seed;
        }
        yield return PickupHoldable(bomb.GetComponent<FloatingHoldable>());

        while (!SceneManager.Instance.GameplayState.Bomb.IsSolved() && !SceneManager.Instance.GameplayState.Bomb.HasDetonated)
        {
            // Choosing again before every step lets a ready needy component take over between
            // steps unless the current solver forbids interruption.
            BombComponent component = GetComponentToSolve(bomb);

            if (component != null)
            {
                currentComponent = component;
                yield return SelectComponent(component);
                yield return solvers[component.ComponentType].PerformSolveStep(component);
            }
            else
            {
                // No component is ready, for example a needy one waiting to activate, so a frame
                // passes before trying again.
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Logs an error if not in the Unlock state but continues anyway, then presses the overview
    /// button until progression records it as watched.
    /// </summary>
    public IEnumerator HandleGameOverview()
    {
        logger.Debug("HandleGameOverview");
        VerifyState(SceneManager.State.Unlock);
        yield return WaitForScreen<LearnMoreScreen>();

        // Try to cast screen to a VR screen first
        LearnMoreScreenVR vrScreen = MenuManager.Instance.CurrentScreen.GetComponent<LearnMoreScreenVR>();
        LearnMoreScreenNonVR nonVRScreen = MenuManager.Instance.CurrentScreen.GetComponent<LearnMoreScreenNonVR>();

        if (vrScreen != null)
        {
            while (!ProgressionManager.Instance.HasWatchedGameOverview())
            {
                // The VR screen uses its first child selectable as the button, while the non-VR
                // screen below uses its second.
                yield return ChangeToAndSelect(vrScreen.GetComponent<Selectable>().Children[0]);
            }
        }
        else if (nonVRScreen != null)
        {
            while (!ProgressionManager.Instance.HasWatchedGameOverview())
            {
                yield return ChangeToAndSelect(nonVRScreen.GetComponent<Selectable>().Children[1]);
            }
        }
        else
        {
            logger.Error("Unrecognized screen type!");
        }
    }
    
    /// <summary>
    /// Waits until a selectable is highlighted and the current menu screen carries a T component.
    /// The class constraint allows T to be compared with null.
    /// </summary>
    protected IEnumerator WaitForScreen<T>() where T : class
    {
        logger.DebugFormat("Waiting for {0}", typeof (T).ToString());
        using (new TimeoutCoroutine(30, false))
        {
            Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            MenuScreen currentScreen = MenuManager.Instance.CurrentScreen;
            // CurrentScreen is checked for null before GetComponent is called on it; the same
            // check is repeated each frame.
            T desiredScreenComponent = MenuManager.Instance.CurrentScreen == null ? null : MenuManager.Instance.CurrentScreen.GetComponent<T>();
            while (currentSelectable == null || currentScreen == null || desiredScreenComponent == null)
            {
                yield return new WaitForEndOfFrame();
                currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
                currentScreen = MenuManager.Instance.CurrentScreen;
                desiredScreenComponent = MenuManager.Instance.CurrentScreen == null ? null : MenuManager.Instance.CurrentScreen.GetComponent<T>();
            }
        }
    }

    /// <summary>
    /// Plays through the controls tutorial by waiting for each tutorial state and performing the
    /// single action that state asks for.
    /// </summary>
    public IEnumerator HandleGamepadTutorial()
    {
        logger.Debug("HandleGamepadTutorial");
        VerifyState(SceneManager.State.Unlock);
        yield return WaitForScreen<ControlsTutorialIntro>();
        // Select is pressed only once the highlight is a child of the intro screen, so the press
        // lands on that screen rather than the previous one.
        yield return new WaitUntil(() => KTInputManager.Instance.GetCurrentSelectable() != null && KTInputManager.Instance.GetCurrentSelectable().Parent != null &&
            KTInputManager.Instance.GetCurrentSelectable().Parent == (MenuManager.Instance.CurrentScreen.GetComponent<ControlsTutorialIntro>()).GetComponent<Selectable>());
        yield return Select();
        yield return WaitForScreen<ControlsTutorialScreen>();

        ControlsTutorialScreen tutorial = MenuManager.Instance.CurrentScreen.GetComponent<ControlsTutorialScreen>();

        // Now in screen state 1, queryable at tutorialScreen.CurrentState
        yield return new WaitUntil(() => tutorial.CurrentState == ControlsTutorialScreen.State.SelectBomb);

        yield return ChangeToAndSelect(tutorial.Bomb1.GetComponent<Selectable>());

        // Now in screen state 2, queryable at tutorialScreen.CurrentState
        yield return new WaitUntil(() => tutorial.CurrentState == ControlsTutorialScreen.State.CutWire);
        TutorialWireSetComponent wires = tutorial.Bomb1.GetComponentInChildren<TutorialWireSetComponent>();
        yield return ChangeToAndSelect(wires.GetComponent<Selectable>());
        // Cuts the wire at index 2 of the tutorial wire set.
        yield return ChangeToAndSelect(wires.wires[2].GetComponent<Selectable>());

        // Now in screen state 3, queryable at tutorialScreen.CurrentState
        yield return new WaitUntil(() => tutorial.CurrentState == ControlsTutorialScreen.State.SelectNewBombA ||
                                         tutorial.CurrentState == ControlsTutorialScreen.State.SelectNewBombB);

        // PickupHoldable lets go of the first bomb before picking up the second.
        yield return PickupHoldable(tutorial.Bomb2.GetComponent<FloatingHoldable>());

        // Now in screen state 4, queryable at tutorialScreen.CurrentState
        yield return new WaitUntil(() => tutorial.CurrentState == ControlsTutorialScreen.State.PressButton);
        TutorialButtonComponent button = tutorial.Bomb2.GetComponentInChildren<TutorialButtonComponent>();
        yield return ChangeToAndSelect(button.GetComponent<Selectable>());
        yield return ChangeToAndSelect(button.button.GetComponent<Selectable>());

        // Now in screen state 5, queryable at tutorialScreen.CurrentState
        yield return new WaitUntil(() => tutorial.CurrentState == ControlsTutorialScreen.State.Rotate);

        // RotateLeft is tapped rather than held until the tutorial moves out of its Rotate state.
        while (tutorial.CurrentState == ControlsTutorialScreen.State.Rotate)
        {
            yield return RotateLeft();
        }

        // Now in screen state 6, queryable at tutorialScreen.CurrentState
        yield return new WaitUntil(() => tutorial.CurrentState == ControlsTutorialScreen.State.DeselectAndFinish);
        // Two deselects, one to leave the component and one to put the bomb down.
        yield return LetGo();
        yield return LetGo();
        yield return WaitForScreen<ControlsTutorialComplete>();
        // Same guard as for the intro: wait until the completion screen owns the highlight before
        // pressing Select.
        yield return new WaitUntil(() => KTInputManager.Instance.GetCurrentSelectable() != null && KTInputManager.Instance.GetCurrentSelectable().Parent != null &&
            KTInputManager.Instance.GetCurrentSelectable().Parent == (MenuManager.Instance.CurrentScreen.GetComponent<ControlsTutorialComplete>()).GetComponent<Selectable>());
        yield return Select();
    }

    /// <summary>
    /// Presses three of the screen's child buttons in the order the logs give, then the child
    /// logged as submit.
    /// </summary>
    public IEnumerator HandleVerificationScreen()
    {
        logger.Debug("HandleVerificationScreen");
        VerifyState(SceneManager.State.Unlock);
        yield return WaitForScreen<VerificationScreen>();

        Selectable verificationSelectable = MenuManager.Instance.CurrentScreen.GetComponent<VerificationScreen>().GetComponent<Selectable>();

        logger.Debug("Entering code: 2");
        yield return ChangeToAndSelect(verificationSelectable.Children[1]);

        logger.Debug("Entering code: 4");
        yield return ChangeToAndSelect(verificationSelectable.Children[3]);

        logger.Debug("Entering code: 1");
        yield return ChangeToAndSelect(verificationSelectable.Children[0]);

        logger.Debug("Submitting code");
        yield return ChangeToAndSelect(verificationSelectable.Children[14]);
    }

    /// <summary>
    /// Only logs a mismatch; callers go on regardless.
    /// </summary>
    protected void VerifyState(SceneManager.State expectedState)
    {
        if (SceneManager.Instance.CurrentState != expectedState)
        {
            logger.ErrorFormat("Wrong state! Expected: {0} Actual: {1}", expectedState, SceneManager.Instance.CurrentState);
        }
    }
}
