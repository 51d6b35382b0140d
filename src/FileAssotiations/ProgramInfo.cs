using System;
using System.Collections.Generic;
using System.Linq;
using Foundation.ExtensionMethods;
using Microsoft.Win32;

namespace Foundation.FileAssotiations
{
	// https://msdn.microsoft.com/en-us/library/cc144175.aspx

	public class ProgramInfo
	{
		/// <summary>
		/// Every name here is read and written under the ProgID key itself.
		/// </summary>
		private const string AlwaysShowExtensionSubKeyName = "AlwaysShowExt";
		private const string DefaultIconSubKeyName = "DefaultIcon";
		private const string EditFlagsValueName = "EditFlags";
		private const string ShellSubKeyName = "shell";

		/// <summary>
		/// Specifies whether the file name extension for the file type is always displayed, even if "Hide extensions for known file types" is selected.
		/// </summary>
		public bool AlwaysShowExtension { get; set; }

		/// <summary>
		/// Gets or sets the description that is displayed to users.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the specifications and restrictions for the verbs associated with the ProgID. An editable value which determines if the shell verb commands are saved to the key and if the commands are editable by using Folder Options. If no value is being specified, the default setting will be FILE_ATTRIBUTE_READONLY|FILE_ATTRIBUTE_HIDDEN.
		/// </summary>
		public EditFlags EditFlags { get; set; }

		/// <summary>
		/// Gets or sets file icon
		/// </summary>
		public ProgramIcon DefaultIcon { get; set; }

		/// <summary>
		/// Gets or sets collection of program verbs
		/// </summary>
		public List<ProgramVerb> Verbs { get; set; }

		/// <summary>
		/// Gets program id.
		/// </summary>
		public string ProgramId { get; private set; }


		public static void Delete(string programId)
		{
			// Exists checks the key's default value, so a key that has no default value counts as
			// absent and is not deleted.
			if (Registry.ClassesRoot.Exists(programId))
			{
				Registry.ClassesRoot.DeleteSubKeyTree(programId);
			}
		}

		/// <summary>
		/// Opens and reads program association info.
		/// </summary>
		public static ProgramInfo Get(string programId)
		{
			// A key that has no default value also takes this path and yields an empty info whose
			// Verbs is null.
			if (!Registry.ClassesRoot.Exists(programId))
			{
				return new ProgramInfo
				{
					ProgramId = programId,
					EditFlags = EditFlags.None
				};
			}

			var programInfo = new ProgramInfo()
			{
				ProgramId = programId,
				AlwaysShowExtension = Registry.ClassesRoot.Exists(string.Format(@"{0}\{1}", programId, AlwaysShowExtensionSubKeyName)),
				Description = Registry.ClassesRoot.GetValueByPath(programId) as string,
				DefaultIcon = ProgramIcon.Parse(Registry.ClassesRoot.GetValueByPath(string.Format(@"{0}\{1}", programId, DefaultIconSubKeyName)) as string)
			};

			// Set stores the flags as a DWORD, as the shell reads them. Flag names as text parse
			// too; any other value leaves the default flags.
			var editFlags = Registry.ClassesRoot.GetValueByPath(programId, EditFlagsValueName);

			EditFlags parsedEditFlags;
			if (editFlags is int)
			{
				programInfo.EditFlags = (EditFlags)(int)editFlags;
			}
			else if (editFlags is string && Enum.TryParse((string)editFlags, out parsedEditFlags))
			{
				programInfo.EditFlags = parsedEditFlags;
			}

			// Both keys are opened with create, so reading also creates an empty "shell" subkey
			// when none exists.
			using (var programKey = Registry.ClassesRoot.CreateOrOpenSubKey(programId, true))
			using (var shellSubKey = programKey.CreateOrOpenSubKey(ShellSubKeyName, true))
			{
				var verbSubKeys = shellSubKey.GetSubKeyNames();

				// Each subkey of "shell" is one verb. Its command is the default value of
				// "verb\command", or null when that is missing.
				programInfo.Verbs =
					verbSubKeys.Select(verbSubKey => new ProgramVerb(verbSubKey, shellSubKey.GetValueByPath(verbSubKey + "\\command") as string)).ToList();
			}
			return programInfo;
		}

		public static void Set(ProgramInfo info)
		{
			using (var programIdKey = Registry.ClassesRoot.CreateOrOpenSubKey(info.ProgramId, true))
			{
				// The old shell tree is removed first, so verbs not in info.Verbs are dropped
				// rather than merged.
				using (var shellSubKey = programIdKey.OpenSubKey(ShellSubKeyName))
				{
					if (shellSubKey != null)
					{
						programIdKey.DeleteSubKeyTree(ShellSubKeyName);
					}
				}

				using (var shellSubKey = programIdKey.CreateOrOpenSubKey(ShellSubKeyName, true))
				{
					// Verbs must not be null here.
					foreach (ProgramVerb verb in info.Verbs)
					{
						shellSubKey.SetValueByPath(verb.Name + "\\command", string.Empty, verb.Command);
					}
				}

				// The subkey gets a default value, which Get's Exists asks for.
				if (info.AlwaysShowExtension)
				{
					programIdKey.SetValueByPath(AlwaysShowExtensionSubKeyName, string.Empty, string.Empty);
				}
				else if (programIdKey.Exists(AlwaysShowExtensionSubKeyName))
				{
					programIdKey.DeleteSubKeyTree(AlwaysShowExtensionSubKeyName);
				}

				// Description must not be null. SetValue rejects null, unlike SetValueByPath,
				// which writes an empty string instead.
				programIdKey.SetValue(string.Empty, info.Description);
			}

			// DefaultIcon must not be null.
			Registry.ClassesRoot.SetValueByPath(string.Format(@"{0}\{1}", info.ProgramId, DefaultIconSubKeyName), string.Empty, info.DefaultIcon.ToString());
			Registry.ClassesRoot.SetValueByPath(info.ProgramId, EditFlagsValueName, (int)info.EditFlags);

			ShellNotification.NotifyOfChange();
		}
	}
}
