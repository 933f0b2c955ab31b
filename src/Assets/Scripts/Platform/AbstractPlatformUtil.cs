using System;
using Assets.Scripts.VR;
using UnityEngine;

namespace Assets.Scripts.Platform
{
	/// <summary>
	/// What differs between the platforms the game runs on.
	/// </summary>
	public abstract class AbstractPlatformUtil : MonoBehaviour
	{
		public static AbstractPlatformUtil Instance { get; protected set; }

		public int OriginalQualityLevel { get; protected set; }

		/// <summary>
		/// Raised with the new width, height and full-screen flag.
		/// </summary>
		public Action<int, int, bool> OnResolutionChange;

		/// <summary>
		/// The VR device in use, or null.
		/// </summary>
		public AbstractVRDevice VRDevice { get; protected set; }

		protected int screenWidth;

		protected int screenHeight;

		protected virtual void Awake()
		{
			Instance = this;
			OriginalQualityLevel = QualitySettings.GetQualityLevel();
			screenWidth = Screen.width;
			screenHeight = Screen.height;
		}

		/// <summary>
		/// Raises OnResolutionChange when the screen's size has changed since the last frame.
		/// </summary>
		protected virtual void Update()
		{
			if(Screen.width != screenWidth || Screen.height != screenHeight)
			{
				screenWidth = Screen.width;
				screenHeight = Screen.height;
				if(OnResolutionChange != null)
				{
					OnResolutionChange(screenWidth, screenHeight, Screen.fullScreen);
				}
			}
		}

		public abstract bool IsVRMode();

		public abstract bool AreModsSupported();
	}
}
