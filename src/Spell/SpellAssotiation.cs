/*
 * A word found at an offset in checked text, with its suggested words.
 */
namespace Foundation.Spell
{
	public class SpellAssotiation
	{
		public string Word { get; set; }
		public int Offset { get; set; }
		public int Lenght { get { return Word.Length; } }
		public string[] AssotiatedWords { get; set; }
	}
}
