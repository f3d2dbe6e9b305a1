using UnityEngine;
using TMPro;

/// <summary>
/// A label's TextMeshPro copy, which shows the text for the Chinese languages.
/// </summary>
public class z_DGTextMeshProText : MonoBehaviour
{
	public TextMeshPro text_mesh;

	public void setLocalPosition(Vector3 pos)
	{
		transform.localPosition = pos;
	}

	/// <summary>
	/// Takes the label's text; false when the label has no text to bound.
	/// </summary>
	public bool initialize(UILocalize label)
	{
		exSpriteFont font = label.GetComponent<exSpriteFont>();
		setText(font.text);
		return font.boundingRect.width > 0;
	}

	public void setText(string text)
	{
		text_mesh.text = text;
	}
}
