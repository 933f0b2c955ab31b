/*
 * Moves a GameObject's local scale into its mesh vertices and BoxCollider sizes, then resets the
 * scale to one while children keep their place in the world. Awake and the context menu both call
 * Bake. With children included, Bake recurses into each child after the parent's scale has been
 * pushed into the child's local transform. Other collider types are only reported, not scaled.
 */
using Assets.Scripts.AutomatedTesting;
using UnityEngine;

/// <summary>
/// Takes the local scale of an object and bakes it into the vertices in the mesh.
/// Also scales all BoxColliders on the object and logs errors for other collider types (not currently supported).
/// 
/// Executes on scene load, but can be called explicitly via static interface too.
/// </summary>
public class BakeScale : MonoBehaviour
{
	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(BakeScale));

	public bool IncludeChildren;

	private void Awake()
	{
		Bake(this.gameObject, IncludeChildren);
	}

	public static void Bake(GameObject go, bool includeChildren)
	{
		MeshFilter mf = go.GetComponent<MeshFilter>();
		if (mf != null)
		{
			// Reading mf.mesh gives this object its own mesh instance, so the vertex edit does not
			// change the shared asset; the instance is passed to InstanceDestroyer.
			Mesh mesh = mf.mesh;
			if (mesh != null)
			{
				Vector3[] vertices = mesh.vertices;
				Vector3[] newVertices = new Vector3[vertices.Length];

				Vector3 localScale = go.transform.localScale;
				for (int i = 0; i < newVertices.Length; i++)
				{
					Vector3 v = vertices[i];
					// Multiplies each axis separately: vertex (1, 2, 3) under scale (2, 2, 0.5)
					// becomes (2, 4, 1.5).
					newVertices[i] = new Vector3(v.x * localScale.x, v.y * localScale.y, v.z * localScale.z);
				}

				mesh.vertices = newVertices;
				InstanceDestroyer.AddObjectToDestroy(go, mesh);
			}
		}

		BoxCollider[] boxColliders = go.GetComponents<BoxCollider>();
		foreach (BoxCollider bc in boxColliders)
		{
			Vector3 localScale = go.transform.localScale;
			// A non-uniform scale is logged as an error, but the collider is still scaled per axis
			// below.
			if (!Mathf.Approximately(localScale.x, localScale.y) ||
			    !Mathf.Approximately(localScale.y, localScale.z))
			{
				logger.ErrorFormat("Trying to apply a non-uniform scale of ({1}, {2}, {3}) on {0}, but it has a BoxCollider. This BoxCollider will not be scaled correctly!", go.name, localScale.x, localScale.y, localScale.z);
			}
			bc.size = new Vector3(bc.size.x * localScale.x, bc.size.y * localScale.y, bc.size.z * localScale.z);
			bc.center = new Vector3(bc.center.x * localScale.x, bc.center.y * localScale.y, bc.center.z * localScale.z);
		}
		if (go.GetComponent<MeshCollider>() != null)
		{
			logger.ErrorFormat("Trying to bake scale on {0}, but it has a MeshCollider. This MeshCollider will not be scaled!", go.name);
		}
		if (go.GetComponent<CapsuleCollider>() != null)
		{
			logger.ErrorFormat("Trying to bake scale on {0}, but it has a CapsuleCollider. This CapsuleCollider will not be scaled!", go.name);
		}
		if (go.GetComponent<SphereCollider>() != null)
		{
			logger.ErrorFormat("Trying to bake scale on {0}, but it has a SphereCollider. This SphereCollider will not be scaled!", go.name);
		}

		// Deparent children
		Transform[] children = new Transform[go.transform.childCount];
		for (int i = 0; i < children.Length; i++)
		{
			children[i] = go.transform.GetChild(i);
		}
		for (int i = 0; i < children.Length; i++)
		{
			children[i].parent = null;
		}

		// Change scale now that its deparented
		go.transform.localScale = Vector3.one;

		// Reparent children
		for (int i = 0; i < children.Length; i++)
		{
			// Reattached children keep their world pose, so their local scale and position absorb
			// the old parent scale: a child at local scale 1 under parent scale 2 ends with local
			// scale 2.
			children[i].parent = go.transform;
		}

		if (includeChildren)
		{
			for (int i = 0; i < go.transform.childCount; i++)
			{
				// The recursion then bakes that absorbed scale into the child's own mesh, and so
				// on down the hierarchy.
				Bake(go.transform.GetChild(i).gameObject, true);
			}
		}

	}

	[ContextMenu("Perform Bake")]
	public void TestBake()
	{
		Bake(this.gameObject, IncludeChildren);
	}
}
