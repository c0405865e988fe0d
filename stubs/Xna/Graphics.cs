// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Graphics). The renderer is plain: nothing is drawn, but
// SpriteBatch records, per frame and in draw order, the strings and the named textures drawn, and prints one line
// ("frame N: item | item | ...") after each frame's Draw when that record differs from the previous frame's.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
	public enum SurfaceFormat { Color = 1 }
	[Flags]
	public enum TextureUsage { None = 0 }
	[Flags]
	public enum QueryUsages { None = 0 }
	public enum ResourceType { RenderTarget = 8 }
	public enum DeviceType { Hardware = 1 }
	public enum MultiSampleType { None = 0 }
	public enum RenderTargetUsage { DiscardContents }
	public enum ShaderProfile { PS_1_1, PS_2_0, VS_1_1 }
	public enum SpriteBlendMode { None, AlphaBlend }
	public enum SpriteSortMode { Deferred, Immediate }
	public enum SaveStateMode { None }
	[Flags]
	public enum SpriteEffects { None = 0 }

	[Serializable]
	public struct Color
	{
		public Color(byte r, byte g, byte b, byte a)
			: this()
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public Color(float r, float g, float b)
			: this(r, g, b, 1f)
		{
		}

		public Color(float r, float g, float b, float a)
			: this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
		{
		}

		public Color(Color rgb, byte a)
			: this(rgb.R, rgb.G, rgb.B, a)
		{
		}

		public Color(Color rgb, float a)
			: this(rgb.R, rgb.G, rgb.B, ToByte(a))
		{
		}

		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }
		public byte A { get; set; }

		public static Color Black { get { return new Color(0, 0, 0, 255); } }
		public static Color Gray { get { return new Color(128, 128, 128, 255); } }
		public static Color Green { get { return new Color(0, 128, 0, 255); } }
		public static Color Red { get { return new Color(255, 0, 0, 255); } }
		public static Color White { get { return new Color(255, 255, 255, 255); } }
		public static Color Yellow { get { return new Color(255, 255, 0, 255); } }

		static byte ToByte(float value)
		{
			return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
		}
	}

	public struct Viewport
	{
		public int X { get; set; }
		public int Y { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}

	public struct DisplayMode
	{
		internal DisplayMode(int width, int height, SurfaceFormat format)
			: this()
		{
			Width = width;
			Height = height;
			Format = format;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public SurfaceFormat Format { get; private set; }
		public float AspectRatio { get { return (float)Width / Height; } }
	}

	// The one display here: 1280x720, 16:9.
	public sealed class GraphicsAdapter
	{
		static readonly GraphicsAdapter defaultAdapter = new GraphicsAdapter();

		GraphicsAdapter()
		{
		}

		public static GraphicsAdapter DefaultAdapter { get { return defaultAdapter; } }
		public DisplayMode CurrentDisplayMode { get { return new DisplayMode(1280, 720, SurfaceFormat.Color); } }

		/// <summary>
		/// Both checks answer true for any arguments, where XNA asks the adapter and can answer
		/// false.
		/// </summary>
		public bool CheckDeviceFormat(DeviceType deviceType, SurfaceFormat adapterFormat, TextureUsage usage, QueryUsages queryUsages, ResourceType resourceType, SurfaceFormat checkFormat)
		{
			return true;
		}

		public bool CheckDeviceMultiSampleType(DeviceType deviceType, SurfaceFormat surfaceFormat, bool isFullScreen, MultiSampleType sampleType)
		{
			return true;
		}
	}

	public class PresentationParameters
	{
		public PresentationParameters()
		{
			BackBufferFormat = SurfaceFormat.Color;
		}

		public int BackBufferWidth { get; set; }
		public int BackBufferHeight { get; set; }
		public SurfaceFormat BackBufferFormat { get; set; }
		public MultiSampleType MultiSampleType { get; set; }
		public bool IsFullScreen { get; set; }
	}

	public class RenderState
	{
		public bool ScissorTestEnable { get; set; }
	}

	public interface IGraphicsDeviceService
	{
		GraphicsDevice GraphicsDevice { get; }
	}

	public class GraphicsDevice : IDisposable
	{
		internal GraphicsDevice()
		{
			PresentationParameters = new PresentationParameters();
			RenderState = new RenderState();
		}

		public DisplayMode DisplayMode { get { return GraphicsAdapter.DefaultAdapter.CurrentDisplayMode; } }
		public PresentationParameters PresentationParameters { get; private set; }
		public RenderState RenderState { get; private set; }
		public Viewport Viewport { get; set; }
		public Rectangle ScissorRectangle { get; set; }

		/// <summary>
		/// Nothing is copied here, unlike XNA, which fills the texture with the back buffer's
		/// contents.
		/// </summary>
		public void ResolveBackBuffer(ResolveTexture2D resolveTarget)
		{
		}

		public void Dispose()
		{
		}
	}

	public abstract class GraphicsResource : IDisposable
	{
		public string Name { get; set; }

		public void Dispose()
		{
		}
	}

	public class Texture2D : GraphicsResource
	{
		internal Texture2D(string name, int width, int height)
		{
			Name = name;
			Width = width;
			Height = height;
		}

		public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
			: this(null, width, height)
		{
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>
		/// The data is ignored here; XNA copies it into the texture.
		/// </summary>
		public void SetData<T>(T[] data) where T : struct
		{
		}
	}

	public class ResolveTexture2D : Texture2D
	{
		public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
			: base(graphicsDevice, width, height, numberLevels, TextureUsage.None, format)
		{
		}

		public bool IsContentLost { get { return false; } }
	}

	public class RenderTarget2D : GraphicsResource
	{
		public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, RenderTargetUsage usage)
		{
			Width = width;
			Height = height;
		}

		public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
			: this(graphicsDevice, width, height, numberLevels, format, RenderTargetUsage.DiscardContents)
		{
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public bool IsContentLost { get { return false; } }
	}

	// A font from its .spritefont description: each character advances Size * 0.6 pixels, Spacing is added
	// between characters, and a line is LineSpacing (Size * 4/3, rounded up) high.
	public class SpriteFont
	{
		float size;
		float spacing;

		internal SpriteFont(float size, float spacing)
		{
			this.size = size;
			this.spacing = spacing;
			LineSpacing = (int)Math.Ceiling(size * 4f / 3f);
		}

		public int LineSpacing { get; set; }

		public Vector2 MeasureString(string text)
		{
			string[] lines = text.Replace("\r", "").Split('\n');
			float width = 0f;
			foreach (string line in lines)
			{
				float lineWidth = line.Length * size * 0.6f + Math.Max(line.Length - 1, 0) * spacing;
				width = Math.Max(width, lineWidth);
			}
			return new Vector2(width, lines.Length * LineSpacing);
		}
	}

	public class EffectParameter
	{
		internal EffectParameter()
		{
		}

		public void SetValue(float value) { }
		public void SetValue(int value) { }
	}

	public sealed class EffectParameterCollection
	{
		Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

		internal EffectParameterCollection()
		{
		}

		// Any name is a parameter of the stand-in effect.
		public EffectParameter this[string name]
		{
			// Unlike XNA, where an unknown name gives null, the first lookup of a name creates its
			// parameter and later lookups return that same object; its SetValue stores nothing.
			get
			{
				EffectParameter parameter;
				if (!parameters.TryGetValue(name, out parameter))
				{
					parameter = new EffectParameter();
					parameters.Add(name, parameter);
				}
				return parameter;
			}
		}
	}

	public sealed class EffectPass
	{
		internal EffectPass()
		{
		}

		public void Begin()
		{
		}

		public void End()
		{
		}
	}

	public sealed class EffectPassCollection
	{
		EffectPass[] passes = { new EffectPass() };

		internal EffectPassCollection()
		{
		}

		public EffectPass this[int index] { get { return passes[index]; } }
	}

	public sealed class EffectTechnique
	{
		internal EffectTechnique()
		{
			Passes = new EffectPassCollection();
		}

		public EffectPassCollection Passes { get; private set; }
	}

	public class Effect : GraphicsResource
	{
		internal Effect(string name)
		{
			Name = name;
			Parameters = new EffectParameterCollection();
			CurrentTechnique = new EffectTechnique();
		}

		public EffectParameterCollection Parameters { get; private set; }
		public EffectTechnique CurrentTechnique { get; set; }

		public void Begin()
		{
		}

		public void End()
		{
		}
	}

	public class SpriteBatch : GraphicsResource
	{
		const string BlankTexture = "textures/blank";
		static List<string> frameItems = new List<string>();
		static string lastFrame = "";

		public SpriteBatch(GraphicsDevice graphicsDevice)
		{
		}

		public void Begin()
		{
		}

		public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
		{
		}

		public void End()
		{
		}

		/// <summary>
		/// Draw works with or without a preceding Begin here, while XNA throws
		/// InvalidOperationException. Each overload ignores position and colour and only records
		/// the texture's name.
		/// </summary>
		public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
		{
			RecordTexture(texture);
		}

		public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
		{
			RecordTexture(texture);
		}

		public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
		{
			RecordTexture(texture);
		}

		public void Draw(Texture2D texture, Vector2 position, Color color)
		{
			RecordTexture(texture);
		}

		public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
		{
			RecordTexture(texture);
		}

		public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
		{
			Record(text.Replace("\r", "").Replace('\n', ' '));
		}

		void RecordTexture(Texture2D texture)
		{
			// Textures with no name, such as those made with the public constructor, and the blank
			// texture stay out of the record. Backslashes become slashes, so "textures\logo" and
			// "textures/logo" record alike.
			string name = texture.Name == null ? null : texture.Name.Replace('\\', '/');
			if (name != null && name != BlankTexture)
			{
				Record(name);
			}
		}

		static void Record(string item)
		{
			// Equal items in a row are recorded once. For example, drawing "Score" twice in
			// succession leaves a single "Score" entry.
			if (frameItems.Count == 0 || frameItems[frameItems.Count - 1] != item)
			{
				frameItems.Add(item);
			}
		}

		internal static void ResetRecord()
		{
			frameItems.Clear();
			lastFrame = "";
		}

		internal static void EndFrame(long frame)
		{
			string line = string.Join(" | ", frameItems);
			frameItems.Clear();
			if (line != lastFrame)
			{
				lastFrame = line;
				Console.Out.WriteLine("frame " + frame + ": " + (line.Length == 0 ? "(nothing drawn)" : line));
			}
		}
	}
}
