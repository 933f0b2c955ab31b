/*
 * Holds the tracked controllers and, each frame, fades a controller's top in as another
 * controller's top comes near it. Both opacity and rim color come from the distance between the
 * "Center" children of the nearest pair of tops.
 */
using System.Collections.Generic;
using UnityEngine;

public class KTSteamVRControllerList : MonoBehaviour {
	
	public KTSteamVRController SteamVRControllerPrefab;
	public List< KTTrackedController > trackedControllers;

	public float TopMaxDrawDistance = 0.25f;
    public float TopMinDrawDistance = 0.1f;
    public float TopMaxOpacity = 0.1f;

    public List<KTTrackedController> GetTrackedControllers() {
        return trackedControllers;
    }
    
	private void Update()
	{
		HandleTopDistance();
	}

	private void HandleTopDistance()
	{
		// Adjust all the tops based on distances
		for( var i = 0; i < trackedControllers.Count; i++ )
		{
			// Stays infinite when no other top exists, which clamps down to zero opacity.
			var closest = Mathf.Infinity;

			var thisTop = trackedControllers[ i ].GetComponent< KTSteamVRController>().ControllerTop;

			if( thisTop != null )
			{
				for( int j = 0; j < trackedControllers.Count; j++ )
				{
					if( i != j )
					{
						var otherController = trackedControllers[ j ].GetComponent<KTSteamVRController>();
						var otherTop = otherController.ControllerTop;
						// A controller without a top is passed over, as it is in the outer loop.
						if( otherTop == null )
						{
							continue;
						}
						
						var distance = Mathf.Abs( ( thisTop.transform.Find( "Center" ).position - otherTop.transform.Find( "Center" ).position ).magnitude );

						if( distance < closest )
						{
							closest = distance;
						}
					}
				}

				// Maps distance to 1 at TopMinDrawDistance and 0 at TopMaxDrawDistance, with the
				// clamp below holding values outside that range. E.g. with 0.1 and 0.25, a gap of
				// 0.175 gives 0.5 and an opacity of 0.05.
				var normalizedClosest = 1f - ( closest - TopMinDrawDistance ) / (TopMaxDrawDistance - TopMinDrawDistance );

				normalizedClosest = Mathf.Clamp( normalizedClosest, 0f, 1f );

				var opacity = normalizedClosest * TopMaxOpacity;
				
		        var topRenderer = thisTop.GetComponent<Renderer>();
		        // Reading .material gives this renderer its own material instance, so fading one
		        // top leaves the others unchanged.
		        var topMaterial = topRenderer.material;
		        var topColor = topMaterial.color;
		        topMaterial.color = new Color( topColor.r, topColor.g, topColor.b, opacity );
		        topMaterial.SetColor( "_RimColor", Color.white * normalizedClosest );
			}
		}
	}
}
