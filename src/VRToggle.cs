/*
 * On wake, destroys or hides its object depending on whether the platform runs in VR; for the same
 * mode, destroy takes precedence over disable.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class VRToggle : MonoBehaviour 
{
	public bool DisableInVR;
	public bool DisableInNonVR;
    public bool DestroyInVR;
    public bool DestroyInNonVR;
	
	protected void Awake()
	{
		if( AbstractPlatformUtil.Instance.IsVRMode() )
		{
            if( DestroyInVR )
            {
                Destroy( gameObject );
            }
            else if( DisableInVR )
			{
				gameObject.SetActive( false );
			}
		}
        else
		{
            if( DestroyInNonVR )
            {
                Destroy( gameObject );
            }
			else if( DisableInNonVR )
			{
				gameObject.SetActive( false );
			}
		}
	}
}
