// Stands in for Unity's Resources and TextAsset: assets are the files under the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		// Each file is read once; a prefab's template is never changed by the game.
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		static readonly string[] Extensions = { ".prefab", ".xml", ".txt", ".png", ".jpg", ".wav", ".ogg", ".mp3", ".mat" };

		public static Object Load(string path) => Load(path, typeof(Object));

		// The first file "path.EXT" whose asset is of that type; null when there is none.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string root = Root();
			foreach (string ext in Extensions)
			{
				string file = root == null || string.IsNullOrEmpty(path) ? null : Path.GetFullPath(Path.Combine(root, path + ext));
				if (file == null || !File.Exists(file))
					continue;
				if (!s_Loaded.TryGetValue(file, out Object asset))
					s_Loaded[file] = asset = Read(file, path, ext);
				if (systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		public static void UnloadUnusedAssets()
		{
		}

		internal static void Restart() => s_Loaded.Clear();

		static Object Read(string file, string path, string ext)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (ext)
			{
				case ".prefab":
					return Prefab.Load(file, path, go => s_Loaded[file] = go);
				case ".xml":
				case ".txt":
					byte[] data = File.ReadAllBytes(file);
					return new TextAsset { name = name, text = new StreamReader(new MemoryStream(data), true).ReadToEnd() };
				case ".png":
				case ".jpg":
					Texture2D texture = new Texture2D(2, 2) { name = name };
					texture.LoadImage(File.ReadAllBytes(file));
					return texture;
				case ".mat":
					return new Material(Shader.Find("Diffuse")) { name = name };
				default:
					return new AudioClip(name);
			}
		}

		// UNITY_RESOURCES, else the first Resources folder up from the current directory, then up from the program.
		static string Root()
		{
			string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
			if (!string.IsNullOrEmpty(env))
				return env;
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					if (Directory.Exists(Path.Combine(d.FullName, "Resources")))
						return Path.Combine(d.FullName, "Resources");
				}
			}
			return null;
		}
	}
}
