/*
 * Checks the recent-list and exclusive-add extensions on List<string> by asserting the exact order
 * of the list after each call.
 */
using System.Collections.Generic;
using Foundation.ExtensionMethods;
using Xunit;

namespace Foundation.Tests
{
	public class CollectionExtensionsTests
	{
		[Fact]
		public void ARecentListMovesAnItemToTheFrontAndIsTruncated()
		{
			var recent = new List<string> { "a", "b", "c" };
			recent.AddAsRecent("b");
			recent.AddAsRecent("d");
			// "b" moves from the middle to the front, then the new "d" goes in front of it, giving
			// d, b, a, c.
			Assert.Equal(new[] { "d", "b", "a", "c" }, recent);

			recent.Truncate(2);
			Assert.Equal(new[] { "d", "b" }, recent);
			// Truncating to more than the count leaves the list as it is.
			recent.Truncate(5);
			Assert.Equal(new[] { "d", "b" }, recent);
		}

		[Fact]
		public void AddRangeOnlyExclusiveItemsSkipsItemsAlreadyThere()
		{
			var items = new List<string> { "a", "b" };
			// The duplicate "c" in the input is added once, so exclusivity holds within the added
			// items too.
			items.AddRangeOnlyExclusiveItems(new[] { "b", "c", "c" });
			Assert.Equal(new[] { "a", "b", "c" }, items);
		}
	}
}
