using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Undoes head tracking: puts the main camera back where it was first seen, each frame.
	/// </summary>
	public class DisableTracking : MonoBehaviour
	{
		protected Camera trackedCamera;
		protected Vector3 position;
		protected Quaternion rotation;

		private void LateUpdate()
		{
			Camera camera = Camera.main;
			if (camera != trackedCamera)
			{
				trackedCamera = camera;
				if (camera != null)
				{
					position = camera.transform.localPosition;
					rotation = camera.transform.localRotation;
				}
			}
			else if (camera != null)
			{
				camera.transform.localPosition = position;
				camera.transform.localRotation = rotation;
			}
		}
	}
}
