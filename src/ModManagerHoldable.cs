using UnityEngine;

/// <summary>
/// The setup room's mod manager: selecting it enters the mod manager.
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

	/// <summary>
	/// Opens the folder that the mod manual is built in.
	/// </summary>
	public static void OpenModManualFolder()
	{
		Application.OpenURL("file://" + Application.persistentDataPath + "/Manual");
	}
}
