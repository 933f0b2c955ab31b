/*
 * On wake, copies the local position, rotation and scale of the reference transform for the
 * current mode onto its own object. A missing reference leaves the object unchanged.
 */
using Assets.Scripts.Platform;
using UnityEngine;

public class VRTransformOverride : MonoBehaviour 
{

	public Transform VRTransform;
	public Transform NonVRTransform;

	protected void Awake()
	{
		if( AbstractPlatformUtil.Instance.IsVRMode() )
		{
			if( VRTransform != null )
			{
				MatchTransform( VRTransform );
			}
		}
		else
		{
			if( NonVRTransform != null )
			{
				MatchTransform( NonVRTransform );
			}
		}
	}

	protected void MatchTransform( Transform t )
	{
		transform.localPosition = t.localPosition;
		transform.localRotation = t.localRotation;
		transform.localScale = t.localScale;
	}
}
