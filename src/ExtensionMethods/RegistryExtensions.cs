using System;
using Microsoft.Win32;

namespace Foundation.ExtensionMethods
{
	public static class RegistryExtensions
	{
		/// <summary>
		/// Gets subkey by the given relative name. If the subkey doesn't exists, it will be created.
		/// </summary>
		/// <param name="rootKey">The root key.</param>
		/// <param name="path">The relative path to the subkey</param>
		/// <param name="writable">if set to <c>true</c> subkey will be in read/write mode.</param>
		public static RegistryKey CreateOrOpenSubKey(this RegistryKey rootKey, string path, bool writable = true)
		{
			// An existing key is opened first. When it is created writable, write access applies
			// to its whole subtree.
			var subKey = rootKey.OpenSubKey(path, writable) ?? rootKey.CreateSubKey(path, writable ? RegistryKeyPermissionCheck.ReadWriteSubTree : RegistryKeyPermissionCheck.Default);
			if (subKey == null)
			{
				throw new Exception("Can't open or create subkey.");
			}
			return subKey;
		}

		/// <summary>
		/// Unlike CreateOrOpenSubKey, this defaults to read-only and turns any failure into null.
		/// </summary>
		public static RegistryKey TryCreateOrOpenSubKey(this RegistryKey rootKey, string path, bool writable = false)
		{
			try
			{
				return CreateOrOpenSubKey(rootKey, path, writable);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// An empty valueName reads the key's default value. A missing key gives null.
		/// </summary>
		public static object GetValueByPath(this RegistryKey rootKey, string path, string valueName = "")
		{
			using (var subKey = rootKey.OpenSubKey(path))
			{
				return subKey == null ? null : subKey.GetValue(valueName);
			}
		}

		/// <summary>
		/// A null value is stored as an empty string, because RegistryKey.SetValue rejects null.
		/// Missing keys on the path are created.
		/// </summary>
		public static void SetValueByPath(this RegistryKey rootKey, string path, string valueName, object value)
		{
			if (value == null)
			{
				value = string.Empty;
			}

			using (var subKey = rootKey.CreateOrOpenSubKey(path))
			{
				subKey.SetValue(valueName, value);
			}
		}

		/// <summary>
		/// Cheaks existence of certain registry subkey.
		/// </summary>
		/// <param name="rootKey">The root key.</param>
		/// <param name="path">The relative path to the subkey</param>
		/// <param name="valueName">Name of the value.</param>
		public static bool Exists(this RegistryKey rootKey, string path, string valueName = "")
		{
			// This is true only when the value exists. A key with no default value reports false.
			return rootKey.GetValueByPath(path, valueName) != null;
		}
	}
}
