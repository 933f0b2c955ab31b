using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting
{
	/// <summary>
	/// Destroys the instances made for an object (such as its own mesh copy) when the object goes.
	/// </summary>
	public class InstanceDestroyer : MonoBehaviour
	{
		protected List<Object> objectsToDestroy = new List<Object>();

		public static void AddObjectToDestroy(GameObject go, Object obj)
		{
			InstanceDestroyer destroyer = go.GetComponent<InstanceDestroyer>();
			if (destroyer == null)
			{
				destroyer = go.AddComponent<InstanceDestroyer>();
			}
			destroyer.objectsToDestroy.Add(obj);
		}

		private void OnDestroy()
		{
			foreach (Object obj in objectsToDestroy)
			{
				Destroy(obj);
			}
		}
	}
}
