/*
 * Checks where FileNameProvider puts the file for serializing a type, named after the type with
 * the given extension, by switching the current directory to a fresh temporary one. Test
 * parallelization is off for the whole assembly, as this test changes the process-wide current
 * directory and a static setting that other tests would see.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Foundation.Tests
{
	public class FileNameProviderTests
	{
		public class Sample
		{
		}

		[Fact]
		public void FindsTheFileInTheCurrentDirectoryElseTheBaseDirectoryUnlessBaseDirectoryIsSet()
		{
			var old = Directory.GetCurrentDirectory();
			var temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			try
			{
				Directory.SetCurrentDirectory(temp);
				var nowhere = FileNameProvider.GetFileNameForSerialization<Sample>("json");
				Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sample.json"), nowhere);
				// The extension is accepted with or without its leading dot.
				Assert.Equal(nowhere, FileNameProvider.GetFileNameForSerialization<Sample>(".json"));

				File.WriteAllText("Sample.json", "{}");
				Assert.Equal(Path.Combine(temp, "Sample.json"), FileNameProvider.GetFileNameForSerialization<Sample>(".json"));

				// Once BaseDirectory is set it wins over a file that exists in the current
				// directory; finally sets it back to null.
				FileNameProvider.BaseDirectory = Path.Combine(temp, "data");
				Assert.Equal(Path.Combine(temp, "data", "Sample.json"), FileNameProvider.GetFileNameForSerialization<Sample>(".json"));
			}
			finally
			{
				FileNameProvider.BaseDirectory = null;
				Directory.SetCurrentDirectory(old);
				Directory.Delete(temp, true);
			}
		}
	}
}
