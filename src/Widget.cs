/*
 * Base for widgets, giving empty init and activation hooks, an empty query answer, and an editor
 * gizmo that draws the widget's footprint.
 */
using UnityEngine;

public class Widget : MonoBehaviour
{
	public static Vector3 BaseSize = new Vector3(0.06f, 0.03f, 0.06f);

	public int SizeX = 0;
	public int SizeZ = 0;
	public bool Rotate = false;

	public virtual void InitWidget(WidgetManager widgetManager)
	{
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1f, 0f, 0f, 0.3f);
		// The footprint is SizeX by SizeZ base units; e.g. 2 by 1 draws a 0.12 by 0.03 by 0.06
		// box.
		Vector3 size = new Vector3(BaseSize.x*SizeX, BaseSize.y, BaseSize.z * SizeZ);
		Gizmos.DrawCube(transform.position, size);
	}

	public virtual void Activate()
	{
	}

	public virtual string GetQueryResponse(string queryKey, string queryInfo)
	{
		return string.Empty;
	}
}
