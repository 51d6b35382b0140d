/*
 * Holds an icon location written as a path plus an optional comma-separated index, parsing it from
 * that string and writing it back.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Foundation.FileAssotiations {
    public class ProgramIcon {
        /// <summary>
        /// Path to icon
        /// </summary>
        public string Path {
            get;
            set;
        }

        /// <summary>
        /// Index in current icon package
        /// </summary>
        public int Index {
            get;
            set;
        }

        public static ProgramIcon Parse(string registryString) {
            if (string.IsNullOrEmpty(registryString))
                return new ProgramIcon();
            // Only the first two parts are read, so "icons.dll,3" gives Path "icons.dll" and Index
            // 3. A non-numeric index makes int.Parse throw, and empty input gives a null Path with
            // Index 0.
            var parts = registryString.Split(new[] {','});
            var path = parts.Length > 0 ? parts[0] : null;
            var index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            return new ProgramIcon {Path = path, Index = index};
        }

        public override string ToString() {
            if (string.IsNullOrEmpty(Path))
                return string.Empty;
            return string.Format("{0},{1}", Path, Index.ToString(CultureInfo.InvariantCulture));
        }
    }
}
