using UnityEngine;

public class SceneManager : MonoBehaviour
{
	public static SceneManager Instance { get; private set; }

	/// <summary>
	/// The player's camera and hands (the VR rig in VR mode).
	/// </summary>
	public GameObject PlayerController;

	protected void Awake()
	{
		Instance = this;
	}
}
