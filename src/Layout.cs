using UnityEngine;

/// <summary>
/// Builds the views that the scripts bind, in code: prefabs are kept under an inactive holder so that they never
/// wake; Instantiate makes the live copies.
/// </summary>
public static class Layout
{
	private static GameObject prefabHolder;

	public static GameObject Prefab(string name)
	{
		if (prefabHolder == null)
		{
			prefabHolder = new GameObject("Prefabs");
			prefabHolder.SetActive(false);
			Object.DontDestroyOnLoad(prefabHolder);
		}
		return Child(prefabHolder, name);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}
}
