/*
 * Builds a serialization file name from the type name plus an extension, adding a leading dot if
 * missing; e.g. type Settings with "json" gives Settings.json.
 */
using System.IO;
using Foundation.Converters;

namespace Foundation
{
	public static class FileNameProvider
	{
		public static string BaseDirectory { get; set; }

		public static string GetFileNameForSerialization<TItem>(string extension = ".xml")
		{
			extension = extension.StartsWith(".") ? extension : string.Format(".{0}", extension);
			var srcfilename = typeof(TItem).Name + extension;
			var filename = PathProvider.FindFileByName(srcfilename);
			// A non-empty BaseDirectory replaces the PathProvider result.
			if (!string.IsNullOrEmpty(BaseDirectory))
				filename = Path.Combine(BaseDirectory, srcfilename);
			return filename;
		}

		public static string GetFileNameForSerialization<TItem>(this TItem item, string extension = ".xml")
		{
			// Uses the static type TItem, not item's runtime type.
			return GetFileNameForSerialization<TItem>(extension);
		}
	}
}
