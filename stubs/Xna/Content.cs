// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Content). Load<T>(name) reads
// AppContext.BaseDirectory/RootDirectory/name plus ".png" (Texture2D: size from the PNG header), ".spritefont"
// (SpriteFont: XNA's XML font description, Size and Spacing) or ".fx" (Effect: any text). A missing file throws
// ContentLoadException. Assets are kept per name until Unload.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
	public class ContentLoadException : Exception
	{
		public ContentLoadException(string message)
			: base(message)
		{
		}
	}

	public class ContentManager
	{
		Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

		public ContentManager(IServiceProvider serviceProvider)
		{
			RootDirectory = "";
		}

		public string RootDirectory { get; set; }

		public virtual T Load<T>(string assetName)
		{
			string key = assetName.Replace('\\', '/');
			object asset;
			if (loadedAssets.TryGetValue(key, out asset))
			{
				return (T)asset;
			}
			string file = Path.Combine(AppContext.BaseDirectory, RootDirectory ?? "", key);
			if (typeof(T) == typeof(Texture2D))
			{
				int[] size = ReadPngSize(Existing(assetName, file + ".png"));
				asset = new Texture2D(assetName, size[0], size[1]);
			}
			else if (typeof(T) == typeof(SpriteFont))
			{
				XDocument description = XDocument.Load(Existing(assetName, file + ".spritefont"));
				asset = new SpriteFont(ReadNumber(description, "Size"), ReadNumber(description, "Spacing"));
			}
			else if (typeof(T) == typeof(Effect))
			{
				Existing(assetName, file + ".fx");
				asset = new Effect(assetName);
			}
			else
			{
				throw new ContentLoadException("Error loading \"" + assetName + "\". Cannot load " + typeof(T).Name + " content.");
			}
			loadedAssets.Add(key, asset);
			return (T)asset;
		}

		public virtual void Unload()
		{
			loadedAssets.Clear();
		}

		static string Existing(string assetName, string file)
		{
			if (!File.Exists(file))
			{
				throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
			}
			return file;
		}

		// Width and height are the big-endian integers at bytes 16 and 20 of a PNG (its IHDR chunk).
		static int[] ReadPngSize(string file)
		{
			byte[] header = new byte[24];
			using (FileStream stream = File.OpenRead(file))
			{
				stream.ReadExactly(header, 0, 24);
			}
			return new int[] { ReadBigEndian(header, 16), ReadBigEndian(header, 20) };
		}

		static int ReadBigEndian(byte[] bytes, int offset)
		{
			return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
		}

		static float ReadNumber(XDocument description, string element)
		{
			foreach (XElement found in description.Descendants(element))
			{
				return float.Parse(found.Value.Trim(), CultureInfo.InvariantCulture);
			}
			return 0f;
		}
	}
}
