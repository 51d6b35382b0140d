/*
 * Checks the registry extension methods under the current user's hive, in a test key that is
 * deleted again in finally.
 */
using Foundation.ExtensionMethods;
using Microsoft.Win32;
using Xunit;

namespace Foundation.Tests
{
	public class RegistryExtensionsTests
	{
		private const string KeyPath = @"Software\FoundationTests";

		[Fact]
		public void TryCreateOrOpenSubKeyGivesNullWhereItCantOpenOrCreate()
		{
			using (var software = Registry.CurrentUser.OpenSubKey("Software"))
			{
				// 300 characters is longer than a registry key name may be, so the call gives null
				// instead of throwing.
				Assert.Null(software.TryCreateOrOpenSubKey(new string('k', 300)));
			}
		}

		[Fact]
		public void SetValueByPathStoresNullAsEmptyAndExistsAsksForTheValue()
		{
			try
			{
				// SetValueByPath creates the missing keys on its way, and null is stored as an
				// empty string.
				Registry.CurrentUser.SetValueByPath(KeyPath + @"\Sub", "Name", null);
				Assert.Equal(string.Empty, Registry.CurrentUser.GetValueByPath(KeyPath + @"\Sub", "Name"));
				Assert.True(Registry.CurrentUser.Exists(KeyPath + @"\Sub", "Name"));
				// False though the key exists: without a value name Exists asks for the key's
				// default value, which was never set.
				Assert.False(Registry.CurrentUser.Exists(KeyPath + @"\Sub"));
				Assert.False(Registry.CurrentUser.Exists(KeyPath + @"\Missing", "Name"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
			}
		}
	}
}
