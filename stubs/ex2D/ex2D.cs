// Stands in for the ex2D sprite plugin (v1): state only, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class exPlane : MonoBehaviour
{
	public enum Anchor { TopCenter, MidLeft, MidCenter, MidRight, BotCenter }

	public Anchor anchor = Anchor.MidCenter;
	public Vector2 offset;
	public Vector2 scale = new Vector2(1, 1);
	public float width;
	public float height;

	public MeshFilter meshFilter
	{
		get { return GetComponent<MeshFilter>(); }
	}
}

// Holds every sprite name asked of it, so any name resolves to an index.
public class exAtlas
{
	/// <summary>
	/// Static, so every exAtlas shares one name list and a name gets the same index in all of them;
	/// a real ex2D atlas indexes only the sprites it holds.
	/// </summary>
	static List<string> names = new List<string>();

	public int GetIndexByName(string name)
	{
		if (!names.Contains(name))
			names.Add(name);
		return names.IndexOf(name);
	}

	internal string nameAt(int index)
	{
		return names[index];
	}
}

public class exSprite : exPlane
{
	public Color color = new Color(1, 1, 1, 1);
	public exAtlas atlas = new exAtlas();
	public string spriteName;

	public void SetSprite(exAtlas atlas, int index, bool useTextureSize = false)
	{
		this.atlas = atlas;
		spriteName = atlas.nameAt(index);
	}

	public void UpdateMesh(Mesh mesh)
	{
	}

	public void HFlip()
	{
		scale = new Vector2(-scale.x, scale.y);
	}

	public void VFlip()
	{
		scale = new Vector2(scale.x, -scale.y);
	}
}

public class exBitmapFont : Object
{
}

public class exSpriteFont : exPlane
{
	const float advance = 20, lineHeight = 32;

	public string text = "";
	public Color topColor = new Color(1, 1, 1, 1);
	public Color botColor = new Color(1, 1, 1, 1);
	public exBitmapFont fontInfo;

	// Measured as a monospace font: the longest line's characters times the advance, lines times the line height.
	public Rect boundingRect
	{
		get
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
				longest = Mathf.Max(longest, line.Length);
			float w = longest * advance * Mathf.Abs(scale.x), h = lines.Length * lineHeight * Mathf.Abs(scale.y);
			return new Rect(-w / 2, -h / 2, w, h);
		}
	}

	public void ForceUpdateMesh(Mesh mesh)
	{
	}
}

public class exSpriteBorder : exPlane
{
}

public class exSpriteAnimClip
{
	public string name = "default";
}

public class exSpriteAnimation : MonoBehaviour
{
	exSpriteAnimClip defaultAnimation = new exSpriteAnimClip();
	bool isPlaying = true;

	public exSpriteAnimClip GetCurrentAnimation()
	{
		return isPlaying ? defaultAnimation : null;
	}

	public void PlayDefault()
	{
		isPlaying = true;
	}

	public void Stop()
	{
		isPlaying = false;
	}

	public void SetFrame(string name, int index)
	{
	}
}

public class exViewportPosition : MonoBehaviour
{
}

public class exScreenPosition : MonoBehaviour
{
}
