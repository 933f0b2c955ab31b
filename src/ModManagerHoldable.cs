using UnityEngine;

/// <summary>
/// The setup room's mod manager holdable: selecting it enters the mod manager; opens the folder of the built mod manual.
/// </summary>
public class ModManagerHoldable : MonoBehaviour
{
	protected void Awake()
	{
		GetComponent<Selectable>().OnInteract += OpenModManager;
	}

	protected bool OpenModManager()
	{
		SceneManager.Instance.EnterModManagerState();
		return false;
	}

	public static void OpenModManualFolder()
	{
		Application.OpenURL("file://" + Application.persistentDataPath + "/Manual");
	}
}
