// Stand-in for the Unity engine's rendering, physics and media components: plain values that scripts set and read back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Bounds bounds;

		/// <summary>Reading gives the renderer its own copy of the shared material, as the engine does.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !sharedMaterial.name.EndsWith("(Instance)"))
				{
					sharedMaterial = Object.Instantiate(sharedMaterial);
					// The copy ends up named like "Name(Instance)" with no space. Unity names
					// material instances "Name (Instance)".
					sharedMaterial.name = sharedMaterial.name.Replace("(Clone)", "(Instance)");
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>Reading gives this filter its own copy of the shared mesh, as the engine does.</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && !sharedMesh.name.EndsWith("(Instance)"))
				{
					Mesh copy = new Mesh { name = sharedMesh.name + " (Instance)", vertices = (Vector3[])sharedMesh.vertices.Clone() };
					sharedMesh = copy;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;
	}

	public class SphereCollider : Collider
	{
	}

	public class CapsuleCollider : Collider
	{
	}

	public class MeshCollider : Collider
	{
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			// This returns the first Camera found on any active object, whatever its tag or
			// enabled state. Unity returns the first enabled camera tagged MainCamera.
			get { return Object.FindObjectOfType<Camera>(); }
		}
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(name, out value) ? value : 0f;
		}
	}

	public class AudioClip : Object
	{
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static class GUILayout
	{
		public static void Label(string text)
		{
		}
	}

	public static class QualitySettings
	{
		private static int level = 3;

		public static int vSyncCount { get; set; } = 1;

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			level = index;
		}

		internal static void Reset()
		{
			level = 3;
			vSyncCount = 1;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; private set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The new size shows at once here. In Unity, width and height change only after the
			// current frame ends.
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public class SerializeField : System.Attribute
	{
	}

	public class HideInInspector : System.Attribute
	{
	}

	public class ExecuteInEditMode : System.Attribute
	{
	}

	/// <summary>Behaviours of a lower order get their messages first in each frame (default 0).</summary>
	public class DefaultExecutionOrder : System.Attribute
	{
		public DefaultExecutionOrder(int order)
		{
			this.order = order;
		}

		public int order { get; private set; }
	}

	public class ContextMenu : System.Attribute
	{
		public ContextMenu(string itemName)
		{
		}
	}

	public class RangeAttribute : System.Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	public class TooltipAttribute : System.Attribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}
}

namespace UnityEngine.VR
{
	public static class VRSettings
	{
		public static bool enabled { get; set; }
		public static string loadedDeviceName { get; set; } = string.Empty;
		public static bool showDeviceView { get; set; } = true;
	}
}
