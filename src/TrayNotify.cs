using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;

namespace Foundation
{
	/// <summary>
	/// Allows management of the tray icon notification settings.
	/// </summary>
	public static class TrayNotify
	{
		/// <summary>
		/// The TrayNotify registry value name
		/// </summary>
		private const string TrayNotifyValueName = @"IconStreams";

		/// <summary>
		/// The new (Windows 8) TrayNotify registry key path
		/// </summary>
		private const string TrayNotifyKeyNew = @"Software\Microsoft\Windows\CurrentVersion\Explorer\TrayNotify";

		/// <summary>
		/// The old (Vista and 7) TrayNotify registry key path
		/// </summary>
		private const string TrayNotifyKeyOld = @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\TrayNotify\";

		/// <summary>
		/// Restarts Windows Explorer.
		/// </summary>
		public static void RestartExplorer()
		{
			// This kills every process named explorer, then starts one new instance.
			var explorers = Process.GetProcessesByName(@"explorer").ToList();
			explorers.ForEach(p => p.Kill());

			Process.Start(@"explorer");
		}

		/// <summary>
		/// Gets the level of tray notification access that the application at the specified path has. No data is written.
		/// </summary>
		/// <param name="executablePath">The path to the application executable.</param>
		public static TrayNotifyLevel GetLevel(string executablePath)
		{
			return ManageLevel(executablePath, TrayNotifyLevel.OnlyShowNotifications, false);
		}

		/// <summary>
		/// Sets the level of tray notification access that the application at the specified path has.
		/// </summary>
		/// <param name="executablePath">The path to the application executable.</param>
		/// <param name="level">The level of access that the program should be allowed.</param>
		public static TrayNotifyLevel SetLevel(string executablePath, TrayNotifyLevel level)
		{
			return ManageLevel(executablePath, level, true);
		}

		/// <summary>
		/// Executes the unique operations for manipulating the Tray Notify data.
		/// </summary>
		/// <param name="executablePath">The executable path of the program being manipulated.</param>
		/// <param name="level">The level of access that the program should be granted.</param>
		/// <param name="set">A value indicating whether or not to set the level on the program.</param>
		private static TrayNotifyLevel ManageLevel(string executablePath, TrayNotifyLevel level, bool set)
		{
			// The old path is tried first. Write access is requested even when only reading.
			using (var regKey = Registry.CurrentUser.OpenSubKey(TrayNotifyKeyOld, RegistryKeyPermissionCheck.ReadWriteSubTree) ??
								Registry.CurrentUser.OpenSubKey(TrayNotifyKeyNew, RegistryKeyPermissionCheck.ReadWriteSubTree))
			{
				if (regKey == null)
				{
					// A missing key, value or path returns this default. Nothing is written, even
					// for SetLevel.
					return TrayNotifyLevel.OnlyShowNotifications;
				}

				var rawData = regKey.GetValue(TrayNotifyValueName) as byte[];
				if (rawData == null)
				{
					return TrayNotifyLevel.OnlyShowNotifications;
				}

				// de-ROT13 bytes
				var data = rawData.Select(Rot13).ToArray();
				// The data is read as UTF-16, so the offsets below count chars: 264 chars is 528
				// bytes.
				var dataString = Encoding.Unicode.GetString(data);

				// look for program executable
				var pathIndex = dataString.IndexOf(executablePath, StringComparison.Ordinal);
				if (pathIndex < 0)
				{
					return TrayNotifyLevel.OnlyShowNotifications;
				}

				var chars = dataString.ToCharArray();

				if (set)
				{
					// The decoded text must reach at least 264 chars past the match, or indexing
					// throws.
					chars[pathIndex + 264] = (char)level;
					// The whole buffer is encoded again with Rot13 before it is written back.
					data = Encoding.Unicode.GetBytes(chars).Select(Rot13).ToArray();
					regKey.SetValue(TrayNotifyValueName, data);
				}

				// return what ever we found (or set)
				return (TrayNotifyLevel)chars[pathIndex + 264];
			}
		}

		/// <summary>
		/// Performs a rotate13 operation on a byte of data.
		/// </summary>
		/// <param name="byteToRot">The byte to rotate.</param>
		private static byte Rot13(byte byteToRot)
		{
			// This works byte by byte on UTF-16 data. Only bytes in the ASCII letter ranges
			// change.
			if (byteToRot > 64 && byteToRot < 91) // A-Z
			{
				// For example, 'A' (65) gives ((65 - 65 + 13) % 26) + 65 = 78, which is 'N'.
				return (byte)(((byteToRot - 65 + 13) % 26) + 65);
			}

			if (byteToRot > 96 && byteToRot < 123) // a-z
			{
				return (byte)(((byteToRot - 97 + 13) % 26) + 97);
			}

			return byteToRot;
		}
	}
}
