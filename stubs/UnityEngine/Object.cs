// Stand-in for the Unity engine's Object: names, Unity's null rule, Instantiate, Destroy, DontDestroyOnLoad, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		private static int nextID = 1;
		private int instanceID = nextID++;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			// This uses the short type name, giving "name (GameObject)", while Unity writes the
			// full type name, as in "name (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return instanceID;
		}

		private static bool IsDead(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsDead(a) || IsDead(b))
			{
				return IsDead(a) && IsDead(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static void Destroy(Object obj)
		{
			if (!IsDead(obj))
			{
				Player.ScheduleDestroy(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsDead(obj))
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				// This marks the root of a child's hierarchy as kept. Unity only honours this call
				// for root objects and logs a warning for a child instead.
				go.transform.root.gameObject.keptOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.Live().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.Components).OfType<T>().Where(c => c != null).ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, parent);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T copy = (T)Clone(original, parent, true);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			GameObject root = (copy as GameObject) ?? (copy as Component)?.gameObject;
			if (root != null)
			{
				root.WakeTree();
			}
			return copy;
		}

		private static Object Clone(Object original, Transform parent, bool delayWake = false)
		{
			if (IsDead(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null)
			{
				// The copy shares the original's reference fields, such as arrays and
				// dictionaries. Unity's Instantiate gives the copy its own copy of the object's
				// data.
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceID = nextID++;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject newRoot = CopyTree(sourceRoot, map);
			newRoot.name = sourceRoot.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			newRoot.transform.SetParentRaw(parent);
			if (parent == null)
			{
				newRoot.transform.localPosition = sourceRoot.transform.position;
				newRoot.transform.localRotation = sourceRoot.transform.rotation;
			}
			if (!delayWake)
			{
				newRoot.WakeTree();
			}
			return map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfRaw = source.activeSelf;
			map[source] = copy;
			Transform st = source.transform;
			Transform ct = copy.transform;
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			map[st] = ct;
			foreach (Component c in source.Components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				if (c is Behaviour)
				{
					((Behaviour)cc).enabledRaw = ((Behaviour)c).enabled;
				}
				map[c] = cc;
			}
			foreach (Transform child in st.Children.ToList())
			{
				if (!child.destroyed)
				{
					GameObject childCopy = CopyTree(child.gameObject, map);
					childCopy.transform.SetParentRaw(ct);
					childCopy.transform.localPosition = child.localPosition;
					childCopy.transform.localRotation = child.localRotation;
					childCopy.transform.localScale = child.localScale;
				}
			}
			return copy;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
					{
						yield return f;
					}
				}
			}
		}

		private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
				{
					continue;
				}
				f.SetValue(target, Remap(f.GetValue(source), map));
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(array.GetValue(i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			// Plain class instances in serialized fields are handed on as the same reference, so
			// the clone and the original share them. Unity gives each clone its own copy of every
			// serializable class field.
			return value;
		}
	}
}
