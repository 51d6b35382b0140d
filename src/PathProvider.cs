using System;
using System.IO;

namespace Foundation
{
	public static class PathProvider
	{
		/// <summary>
		/// Gives the full path of the file: in directory when one is given; else in the current
		/// directory where it exists there, otherwise in the application's base directory, where
		/// a missing file should be created.
		/// </summary>
		public static string FindFileByName(string fileName, string directory = null)
		{
			if (directory != null)
				return Path.GetFullPath(Path.Combine(directory, fileName));
			var current = Path.Combine(Directory.GetCurrentDirectory(), fileName);
			return File.Exists(current) ? current : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
		}
	}
}
