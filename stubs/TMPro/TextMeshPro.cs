// Stands in for TextMeshPro's 3D text component (TMPro.TextMeshPro): text and its measured width only.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text = "";

		// Measured as a monospace font of 20 units a character.
		public float renderedWidth
		{
			get { return (text ?? "").Length * 20f; }
		}
	}
}
