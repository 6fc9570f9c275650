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
		}

		public Texture mainTexture;
	}

	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}

		// Nothing is drawn, so the image is not read.
		public bool LoadImage(byte[] data)
		{
			return data != null;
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
