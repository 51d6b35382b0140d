/*
 * Declares two COM interop interfaces, matched to the COM types by their GUIDs and marked for type
 * equivalence, through which a shortcut's target path is read or written and, for the first one,
 * saved.
 */
namespace IWshRuntimeLibrary
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier, Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), DefaultMember("FullName")]
    public interface IWshShortcut
    {
        /// <summary>
        /// The getter and setter share one dispatch id, and the path crosses as a BSTR.
        /// </summary>
        string TargetPath { [DispId(0x3ed)] [return: MarshalAs(UnmanagedType.BStr)]
        get; [DispId(0x3ed)] [param: In, MarshalAs(UnmanagedType.BStr)]
        set; }
        [DispId(0x7d1)]
        void Save();
    }
    
    [ComImport, DefaultMember("FullName"), TypeIdentifier, Guid("F935DC2B-1CF0-11D0-ADB9-00C04FD58A0B")]
    public interface IWshURLShortcut
    {
        string TargetPath { [DispId(0x3ed)] [return: MarshalAs(UnmanagedType.BStr)]
        get; [DispId(0x3ed)] [param: In, MarshalAs(UnmanagedType.BStr)]
        set; }
    }
}
