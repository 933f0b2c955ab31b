// Stand-in for the Unity engine's GameObject: components, activation and the life-cycle messages it triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		private static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> Components = new List<Component>();
		internal bool activeSelfRaw = true;
		internal bool keptOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			all.Add(this);
		}

		internal static List<GameObject> Live()
		{
			all.RemoveAll(go => go.destroyed);
			return all.ToList();
		}

		public Transform transform
		{
			get { return (Transform)Components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfRaw; }
		}

		public bool activeInHierarchy
		{
			get
			{
				return !destroyed && activeSelfRaw && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfRaw != value)
			{
				activeSelfRaw = value;
				WakeTree();
			}
		}

		/// <summary>Brings every component in this subtree in line with its activation: Awake, OnEnable, OnDisable.</summary>
		internal void WakeTree()
		{
			foreach (Component c in Components.ToList())
			{
				(c as MonoBehaviour)?.Refresh();
			}
			foreach (Transform child in transform.Children.ToList())
			{
				child.gameObject.WakeTree();
			}
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			Components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			(c as MonoBehaviour)?.Refresh();
			return c;
		}

		public T GetComponent<T>()
		{
			return Components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(Type type)
		{
			return Components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public T[] GetComponents<T>()
		{
			return Components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive)
		{
			if (destroyed || (!includeInactive && !activeInHierarchy))
			{
				return;
			}
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.Children)
			{
				child.gameObject.Collect(found, includeInactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
				{
					return c;
				}
			}
			return default(T);
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			foreach (Transform child in transform.Children.ToList())
			{
				child.gameObject.DestroyNow();
			}
			transform.SetParentRaw(null);
			foreach (Component c in Components.ToList())
			{
				c.DestroyNow();
			}
			destroyed = true;
		}
	}
}
