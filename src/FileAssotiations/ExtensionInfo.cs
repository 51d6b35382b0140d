using System;
using Foundation.ExtensionMethods;
using Microsoft.Win32;

namespace Foundation.FileAssotiations
{
	// https://msdn.microsoft.com/en-us/library/cc144165.aspx

	public class ExtensionInfo
	{
		private const string PerceivedTypeSubKeyName = "PerceivedType";
		private const string ContentTypeSubKeyName = "Content Type";
		private const string OpenWithListSubKeyName = "OpenWithList";
		private const string PersistentHandlerSubKeyName = "PersistentHandler";

		/// <summary>
		/// Use either a filename extension, starting with a period ("."; for example, ".jpg"),
		/// or a complete file name (for example, "Example.jpg"). Subkeys of the friendly name
		/// keys can include file handlers, drop targets, shell extensions, or other
		/// information that should be tied to the file type represented by the extension.
		/// </summary>
		public string Extension { get; private set; }

		/// <summary>
		/// Gets or sets the program id.
		/// </summary>
		public string ProgramId { get; set; }

		/// <summary>
		/// Gets or sets the MIME content type associated with the file type.
		/// </summary>
		public string ContentType { get; set; }

		/// <summary>
		/// Gets or sets a list of programs that can open the file.
		/// </summary>
		public string[] OpenWithList { get; set; }

		/// <summary>
		/// Gets or sets  the description of what the file is under the "Type" column in Details View of standard file dialogs, such as Open and Save As.
		/// </summary>
		public string PerceivedType { get; set; }

		/// <summary>
		/// Allows for default preview handlers. A preview handler for a file type that is registered under a UNSTRUCTURED file type, can be made the default preview handler for the file type using the PersistentHandler value and the PerceivedType value.
		/// </summary>
		public Guid PersistentHandler { get; set; }

		/// <summary>
		/// The name is used as given, so pass ".txt", not "txt".
		/// </summary>
		public static void Delete(string extension)
		{
			// Exists checks the default value, so a key without one is left in place.
			if (Registry.ClassesRoot.Exists(extension))
			{
				Registry.ClassesRoot.DeleteSubKeyTree(extension);
			}
		}

		public static ExtensionInfo Get(string extension)
		{
			// A leading dot is added when missing, e.g. "txt" becomes ".txt".
			extension = extension.StartsWith(".") ? extension : string.Format(".{0}", extension);

			if (!Registry.ClassesRoot.Exists(extension))
			{
				return new ExtensionInfo
				{
					Extension = extension,
					PersistentHandler = Guid.Empty
				};
			}

			var extensionInfo = new ExtensionInfo
			{
				Extension = extension,
				ProgramId = Registry.ClassesRoot.GetValueByPath(extension) as string,
				ContentType = Registry.ClassesRoot.GetValueByPath(extension, ContentTypeSubKeyName) as string,
				PerceivedType = Registry.ClassesRoot.GetValueByPath(extension, PerceivedTypeSubKeyName) as string
			};

			using (var extensionKey = Registry.ClassesRoot.CreateOrOpenSubKey(extension, false))
			using (var openWithListSubKey = extensionKey.OpenSubKey(OpenWithListSubKeyName))
			{
				if (openWithListSubKey != null)
				{
					// Each program in OpenWithList is stored as a subkey name, not as a value.
					extensionInfo.OpenWithList = openWithListSubKey.GetSubKeyNames();
				}
			}

			// This is the default value of the PersistentHandler subkey. Any present value must be
			// GUID text, or new Guid throws FormatException.
			var persistentHandler = Registry.ClassesRoot.GetValueByPath(string.Format("{0}\\{1}", extension, PersistentHandlerSubKeyName));
			extensionInfo.PersistentHandler = persistentHandler == null ? Guid.Empty : new Guid(persistentHandler.ToString());

			return extensionInfo;
		}

		public static void Set(ExtensionInfo info)
		{
			using (var extensionKey = Registry.ClassesRoot.CreateOrOpenSubKey(info.Extension))
			{
				// ProgramId must not be null, because SetValue rejects null.
				extensionKey.SetValue(string.Empty, info.ProgramId);

				// The list is removed and recreated, so afterwards it holds exactly
				// info.OpenWithList. A null list leaves it empty.
				using (var openWithListKey = extensionKey.OpenSubKey(OpenWithListSubKeyName))
				{
					if (openWithListKey != null)
					{
						extensionKey.DeleteSubKeyTree(OpenWithListSubKeyName);
					}
				}

				using (var openWithListKey = extensionKey.CreateOrOpenSubKey(OpenWithListSubKeyName))
				{
					if (info.OpenWithList != null)
					{
						foreach (string name in info.OpenWithList)
						{
							openWithListKey.CreateSubKey(name);
						}
					}
				}
			}

			Registry.ClassesRoot.SetValueByPath(info.Extension, PerceivedTypeSubKeyName, info.PerceivedType);
			Registry.ClassesRoot.SetValueByPath(info.Extension, ContentTypeSubKeyName, info.ContentType);

			// The Guid goes through SetValue as its ToString text, which Get reads back with new
			// Guid.
			Registry.ClassesRoot.SetValueByPath(string.Format("{0}\\{1}", info.Extension, PersistentHandlerSubKeyName), string.Empty, info.PersistentHandler);

			ShellNotification.NotifyOfChange();
		}
	}
}
