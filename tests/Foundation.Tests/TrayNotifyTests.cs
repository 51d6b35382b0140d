/*
 * Checks TrayNotify against an IconStreams value written under the current user's hive: reading
 * and setting the level stored for one program path while leaving another entry alone, falling
 * back to OnlyShowNotifications and writing nothing when the key, the value or the path is
 * missing, and restarting the explorer process. Each registry test deletes the key in finally.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Foundation.ExtensionMethods;
using Microsoft.Win32;
using Xunit;

namespace Foundation.Tests
{
	/// <summary>
	/// On Mono's registry, with the explorer stand-in of stubs/bin. Each step writes through a key
	/// that is closed before TrayNotify opens it: Mono shows another handle a value only once it
	/// is written out.
	/// </summary>
	public class TrayNotifyTests
	{
		private const string KeyPath = @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\TrayNotify";
		private const string ValueName = "IconStreams";
		private const string Path = @"C:\Apps\zoom.exe";

		/// <summary>
		/// UTF-16 text with this path and another entry, each level 264 chars after its start,
		/// as ROT13, the format of IconStreams.
		/// </summary>
		private static byte[] IconStreams(TrayNotifyLevel level)
		{
			// 600 chars: the path from 0 with its level at 264, the other path from 300 with its
			// level at 564, zeros elsewhere.
			var text = new char[600];
			Path.CopyTo(0, text, 0, Path.Length);
			text[264] = (char)level;
			@"C:\Program Files\Other.exe".CopyTo(0, text, 300, 26);
			text[564] = (char)TrayNotifyLevel.HideIconAndNotifications;
			// Only bytes in a to z and A to Z change, so zero padding and the high bytes of each
			// UTF-16 char pass through unchanged.
			return Rot13(Encoding.Unicode.GetBytes(text));
		}

		private static byte[] Rot13(byte[] data)
		{
			return data.Select(b => (byte)(b >= 'a' && b <= 'z' ? (b - 'a' + 13) % 26 + 'a'
				: b >= 'A' && b <= 'Z' ? (b - 'A' + 13) % 26 + 'A' : b)).ToArray();
		}

		[Fact]
		public void GetsAndSetsTheLevelOfThePathAndLeavesTheOtherEntry()
		{
			try
			{
				Registry.CurrentUser.SetValueByPath(KeyPath, ValueName, IconStreams(TrayNotifyLevel.ShowIconAndNotifications));
				Assert.Equal(TrayNotifyLevel.ShowIconAndNotifications, TrayNotify.GetLevel(Path));

				Assert.Equal(TrayNotifyLevel.HideIconAndNotifications, TrayNotify.SetLevel(Path, TrayNotifyLevel.HideIconAndNotifications));
				// The stored value must equal a freshly built one with the new level, so only this
				// path's level char changed and the other entry is untouched.
				Assert.Equal(IconStreams(TrayNotifyLevel.HideIconAndNotifications), Registry.CurrentUser.GetValueByPath(KeyPath, ValueName));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
			}
		}

		[Fact]
		public void AMissingKeyValueOrPathGivesOnlyShowNotificationsAndWritesNothing()
		{
			try
			{
				// With no key at all SetLevel gives OnlyShowNotifications and must not create the
				// key.
				Assert.Equal(TrayNotifyLevel.OnlyShowNotifications, TrayNotify.SetLevel(Path, TrayNotifyLevel.ShowIconAndNotifications));
				Assert.Null(Registry.CurrentUser.OpenSubKey(KeyPath));

				Registry.CurrentUser.CreateSubKey(KeyPath).Close();
				Assert.Equal(TrayNotifyLevel.OnlyShowNotifications, TrayNotify.SetLevel(Path, TrayNotifyLevel.ShowIconAndNotifications));
				Assert.Null(Registry.CurrentUser.GetValueByPath(KeyPath, ValueName));

				Registry.CurrentUser.SetValueByPath(KeyPath, ValueName, IconStreams(TrayNotifyLevel.HideIconAndNotifications));
				// A path that isn't in the value leaves it byte for byte as it was.
				Assert.Equal(TrayNotifyLevel.OnlyShowNotifications, TrayNotify.SetLevel(@"C:\Apps\missing.exe", TrayNotifyLevel.ShowIconAndNotifications));
				Assert.Equal(IconStreams(TrayNotifyLevel.HideIconAndNotifications), Registry.CurrentUser.GetValueByPath(KeyPath, ValueName));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
			}
		}

		[Fact]
		public void RestartExplorerEndsTheRunningExplorerAndStartsANewOne()
		{
			var old = Process.Start("explorer");
			try
			{
				// Waits until the started process is listed by name, so RestartExplorer can find
				// it to end.
				Assert.True(SpinWait.SpinUntil(() => Process.GetProcessesByName("explorer").Any(p => p.Id == old.Id), 5000));
				TrayNotify.RestartExplorer();
				Assert.True(old.WaitForExit(5000));
				Assert.True(SpinWait.SpinUntil(() => Process.GetProcessesByName("explorer").Any(p => p.Id != old.Id), 5000));
			}
			finally
			{
				// Kills every explorer process, the one RestartExplorer started included.
				foreach (var explorer in Process.GetProcessesByName("explorer"))
					explorer.Kill();
			}
		}
	}
}
