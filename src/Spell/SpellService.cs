namespace Foundation.Spell
{
	/// <summary>
	/// Describes a spell-checking web service: where it is, how to ask it and how to read its XML
	/// answer.
	/// </summary>
	public class SpellService
	{
		/// <summary>
		/// Names the dictionary file, "Name.dic.txt", when DictionaryFileName is empty.
		/// </summary>
		public string Name { get; set; }
		public string Url { get; set; }
		/// <summary>
		/// Query template for GET, with {0} for the text, e.g. "text={0}". Empty means POST only.
		/// </summary>
		public string Get { get; set; }
		/// <summary>
		/// Body template for POST, with {0} for the text.
		/// </summary>
		public string Post { get; set; }
		public string ContentType { get; set; }
		public int MinQueryStringLenght { get; set; }
		/// <summary>
		/// A longer text is sent by POST.
		/// </summary>
		public int MaxGetQueryStringLenght { get; set; }
		/// <summary>
		/// Pause after each query, in milliseconds.
		/// </summary>
		public int QueryTimeout { get; set; }
		/// <summary>
		/// Name of the suggestion nodes inside an error; empty means tab-separated error text.
		/// </summary>
		public string HintNode { get; set; }
		public string ErrorNodeName { get; set; }
		public string OffsetAttributeName { get; set; }
		public string LenghtAttributeName { get; set; }
		public bool IgnoreEmptyErrors { get; set; }
		public bool UseDictionaryFile { get; set; }
		public string DictionaryFileName { get; set; }
	}
}
