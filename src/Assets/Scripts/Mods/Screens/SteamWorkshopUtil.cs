using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mods.Screens
{
	public class SteamWorkshopUtil
	{
		public enum CheckType
		{
			/// <summary>Passes when any result is OK.</summary>
			NOT_STRICT
		}

		public enum ErrorScreen
		{
			SHOW_ERROR_SCREEN
		}

		public static string ERROR_TEXT = "There was a problem communicating with the Steam Workshop.";

		/// <summary>
		/// For example "Fail (2)".
		/// </summary>
		public static string EResultToString(EResult result)
		{
			return string.Format("{0} ({1})", result.ToString().Replace("k_EResult", ""), (int)result);
		}

		/// <summary>
		/// Whether the results pass the check; if not, the error screen shows the first failure.
		/// </summary>
		public static bool CheckEResults(List<EResult> results, CheckType checkType, ErrorScreen errorScreen)
		{
			if (results.Contains(EResult.k_EResultOK))
			{
				return true;
			}
			if (errorScreen == ErrorScreen.SHOW_ERROR_SCREEN)
			{
				ModManagerScreenManager.Instance.OpenErrorScreen(ERROR_TEXT, results.Count > 0 ? results[0] : EResult.k_EResultFail);
			}
			return false;
		}

		/// <summary>
		/// Shows the texture, the image scaled down on its shorter side to the texture's proportions.
		/// </summary>
		public static void SetPreviewImagePreservingAspectRatio(RawImage image, Texture2D texture)
		{
			image.texture = texture;
			if (texture != null && texture.width > 0 && texture.height > 0)
			{
				float aspect = (float)texture.width / texture.height;
				image.transform.localScale = aspect >= 1f ? new Vector3(1f, 1f / aspect, 1f) : new Vector3(aspect, 1f, 1f);
			}
		}
	}
}
