namespace Foundation.FileAssotiations
{
    using System;

    /// <summary>
    /// Values mirror the shell's FILETYPEATTRIBUTEFLAGS bit values stored in a file type's
    /// EditFlags registry value, combined with bitwise OR.
    /// </summary>
    [Flags]
    public enum EditFlags : uint
    {
        None = 0x00000000,
        Exclude = 0x00000001,   // File type is explicitly excluded.
        Show = 0x00000002,   // File type should be displayed.
        HasExtension = 0x00000004,   // A file extension exists.
        NoEdit = 0x00000008,   // File type is not editable.
        NoRemove = 0x00000010,   // File type cannot be deleted.
        NoNewVerb = 0x00000020,   // Verb list look-up is disabled.
        NoEditVerb = 0x00000040,   // Verb editing is disabled.
        NoRemoveVerb = 0x00000080,   // Verb deletion is disabled.
        NoEditDesc = 0x00000100,   // File type description cannot be edited.
        NoEditIcon = 0x00000200,   // Default icon cannot be edited.
        NoEditDflt = 0x00000400,   // Current verb cannot be edited.
        NoEditVerbCmd = 0x00000800,   // Verb command line cannot be edited.
        NoEditVerbExe = 0x00001000,   // Verb application cannot be edited.
        /// <summary>
        /// Bit 0x4000 has no member here, so the next value jumps to 0x8000.
        /// </summary>
        NoDDE = 0x00002000,   // DDE commands should not be used.
        NoEditMIME = 0x00008000,   // MIME information cannot be edited.
        OpenIsSafe = 0x00010000,   // Verb is safe of main view.
        AlwaysUnsafe = 0x00020000,   // Verb is not safe of main view.
        AlwaysShowExtension = 0x00040000,   // Always display the file extension (see SHELLFLAGSTATE.ShowExtensions).
        /// <summary>
        /// Bit 0x80000 has no member here.
        /// </summary>
        NoRecentDocuments = 0x00100000  // Don't keep a list of frequently used documents.
    }

}
