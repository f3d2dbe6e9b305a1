using UnityEngine;

/// <summary>
/// Breaks its sprite font's text into lines no wider than maxWidth (0: as written) whenever the
/// text changes and counts the lines; a change after the first text is reported through onProcessText.
/// </summary>
[RequireComponent(typeof(exSpriteFont))]
public class exSpriteFontAutoSize : MonoBehaviour
{
	public float maxWidth;
	public int linesCount = 1;
	public System.Action onProcessText;
	string processedText;

	/// <summary>
	/// Forgets the last processed text, so the next Update processes it again.
	/// </summary>
	public void initialize()
	{
		processedText = null;
	}

	public void Update()
	{
		if (GetComponent<exSpriteFont>().text != processedText)
			updateAutoSize();
	}

	public void updateAutoSize()
	{
		exSpriteFont font = GetComponent<exSpriteFont>();
		bool isChange = processedText != null;
		if (maxWidth > 0)
		{
			string[] words = font.text.Replace('\n', ' ').Split(' ');
			string text = string.Empty;
			string line = words[0];
			for (int i = 1; i < words.Length; i++)
			{
				// The font measures its own text, so each candidate line is set to be measured.
				font.text = line + " " + words[i];
				if (font.boundingRect.width > maxWidth)
				{
					text += line + "\n";
					line = words[i];
				}
				else
					line = font.text;
			}
			font.text = text + line;
		}
		linesCount = font.text.Split('\n').Length;
		processedText = font.text;
		if (isChange && onProcessText != null) onProcessText();
	}
}
