/*
 * Saves and loads objects as XML or JSON files, by default named after their type through
 * FileNameProvider. Asynchronous JSON saves are queued by file path and written one at a time by a
 * single worker thread that a manual-reset event wakes. The worker turns foreground while saves
 * are pending. The Try variants swallow exceptions and report failure as false or default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Foundation
{
	public static class Serializer
	{
		public const string JsonExtension = ".json";

		/// <summary>
		/// Extra types passed to every DataContractJsonSerializer here, so object graphs holding
		/// them can be written and read.
		/// </summary>
		public static readonly Type[] KnownTypes = new[] {
			typeof(Dictionary<string, string>),
			typeof(SolidColorBrush),
			typeof(MatrixTransform)
		};
		/// <summary>
		/// Pending saves, keyed by file path, each holding the object and the type to serialize it
		/// as.
		/// </summary>
		static readonly Dictionary<string, KeyValuePair<object, Type>> Items = new Dictionary<string, KeyValuePair<object, Type>>();
		static readonly EventWaitHandle Event = new ManualResetEvent(true);
		/// <summary>
		/// A background thread while nothing is pending, so that it keeps the process alive only
		/// until the pending saves are written.
		/// </summary>
		static readonly Thread Worker = new Thread(SerializeThreadBody) { IsBackground = true };

		static Serializer()
		{
			// Started once per process when the class is first used.
			Worker.Start();
		}

		static void SerializeThreadBody()
		{
			do
			{
				// Sleeps when nothing is pending; Event.Set in SerializeDataContractAsync wakes
				// it. Both lock Items, so a save queued between the check and the reset is not
				// missed.
				lock (Items)
					if (Items.Count == 0)
					{
						Event.Reset();
						Worker.IsBackground = true;
					}
				Event.WaitOne();
				KeyValuePair<string, KeyValuePair<object, Type>> item;
				lock (Items)
				{
					// Items is non-empty here: the event is reset whenever Items is empty and is
					// set only together with an Add.
					item = Items.First();
					Items.Remove(item.Key);
				}
				var key = item.Key;
				var obj = item.Value.Key;
				var type = item.Value.Value;
				// A save that fails is dropped, and the worker goes on with the others.
				try
				{
					// The stored type, not the object's runtime type, selects the data contract.
					SerializeDataContract(obj, type, key);
				}
				catch (Exception)
				{
				}
			} while (Event != null);
		}

		public static void SerializeDataContractAsync<TItem>(this TItem item, string file = null)
		{
			file = file ?? FileNameProvider.GetFileNameForSerialization(item, JsonExtension);
			lock (Items)
			{
				// Dictionary.Add throws if a save to the same path is still pending, so the second
				// call fails in the caller instead of replacing the first.
				Items.Add(file, new KeyValuePair<object, Type>(item, typeof(TItem)));
				Worker.IsBackground = false;
				Event.Set();
			}
		}

		public static void SerializeDataContract(this object item, Type type, string file = null)
		{
			if (string.IsNullOrEmpty(file))
				file = FileNameProvider.GetFileNameForSerialization(item, JsonExtension);
			var formatter = new DataContractJsonSerializer(type, KnownTypes);
			// File.Create overwrites any existing file at that path.
			using (var stream = File.Create(file))
				formatter.WriteObject(stream, item);
		}

		public static void SerializeDataContract<TItem>(this TItem item, string file = null)
		{
			if (string.IsNullOrEmpty(file))
				file = FileNameProvider.GetFileNameForSerialization(item, JsonExtension);
			var formatter = new DataContractJsonSerializer(typeof(TItem), KnownTypes);
			using (var stream = File.Create(file))
				formatter.WriteObject(stream, item);
		}

		public static TItem DeserializeDataContract<TItem>(string file = null)
		{
			if (string.IsNullOrEmpty(file))
				file = FileNameProvider.GetFileNameForSerialization<TItem>(JsonExtension);
			var formatter = new DataContractJsonSerializer(typeof(TItem), KnownTypes);
			// A missing file throws here, whereas the XML Deserialize below returns default.
			using (var stream = File.OpenRead(file))
				return (TItem)formatter.ReadObject(stream);
		}

		public static void Serialize<TItem>(this TItem item, string file = null)
		{
			if (string.IsNullOrEmpty(file))
				file = FileNameProvider.GetFileNameForSerialization(item);
			var formatter = new XmlSerializer(typeof(TItem));
			using (var stream = new StreamWriter(file))
				formatter.Serialize(stream, item);
		}

		public static TItem Deserialize<TItem>(string file = null)
		{
			if (string.IsNullOrEmpty(file))
				file = FileNameProvider.GetFileNameForSerialization<TItem>();
			var formatter = new XmlSerializer(typeof(TItem));
			// A missing file yields default(TItem); a malformed one still throws.
			if (!File.Exists(file))
				return default(TItem);
			using (var stream = new StreamReader(file))
				return (TItem)formatter.Deserialize(stream);
		}

		/// <summary>
		/// Any exception from naming, opening or writing becomes false.
		/// </summary>
		public static bool TrySerialize<TItem>(this TItem item, string file = null)
		{
			try
			{
				item.Serialize(file);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public static TItem TryDeserialize<TItem>(string file = null)
		{
			try
			{
				return Deserialize<TItem>(file);
			}
			catch
			{
				return default(TItem);
			}
		}

		public static bool TrySerializeDataContract<TItem>(this TItem item, string file = null)
		{
			try
			{
				item.SerializeDataContract(file);
			}
			catch
			{
				return false;
			}
			return true;
		}

		public static TItem TryDeserializeDataContract<TItem>(string file = null)
		{
			try
			{
				return DeserializeDataContract<TItem>(file);
			}
			catch
			{
				return default(TItem);
			}
		}
	}
}
