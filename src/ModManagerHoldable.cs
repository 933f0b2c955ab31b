using UnityEngine;

/// <summary>
/// The setup room's mod manager holdable; opens the folder of the built mod manual.
/// </summary>
public class ModManagerHoldable : MonoBehaviour
{
	public static void OpenModManualFolder()
	{
		Application.OpenURL("file://" + Application.persistentDataPath + "/Manual");
	}
}
