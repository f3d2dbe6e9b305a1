// Stands in for Unity's built-in components and assets (state only, nothing is drawn or played),
// the attributes the scripts use, and the namespaces UnityEngine.UI and UnityEngine.Purchasing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject g in Engine.objects)
				{
					Camera c = g.GetComponent<Camera>();
					if (c && c.enabled && g.activeInHierarchy)
					{
						// Picks an active, enabled camera named "Main Camera", or else the first
						// active, enabled one, whereas Unity's Camera.main takes the first enabled
						// camera tagged MainCamera and gives null when there is none.
						if (g.name == "Main Camera") return c;
						if (first == null) first = c;
					}
				}
				return first;
			}
		}

		public void Render() { }

		// Orthographic: the screen's height spans 2 * orthographicSize world units around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			// The camera's rotation is ignored here, unlike Unity, which maps the point through
			// the camera's full transform.
			float u = 2 * orthographicSize / Screen.height;
			Vector3 p = transform.position;
			return new Vector3(p.x + (s.x - Screen.width / 2f) * u, p.y + (s.y - Screen.height / 2f) * u, p.z + s.z);
		}
		internal Vector3 WorldToScreenPoint(Vector3 w)
		{
			float u = 2 * orthographicSize / Screen.height;
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / u + Screen.width / 2f, (w.y - p.y) / u + Screen.height / 2f, w.z - p.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}
	public class Mesh : Object { }
	public class Material : Object { }

	public class BoxCollider : Component
	{
		public Vector3 size = Vector3.one, center;
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public void Play() { }
	}

	// Its clip plays for one second of game time.
	public class Animation : Behaviour
	{
		float end = -1;
		public void Play() { end = Time.time + 1; }
		public void Stop() { end = -1; }
		public bool isPlaying { get { return Time.time < end; } }
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop is called, whereas Unity clears it once the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class RenderTexture : Object
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { }
	}

	public enum TextureFormat { RGB24 }

	// Blank pixels; EncodeToPNG writes a real PNG of them.
	public class Texture2D : Object
	{
		int width, height;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
		public void ReadPixels(Rect source, int destX, int destY) { }

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 3];
				for (int i = 0; i < height; i++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new List<byte>(be(width));
			ihdr.AddRange(be(height));
			ihdr.AddRange(new byte[] { 8, 2, 0, 0, 0 });
			chunk(png, "IHDR", ihdr.ToArray());
			chunk(png, "IDAT", raw.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		static void chunk(Stream s, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(be(data.Length));
			s.Write(body);
			s.Write(be((int)~crc));
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ContextMenu : Attribute
	{
		public string menuItem;
		public ContextMenu(string itemName) { menuItem = itemName; }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type[] types;
		public RequireComponent(params Type[] types) { this.types = types; }
	}
	public class ExecuteInEditMode : Attribute { }
	public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
	internal class Namespace { }
}

namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public string localizedPriceString;
	}
	public class Product
	{
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;
		public Product(string price) { metadata.localizedPriceString = price; }
	}
}
