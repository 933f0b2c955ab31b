using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Settings
{
	/// <summary>
	/// Keeps the player's settings as JSON in the persistent data folder, read back when made.
	/// </summary>
	public class PlayerSettingsManager
	{
		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PlayerSettingsManager));

		public static PlayerSettingsManager Instance { get; protected set; }

		public PlayerSettings PlayerSettings { get; protected set; }

		protected string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerSettings.json"); }
		}

		public PlayerSettingsManager()
		{
			// Every new manager replaces Instance.
			Instance = this;
			PlayerSettings = new PlayerSettings();
			// The defaults set above survive a missing or unreadable file. A read failure is only
			// logged.
			try
			{
				if (File.Exists(FilePath))
				{
					PlayerSettings = JsonConvert.DeserializeObject<PlayerSettings>(File.ReadAllText(FilePath));
				}
			}
			catch (Exception ex)
			{
				logger.WarnFormat("Failed to read player settings: {0}", ex.Message);
			}
		}
	}
}
