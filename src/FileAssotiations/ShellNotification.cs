using System;
using System.Runtime.InteropServices;

namespace Foundation.FileAssotiations
{
	/// <summary>
	/// Tells the Windows shell that file associations have changed, so that it reads them again.
	/// </summary>
	public static class ShellNotification
	{
		private const int SHCNE_ASSOCCHANGED = 0x08000000;
		private const uint SHCNF_IDLIST = 0;

		[DllImport("shell32.dll")]
		private static extern void SHChangeNotify(int eventId, uint flags, IntPtr item1, IntPtr item2);

		public static void NotifyOfChange()
		{
			SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
		}
	}
}
