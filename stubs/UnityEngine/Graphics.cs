// Stands in for Unity's drawing side (Material, Shader, Texture, Texture2D, RenderSettings, QualitySettings, Handheld, GUI, Gizmos): nothing is drawn; settings are kept, changes a person would notice are printed.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader(string name)
		{
			this.name = name;
		}

		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name ?? string.Empty, out shader))
			{
				shader = new Shader(name ?? string.Empty);
				shaders[shader.name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader;
		public Texture mainTexture;
	}

	public class Texture : Object
	{
		internal int w, h;

		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public sealed class Texture2D : Texture
	{
		internal byte[] bytes;

		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
		}

		// Takes the size from a PNG or JPEG header and keeps the bytes; false for anything else.
		public bool LoadImage(byte[] data)
		{
			if (data == null)
			{
				return false;
			}
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = Int(data, 16, 4);
				h = Int(data, 20, 4);
				bytes = data;
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length; )
				{
					if (data[i] != 0xFF)
					{
						break;
					}
					int marker = data[i + 1];
					if (marker == 0xFF)
					{
						i++;
						continue;
					}
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = Int(data, i + 5, 2);
						w = Int(data, i + 7, 2);
						bytes = data;
						return true;
					}
					i += 2 + Int(data, i + 2, 2);
				}
			}
			return false;
		}

		static int Int(byte[] data, int at, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++)
			{
				v = (v << 8) | data[at + i];
			}
			return v;
		}
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}

	public static class QualitySettings
	{
		static int level;

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			if (index != level)
			{
				level = index;
				PlayerLoop.Out.WriteLine("[quality] " + index);
			}
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			PlayerLoop.Out.WriteLine("[vibrate]");
		}
	}

	public static class GUI
	{
		// Set by the console's "gui TEXT": the button with that text is pressed once.
		internal static string PendingClick;

		public static bool Button(Rect position, string text)
		{
			if (PendingClick != null && PendingClick == text)
			{
				PendingClick = null;
				return true;
			}
			return false;
		}
	}

	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
