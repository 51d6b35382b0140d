/*
 * Finds words and search hits in plain strings. GetCurrentWord grows a run of word characters
 * outward from a caret position. SearchByRegex and SearchByPattern find the next hit forward or
 * backward; when whole words are required, they keep moving past hits until IsWholeWord accepts
 * one. All word tests share WholeWordRegex, which counts a string as one word only when its first
 * match spans it exactly.
 */
using System;
using System.Text.RegularExpressions;

namespace Foundation.ExtensionMethods {
    public static class StringExtensions {
        /// <summary>
        /// A match covers one maximal run of letters, digits or underscores. Comparing its length
        /// or value with the tested string therefore tells whether that string is exactly one word.
        /// </summary>
        public static readonly Regex WholeWordRegex = new Regex(@"\b\w+\b");

        /// <summary>
        /// Requires currentOffset between 0 and text.Length. For "foo bar" at offset 5 it returns
        /// "bar" with offset 4 and length 3. Between two non-word characters it returns an empty
        /// string with length 0.
        /// </summary>
        public static string GetCurrentWord(this string text, int currentOffset, out int offset,
            out int length) {
            var prefix = string.Empty;
            var postfix = string.Empty;

            var prefixOffset = currentOffset;
            var postfixOffset = currentOffset;

            // Each pass takes the i characters ending at currentOffset and stops at the first that
            // is not all word characters. The pass with i = 0 always succeeds, so prefixOffset
            // starts at currentOffset.
            for (var i = 0; currentOffset - i >= 0; i++) {
                var str = text.Substring(currentOffset - i, i);
                var match = WholeWordRegex.Match(str);

                if (str.Length != match.Length)
                    break;

                prefixOffset = currentOffset - i;
                prefix = str;
            }

            for (var i = 0; currentOffset + i <= text.Length; i++) {
                var str = text.Substring(currentOffset, i);
                var match = WholeWordRegex.Match(str);

                if (str.Length != match.Length)
                    break;

                postfixOffset = currentOffset + i;
                postfix = str;
            }

            offset = prefixOffset;
            length = postfixOffset - prefixOffset;

            return prefix + postfix;
        }

        /// <summary>
        ///     Search text using regular expressions
        /// </summary>
        /// <param name="text">Text to search</param>
        /// <param name="pattern">Search pattern</param>
        /// <param name="startIndex">Start index to search</param>
        /// <param name="directSearch">Search in direct order</param>
        /// <param name="matchCase">Case sensitive option</param>
        /// <param name="matchWholeWord">Match whole word</param>
        /// <returns>Match instance</returns>
        public static Match SearchByRegex(this string text,
            string pattern,
            int startIndex = 0,
            bool directSearch = true,
            bool matchCase = true,
            bool matchWholeWord = false) {
            var options = (directSearch ? RegexOptions.None : RegexOptions.RightToLeft)
                | (matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);

            var regex = new Regex(pattern, options);

            while (true) {
                var match = regex.Match(text, startIndex);
                var str = match.ToString();

                // A failed match has an empty string, so it is returned as is and callers must
                // check Success. A hit that is not a whole word moves the start one character in
                // the search direction.
                if (!matchWholeWord || string.IsNullOrEmpty(str) || text.IsWholeWord(str, match.Index))
                    return match;

                if (directSearch) {
                    startIndex++;
                }
                else
                    startIndex--;
            }
        }

        /// <summary>
        /// Search text by string pattern
        /// </summary>
        /// <param name="text">Text to search</param>
        /// <param name="pattern">Search pattern</param>
        /// <param name="startIndex">Start index to search</param>
        /// <param name="directSearch">Search in direct order</param>
        /// <param name="matchCase">Case sensitive option</param>
        /// <param name="matchWholeWord">Match whole word</param>
        /// <returns>Match index (when not found return -1)</returns>
        public static int SearchByPattern(
            this string text,
            string pattern,
            int startIndex,
            bool directSearch = true,
            bool matchCase = true,
            bool matchWholeWord = false) {
            var caseSensitivity = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

            while (true) {
                if (startIndex <= 0 && !directSearch)
                    return -1;

                startIndex =
                    directSearch
                    ? text.IndexOf(pattern, startIndex, caseSensitivity)
                    : text.LastIndexOf(pattern, startIndex - 1, caseSensitivity);

                // Stops on a miss (-1), on an index at or past the end of text, or on an accepted
                // hit. A rejected hit is skipped by the pattern's length.
                if (!matchWholeWord || startIndex < 0 || text.Length <= startIndex || text.IsWholeWord(pattern, startIndex))
                    return startIndex;

                if (directSearch)
                    startIndex += pattern.Length;
                else
                    startIndex -= pattern.Length;
            }
        }

        /// <summary>
        /// Only the characters around the word are read from text. For example, "ncat " matches
        /// "ncat", not "cat", so a hit inside "concat" is rejected.
        /// </summary>
        public static bool IsWholeWord(this string text, string word, int wordStartIndex = 0) {
            var prefix = string.Empty;
            var postfix = string.Empty;

            if (wordStartIndex > 0 && text.Length > 0) {
                prefix = text.Substring(wordStartIndex - 1, 1);
            }

            if (text.Length > 0 && text.Length > wordStartIndex + word.Length) {
                postfix = text.Substring(wordStartIndex + word.Length, 1);
            }

            var testWord = prefix + word + postfix;
            var match = WholeWordRegex.Match(testWord);

            return match.Value == word;
        }
    }
}
