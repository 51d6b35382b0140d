/*
 * Checks reflection-based extension methods on a small Item class: copying writable properties
 * into a clone, comparing objects property by property down to a depth, reading a value through a
 * dotted property path, and disposing with a null check. Item's constructor sets Note, so the
 * clone test can tell a copied null from the constructor's value.
 */
using System;
using Foundation.ExtensionMethods;
using Xunit;

namespace Foundation.Tests
{
	public class CommonExtensionsTests
	{
		public class Item
		{
			public Item()
			{
				Note = "default";
			}

			public string Note { get; set; }
			public int Count { get; set; }
			public Item Child { get; set; }
		}

		public class DerivedItem : Item
		{
			public string Extra { get; set; }
		}

		private class Disposable : IDisposable
		{
			public bool Disposed { get; private set; }

			public void Dispose()
			{
				Disposed = true;
			}
		}

		[Fact]
		public void CloneCopiesWritablePropertiesAndKeepsTheConstructorsValueForNull()
		{
			var child = new Item();
			var clone = new Item { Note = null, Count = 3, Child = child }.Clone();
			// Note was null on the source, yet the clone keeps "default" from its constructor, and
			// Child is the same reference as the source's, not a clone of it.
			Assert.Equal("default", clone.Note);
			Assert.Equal(3, clone.Count);
			Assert.Same(child, clone.Child);

			Item derived = new DerivedItem { Count = 4, Extra = "extra" };
			// A DerivedItem held in an Item variable still gets its Count copied.
			Assert.Equal(4, derived.Clone().Count);
		}

		[Fact]
		public void EqualsByPropertiesComparesToMaxLevelLeavingIgnoredProperties()
		{
			// Two nulls are equal, one null is not, and ints and strings differ by their value.
			Assert.True(((object)null).EqualsByProperties(null));
			Assert.False(new Item().EqualsByProperties(null));
			Assert.False(1.EqualsByProperties(2));
			Assert.False("a".EqualsByProperties("b"));
			Assert.False(new Item { Note = "a" }.EqualsByProperties(new Item { Note = "b" }));

			var x = new Item { Count = 1, Child = new Item { Count = 2 } };
			Assert.True(x.EqualsByProperties(new Item { Count = 1, Child = new Item { Count = 2 } }, 1));
			Assert.False(x.EqualsByProperties(new Item { Count = 5, Child = new Item { Count = 2 } }));
			Assert.True(x.EqualsByProperties(new Item { Count = 5, Child = new Item { Count = 2 } }, ignoredProperties: new[] { "Count" }));

			// The children differ only in Count, 2 against 9: the default comparison stops at the
			// top level and finds them equal, while a max level of 1 goes into Child and finds the
			// difference.
			var otherChild = new Item { Count = 1, Child = new Item { Count = 9 } };
			Assert.True(x.EqualsByProperties(otherChild));
			Assert.False(x.EqualsByProperties(otherChild, 1));
		}

		[Fact]
		public void GetPropertyValueFollowsADottedPath()
		{
			Assert.Equal(7, new Item { Child = new Item { Count = 7 } }.GetPropertyValue("Child.Count"));
		}

		[Fact]
		public void SafeDisposeDisposesAndIsFalseForNull()
		{
			var disposable = new Disposable();
			Assert.True(disposable.SafeDispose());
			Assert.True(disposable.Disposed);
			// A null reference gives false instead of throwing.
			Assert.False(((Disposable)null).SafeDispose());
		}
	}
}
