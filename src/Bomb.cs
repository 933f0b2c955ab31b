using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Records;
using UnityEngine;

/// <summary>
/// The bomb: faces of components, a timer in scaled time and strikes up to a limit. The round ends defused when every
/// solvable component is solved, exploded when the strikes reach the limit or time runs out.
/// </summary>
public class Bomb : MonoBehaviour
{
	public List<BombComponent> BombComponents = new List<BombComponent>();
	public List<BombFace> Faces = new List<BombFace>();

	public int Seed { get; set; }
	public float TimeRemaining { get; protected set; }
	public int NumStrikes { get; protected set; }
	public int NumStrikesToLose { get; protected set; }
	public bool HasDetonated { get; protected set; }
	public bool IsRoundOver { get; protected set; }

	protected GameRecord record;
	protected int frontFace;

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Bomb));

	public bool IsSolved()
	{
		return BombComponents.All(component => !component.IsSolvable || component.IsSolved);
	}

	public void StartRound(float time, int numStrikesToLose)
	{
		TimeRemaining = time;
		NumStrikesToLose = numStrikesToLose;
		record = RecordManager.Instance.StartRecord(numStrikesToLose);
		GetComponent<WidgetManager>().ActivateAllWidgets();
		foreach (BombComponent component in BombComponents)
		{
			component.Activate();
		}
	}

	private void Update()
	{
		if (record == null || IsRoundOver)
		{
			return;
		}
		TimeRemaining -= Time.deltaTime;
		if (TimeRemaining <= 0f)
		{
			logger.Info("Time ran out");
			EndRound(GameResultEnum.Exploded);
		}
	}

	public void OnPass(BombComponent component)
	{
		logger.DebugFormat("{0} solved", component.ComponentType);
		if (!IsRoundOver && IsSolved())
		{
			EndRound(GameResultEnum.Defused);
		}
	}

	public void OnStrike(BombComponent component)
	{
		if (IsRoundOver)
		{
			return;
		}
		record.Strikes[NumStrikes++] = new StrikeSource();
		logger.InfoFormat("Strike {0} of {1} from {2}", NumStrikes, NumStrikesToLose, component.ComponentType);
		if (NumStrikes >= NumStrikesToLose)
		{
			EndRound(GameResultEnum.Exploded);
		}
	}

	protected void EndRound(GameResultEnum result)
	{
		IsRoundOver = true;
		HasDetonated = result == GameResultEnum.Exploded;
		if (HasDetonated)
		{
			KTTrackedController.PlayHapticEvent(KTTrackedController.HapticType.Explosion);
		}
		record.Result = result;
		logger.InfoFormat("Round over: {0} with {1} strikes", result, NumStrikes);
		SceneManager.Instance.EnterPostGameState();
	}

	/// <summary>
	/// Turned past a quarter turn, the held bomb shows its other face: a selection on a face, or on a component of
	/// the face now behind, moves to the components of the face in front.
	/// </summary>
	public void OnTurned(Quaternion rotation)
	{
		int front = (rotation * Vector3.forward).z >= 0f ? 0 : Faces.Count - 1;
		Selectable current = KTInputManager.Instance.GetCurrentSelectable();
		if (front == frontFace || current == null || current.GetComponentInParent<Bomb>() != this)
		{
			return;
		}
		frontFace = front;
		Selectable next = Faces[front].GetComponent<Selectable>().GetDefaultChild();
		if (next != null && (current.GetComponent<BombFace>() != null || current.Parent.GetComponent<BombFace>() != null))
		{
			KTInputManager.Instance.Select(next);
		}
	}
}
