/*
 * Checks that resource paths are listed in lower case and that ResourceExists matches a path
 * whatever its case.
 */
using Xunit;

namespace Foundation.Tests
{
	public class ResourceHelperTests
	{
		[Fact]
		public void FindsAKeyOfTheGResourcesWhateverItsCase()
		{
			var assembly = typeof(ResourceHelperTests).Assembly;
			Assert.Contains("images/cross.png", ResourceHelper.GetResourcePaths(assembly));
			Assert.True(ResourceHelper.ResourceExists(assembly, "Images/Cross.png"));
			Assert.False(ResourceHelper.ResourceExists(assembly, "images/missing.png"));
		}
	}
}
