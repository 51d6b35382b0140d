/*
 * Extension helpers for lists, generic and non-generic: cutting a list down to a length, moving an
 * item to the front as the most recent, appending items, skipping ones already present when asked,
 * and running an action on each element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation.ExtensionMethods
{
	public static class CollectionExtensions
	{
		public static void Truncate<TCollection>(this TCollection collection, int count) where TCollection : IList, ICollection
		{
			if (collection.Count < count) return;
			// Removes from the end down to index count, so lower indexes stay valid; e.g. Count 5
			// and count 2 removes indexes 4, 3, 2. A negative count empties the list.
			for (var i = collection.Count - 1; i >= count && i >= 0; i--)
				collection.RemoveAt(i);
		}

		public static void AddAsRecent<TCollection>(this TCollection collection, object item) where TCollection : IList, ICollection
		{
			// Removing the first occurrence before inserting keeps a single copy of the item, now
			// at index 0.
			if (collection.Contains(item))
				collection.Remove(item);
			collection.Insert(0, item);
		}

		public static void AddRangeOnlyExclusiveItems<TCollection>(this TCollection collection, IEnumerable range) where TCollection : IList, ICollection
		{
			// Contains runs lazily against the list as it grows, so duplicates within range are
			// added only once.
			foreach (var item in range.Cast<object>().Where(i=>!collection.Contains(i)))
				collection.Add(item);
		}
		public static void AddRange<TCollection>(this TCollection collection, IEnumerable range) where TCollection : IList, ICollection
		{
			foreach (var item in range) collection.Add(item);
		}

		public static void AddRange<TCollection, TItem>(this TCollection collection, IEnumerable<TItem> range) where TCollection : IList<TItem>, ICollection<TItem>
		{
			foreach (var item in range) collection.Add(item);
		}

		public static void ForEach<TItem>(this IEnumerable<TItem> collection, Action<TItem> action)
		{
			foreach (var item in collection)
				action(item);
		}
	}
}
