/*
 * Checks word and search helpers on short fixed texts, with caret and start positions chosen at
 * word edges and inside longer words.
 */
using Foundation.ExtensionMethods;
using Xunit;

namespace Foundation.Tests
{
	public class StringExtensionsTests
	{
		/// <summary>
		/// In "foo bar  baz", caret 3 is just after "foo" and still counts as in it, while caret 8
		/// lies between the two spaces and gives an empty word at 8.
		/// </summary>
		[Theory]
		[InlineData(5, "bar", 4, 3)] // inside
		[InlineData(4, "bar", 4, 3)] // at its start
		[InlineData(3, "foo", 0, 3)] // at its end
		[InlineData(8, "", 8, 0)] // between words
		public void GetCurrentWordGivesTheWordAroundTheCaret(int caret, string word, int offset, int length)
		{
			int foundOffset, foundLength;
			Assert.Equal(word, "foo bar  baz".GetCurrentWord(caret, out foundOffset, out foundLength));
			Assert.Equal(offset, foundOffset);
			Assert.Equal(length, foundLength);
		}

		[Fact]
		public void SearchByRegexSearchesBothWaysWithCaseAndWholeWord()
		{
			Assert.Equal(6, "Hello World".SearchByRegex("world", matchCase: false).Index);
			Assert.False("Hello World".SearchByRegex("world").Success);

			const string text = "cat concat cat";
			// Forward from 1, the whole-word search skips the "cat" inside "concat" at 7 and finds
			// the last one at 11.
			Assert.Equal(11, text.SearchByRegex("cat", 1, matchWholeWord: true).Index);
			Assert.Equal(7, text.SearchByRegex("cat", 1).Index);
			// With false as the third argument the search runs backwards from 11: whole word gives
			// 0, plain gives the "cat" of "concat" at 7.
			Assert.Equal(0, text.SearchByRegex("cat", 11, false, matchWholeWord: true).Index);
			Assert.Equal(7, text.SearchByRegex("cat", 11, false).Index);
		}

		[Fact]
		public void SearchByPatternSearchesBothWaysWithCaseAndWholeWord()
		{
			const string text = "cat concat";
			Assert.Equal(7, text.SearchByPattern("cat", 1));
			Assert.Equal(-1, text.SearchByPattern("cat", 1, matchWholeWord: true));
			Assert.Equal(7, text.SearchByPattern("cat", 10, false));
			Assert.Equal(0, text.SearchByPattern("cat", 10, false, matchWholeWord: true));
			// Backwards from 0 there is no match, though "cat" starts at 0; -1 means not found.
			Assert.Equal(-1, text.SearchByPattern("cat", 0, false));

			Assert.Equal(-1, text.SearchByPattern("CAT", 0));
			Assert.Equal(0, text.SearchByPattern("CAT", 0, matchCase: false));
		}

		[Fact]
		public void IsWholeWordTestsTheNeighbouringCharacters()
		{
			Assert.True("cat concat".IsWholeWord("cat"));
			// At 7 "cat" ends "concat", and the letter before it makes it no whole word.
			Assert.False("cat concat".IsWholeWord("cat", 7));
			Assert.False("concat".IsWholeWord("con"));
		}
	}
}
