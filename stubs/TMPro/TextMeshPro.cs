// Stand-in for TextMesh Pro's text components: the text is kept (serialized, so a prefab's text survives Instantiate),
// and its bounds grow with its length; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		[SerializeField]
		private string m_text = string.Empty;

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		/// <summary>A line of text a tenth of a unit high, each character half as wide.</summary>
		public Bounds bounds { get; private set; }

		public void ForceMeshUpdate()
		{
			bounds = new Bounds(Vector3.zero, new Vector3(0.05f * (text ?? string.Empty).Length, 0.1f, 0f));
		}
	}

	public class TextMeshProUGUI : MonoBehaviour
	{
		[SerializeField]
		private string m_text = string.Empty;

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}
}
