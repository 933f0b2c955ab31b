// Stand-in for the Unity engine's Resources, TextAsset, Texture and Material: assets read from the Resources folder beside the game.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null)
			{
				return null;
			}
			Object asset;
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
			{
				asset = new TextAsset(File.ReadAllBytes(file));
			}
			else if (typeof(T).IsAssignableFrom(typeof(Texture2D)))
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(file));
				asset = texture;
			}
			else
			{
				// Any other asset type comes back as a new empty instance, whatever the file
				// holds. Unity loads the asset's real data, or gives null when the type does not
				// match.
				asset = (Object)Activator.CreateInstance(typeof(T), true);
			}
			asset.name = Path.GetFileName(path);
			return (T)asset;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public byte[] bytes { get; private set; }

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Takes the size from a PNG header; false for anything that isn't a PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only a size is read, and no pixels are decoded. Unity's LoadImage also accepts JPEG
			// data and fills the texture.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Material : Object
	{
		private readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();

		public Material()
		{
		}

		public Material(string name)
		{
			this.name = name;
		}

		public Color color { get; set; } = Color.white;

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}

		public Color GetColor(string name)
		{
			Color value;
			return colors.TryGetValue(name, out value) ? value : Color.black;
		}
	}
}
