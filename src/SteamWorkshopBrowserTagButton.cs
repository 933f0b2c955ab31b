using Assets.Scripts.Mods.Screens;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// SteamWorkshopBrowserTagButton is a button that handles one or more Steam Workshop tags when clicked. Used for filtering content returned from a search query.
/// </summary>
public class SteamWorkshopBrowserTagButton : MonoBehaviour
{
    /// <summary>
    /// Text component for setting the visible label of the button
    /// </summary>
    public TextMeshProUGUI Label;

    /// <summary>
    /// List of all of the tags that should be applied to the search filter when this button is toggled. Can be more than one tag.
    /// </summary>
    public List<string> TagStrings;

	/// <summary>
	/// Link back to the main Steam Workshop Browser screen, used to pass filters of the button being toggled.
	/// </summary>
	public SteamWorkshopBrowserScreen Parent;

	public bool FavoritesOnly = false;

	private void Awake()
	{
		// This needs a Selectable on the same GameObject.
		GetComponent<Selectable>().OnInteract += OnInteract;
	}

	protected bool OnInteract()
    {
        // With no Parent set, pressing the button has no effect.
        if( Parent != null )
        {
	        Parent.OnTagButtonPressed( this );
        }

		return false;
    }
}
