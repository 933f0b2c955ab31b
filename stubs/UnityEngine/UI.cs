// Stand-in for the Unity engine's UI images: plain values; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Material material { get; set; }
	}

	public class RawImage : MonoBehaviour
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
