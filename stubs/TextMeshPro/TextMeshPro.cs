// Stand-in for TextMesh Pro's text components (plug-in not available here): they hold the text shown.
using UnityEngine;

namespace TMPro
{
	/// <summary>Text in the world.</summary>
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";
	}

	/// <summary>Text on a UI canvas.</summary>
	public class TextMeshProUGUI : MonoBehaviour
	{
		public string text = "";
	}
}
