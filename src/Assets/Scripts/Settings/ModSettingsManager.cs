using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Settings
{
	/// <summary>
	/// Keeps the mod settings as JSON in the persistent data folder, read back when made.
	/// </summary>
	public class ModSettingsManager
	{
		protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModSettingsManager));

		public static ModSettingsManager Instance { get; protected set; }

		public ModSettings ModSettings { get; protected set; }

		protected string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "modSettings.json"); }
		}

		public ModSettingsManager()
		{
			// Every new manager replaces Instance.
			Instance = this;
			ModSettings = new ModSettings();
			// The defaults set above survive a missing or unreadable file. A read failure is only
			// logged.
			try
			{
				if (File.Exists(FilePath))
				{
					ModSettings = JsonConvert.DeserializeObject<ModSettings>(File.ReadAllText(FilePath));
				}
			}
			catch (Exception ex)
			{
				logger.WarnFormat("Failed to read mod settings: {0}", ex.Message);
			}
		}

		public void SaveModSettings()
		{
			// Creates the folder if it is absent, so the write below has somewhere to go. Write
			// errors are not caught.
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(ModSettings, Formatting.Indented));
		}
	}
}
