/*
 * Round-trips extension and ProgID settings through ExtensionInfo and ProgramInfo against the
 * classes-root registry, checking what Set writes, what Get reads back and that Delete removes the
 * key. Each test deletes its key again in finally, so a failed assertion leaves nothing behind.
 * StandardError redirects file descriptor 2 to a temporary file around an action, so a test can
 * read what native code prints while Set notifies the shell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Foundation.ExtensionMethods;
using Foundation.FileAssotiations;
using Microsoft.Win32;
using Xunit;

namespace Foundation.Tests
{
	/// <summary>
	/// On Mono's registry, with the shell32 stand-in of stubs/bin.
	/// </summary>
	public class FileAssotiationsTests
	{
		[Fact]
		public void ExtensionInfoSetThenGetGivesItBackAndDeleteRemovesIt()
		{
			const string extension = ".foundationtest";
			try
			{
				// Get is given the extension without its dot; the reads below show that both
				// spellings give the dotted extension.
				var info = ExtensionInfo.Get("foundationtest");
				info.ProgramId = "Foundation.Test";
				info.ContentType = "text/x-foundation";
				info.PerceivedType = "text";
				info.OpenWithList = new[] { "one.exe", "two.exe" };
				info.PersistentHandler = Guid.NewGuid();
				// Set ends by notifying the shell of changed associations; the expected numbers
				// are SHCNE_ASSOCCHANGED and SHCNF_IDLIST as ShellNotification passes them.
				var shell = StandardError(() => ExtensionInfo.Set(info));
				Assert.Contains("SHChangeNotify eventId=0x08000000 flags=0x0", shell);

				foreach (var read in new[] { ExtensionInfo.Get(extension), ExtensionInfo.Get("foundationtest") })
				{
					Assert.Equal(extension, read.Extension);
					Assert.Equal("Foundation.Test", read.ProgramId);
					Assert.Equal("text/x-foundation", read.ContentType);
					Assert.Equal("text", read.PerceivedType);
					// No order of the read list is relied on, so the read names are sorted before
					// comparing.
					Assert.Equal(new[] { "one.exe", "two.exe" }, read.OpenWithList.OrderBy(n => n));
					Assert.Equal(info.PersistentHandler, read.PersistentHandler);
				}

				ExtensionInfo.Delete(extension);
				Assert.Null(Registry.ClassesRoot.OpenSubKey(extension));
			}
			finally
			{
				// With false, DeleteSubKeyTree doesn't throw when Delete has already removed the
				// key.
				Registry.ClassesRoot.DeleteSubKeyTree(extension, false);
			}
		}

		[Fact]
		public void ProgramInfoSetThenGetGivesItBackAndDeleteRemovesIt()
		{
			const string programId = "Foundation.Test.File";
			try
			{
				var info = ProgramInfo.Get(programId);
				// A ProgID that isn't in the registry yet reads as empty: no description and null,
				// not empty, Verbs.
				Assert.Null(info.Description);
				Assert.Null(info.Verbs);

				info.Description = "Test file";
				info.Verbs = new List<ProgramVerb> { new ProgramVerb("open", "app.exe \"%1\""), new ProgramVerb("print", "app.exe /p \"%1\"") };
				info.DefaultIcon = ProgramIcon.Parse("app.exe,-2");
				info.EditFlags = EditFlags.Show | EditFlags.NoEdit | EditFlags.AlwaysShowExtension;
				info.AlwaysShowExtension = true;
				ProgramInfo.Set(info);
				// Where and how the shell reads them: the icon in the DefaultIcon subkey, the flags as a DWORD.
				Assert.Equal("app.exe,-2", Registry.ClassesRoot.GetValueByPath(programId + @"\DefaultIcon"));
				Assert.Equal((int)info.EditFlags, Registry.ClassesRoot.GetValueByPath(programId, "EditFlags"));

				var read = ProgramInfo.Get(programId);
				Assert.Equal("Test file", read.Description);
				Assert.Equal(new[] { "open=app.exe \"%1\"", "print=app.exe /p \"%1\"" }, read.Verbs.Select(v => v.Name + "=" + v.Command).OrderBy(v => v));
				Assert.Equal("app.exe,-2", read.DefaultIcon.ToString());
				Assert.Equal(info.EditFlags, read.EditFlags);
				Assert.True(read.AlwaysShowExtension);

				// Setting a shorter verb list must replace the old one, so print is gone
				// afterwards, and clearing AlwaysShowExtension must take it away again.
				read.Verbs = new List<ProgramVerb> { new ProgramVerb("open", "other.exe") };
				read.AlwaysShowExtension = false;
				ProgramInfo.Set(read);
				var again = ProgramInfo.Get(programId);
				Assert.Equal("open=other.exe", again.Verbs.Select(v => v.Name + "=" + v.Command).Single());
				Assert.False(again.AlwaysShowExtension);

				ProgramInfo.Delete(programId);
				Assert.Null(Registry.ClassesRoot.OpenSubKey(programId));
			}
			finally
			{
				Registry.ClassesRoot.DeleteSubKeyTree(programId, false);
			}
		}

		[Theory]
		[InlineData("app.exe,-2", "app.exe", -2)]
		[InlineData("", null, 0)]
		public void ProgramIconParseAndToStringAreInverse(string text, string path, int index)
		{
			var icon = ProgramIcon.Parse(text);
			Assert.Equal(path, icon.Path);
			Assert.Equal(index, icon.Index);
			Assert.Equal(text, icon.ToString());
		}

		[DllImport("libc")]
		private static extern int dup(int fd);

		[DllImport("libc")]
		private static extern int dup2(int fd, int fd2);

		[DllImport("libc")]
		private static extern int creat(string path, int mode);

		[DllImport("libc")]
		private static extern int close(int fd);

		/// <summary>
		/// What native code writes to the process's standard error while the action runs.
		/// </summary>
		private static string StandardError(Action action)
		{
			var file = Path.GetTempFileName();
			// Descriptor 2 is duplicated first, so the original standard error can be put back
			// afterwards.
			var saved = dup(2);
			// The mode is octal 600, read and write for the owner only; Convert.ToInt32 with base
			// 8 gives 384.
			var fd = creat(file, Convert.ToInt32("600", 8));
			dup2(fd, 2);
			// After dup2 the file is reachable through descriptor 2, so its own descriptor can be
			// closed.
			close(fd);
			try
			{
				action();
			}
			finally
			{
				// Restored in finally, so an action that throws still leaves standard error as it
				// was.
				dup2(saved, 2);
				close(saved);
			}
			// The file is read only after descriptor 2 points back at the old standard error.
			var text = File.ReadAllText(file);
			File.Delete(file);
			return text;
		}
	}
}
