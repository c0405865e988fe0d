// Stands in for XNA 3.1: namespaces the project imports but uses no type of (the Storage and Media namespaces);
// one empty public type each, so the using directives compile.
namespace Microsoft.Xna.Framework.Storage
{
	public sealed class StorageDevice
	{
		StorageDevice()
		{
		}
	}
}

namespace Microsoft.Xna.Framework.Media
{
	public static class MediaPlayer
	{
	}
}
