/*
 * Wraps a spell checker with a cache of results per text, a word dictionary shared with the
 * checker, and a timed pause of the web service after repeated errors. The constructor hands one
 * sorted list to the checker and can fill it from a text file. It records the list's size so
 * SaveDictionary can skip writing when no word was added. Methods here lock that list while
 * reading or changing it, and newly checked words are raised through NewWordsChecked and added to
 * the static AllWords collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;

namespace Foundation.Spell
{
	/// <summary>
	/// Manages checking words
	/// </summary>
	public class SpellManager
	{
		/// <summary>
		/// Raises when new words have been checked (including from web service)
		/// </summary>
		public event Action<string[]> NewWordsChecked = words => { };


		private readonly SpellChecker _checker;
		/// <summary>
		/// Keyed by the exact text and filled only for texts whose check left no unknown words.
		/// </summary>
		private readonly Dictionary<string, List<SpellAssotiation>> _cache = new Dictionary<string, List<SpellAssotiation>>();
		private readonly SortedList<string, string[]> _dictionary;
		/// <summary>
		/// Count right after loading, compared in SaveDictionary; stays 0 when no dictionary file
		/// is used.
		/// </summary>
		private readonly int _dictionarySize;

		/// <summary>
		/// When web service connection problems appear, it will not be tried during some time.
		/// After each connection problem the retry period will be increased by 1 sec.
		/// </summary>
		private int _connectionAttempts = 1;

		/// <summary>
		/// Initializes a new instance of the <see cref="SpellManager"/> class.
		/// </summary>
		/// <param name="service">The service definition.</param>
		public SpellManager(SpellService service)
		{
			_dictionary = new SortedList<string, string[]>();
			_checker = new SpellChecker(service, _dictionary);
			// Re-raises the checker's event through this class's event, so handlers added later,
			// including the one at the end of the constructor, receive the checker's words.
			_checker.NewWordsChecked += words => NewWordsChecked(words);

			if (!service.UseDictionaryFile)
			{
				return;
			}

			var file = string.IsNullOrEmpty(service.DictionaryFileName) ? service.Name + ".dic.txt" : service.DictionaryFileName;
			file = PathProvider.FindFileByName(file, null);

			LoadDictionary(file);

			_dictionarySize = _dictionary.Count;
			lock (_dictionary)
			{
				// AllWords is static and shared across instances, so words another manager already
				// added are skipped.
				foreach (string word in _dictionary.Keys.Where(word => !AllWords.Contains(word)))
				{
					AllWords.Add(word);
				}
			}

			NewWordsChecked += strings =>
			{
				foreach (string word in strings.Where(word => !AllWords.Contains(word)))
				{
					AllWords.Add(word);
				}
			};
		}

		public SpellService WebService
		{
			get { return _checker.WebService; }
		}

		public List<SpellAssotiation> Check(string text)
		{
			List<SpellAssotiation> assotiations;

			if (_cache.TryGetValue(text, out assotiations))
			{
				return assotiations;
			}

			// At seven or more recorded exceptions the service is turned off and a background
			// thread turns it on again after 1000 × _connectionAttempts ms. Successive pauses are
			// 1 s, 2 s and so on, up to a cap of 6 s.
			if (_checker.ExceptionStack.Count >= 7)
			{
				_checker.TryUseWebService = false;
				lock (_checker.ExceptionStack)
					_checker.ExceptionStack.Clear();

				new Thread(() =>
						{
							Thread.Sleep(1000*_connectionAttempts);
							_checker.TryUseWebService = true;

							if (_connectionAttempts < 6)
							{
								_connectionAttempts++;
							}
						}) { IsBackground = true }.Start();
			}

			string[] unknownWords;
			assotiations = _checker.Check(text, out unknownWords);

			// A text with unknown words is not cached, so the next call for it runs the checker
			// again.
			if (!unknownWords.Any())
			{
				_cache.Add(text, assotiations);
			}

			return assotiations;
		}

		public List<string> GetRighthWords()
		{
			// Returns the keys whose value is null.
			lock (_dictionary)
				return _dictionary.Where(p => p.Value == null).Select(p => p.Key).ToList();
		}

		public void SetAssotiations(string word, string[] assotiations)
		{
			lock (_dictionary)
			{
				_checker.SetAssotiatedWords(word, assotiations);
			}
		}

		public bool TryGetAssotiations(string word, out string[] assotiations)
		{
			lock (_dictionary)
				return _dictionary.TryGetValue(word, out assotiations);
		}

		public void SaveDictionary(string fileName)
		{
			lock (_dictionary)
			{
				// An equal count means no word was added, so nothing is written, even if
				// associations were replaced.
				if (_dictionarySize == _dictionary.Count)
				{
					return;
				}
				// Each entry becomes "word" for a null value, "word:" for an empty array, or
				// "word:a,b" otherwise, which is the form LoadDictionary reads.
				var lines =
					_dictionary.Select(
						pair =>
						pair.Key + (pair.Value == null ? string.Empty :
									":" + (pair.Value.Any() ? pair.Value.Aggregate((a, b) => a + "," + b) : string.Empty)))
						.ToList();
				File.WriteAllLines(fileName, lines);
			}
		}

		public static readonly ObservableCollection<string> AllWords = new ObservableCollection<string>();

		private void LoadDictionary(string fileName)
		{
			if (File.Exists(fileName))
			{
				var lines = File.ReadAllLines(fileName);
				foreach (string line in lines)
				{
					int index = line.IndexOf(':');

					// With no colon, or a colon as the first character, the whole line is passed
					// as the word with null associations.
					if (index < 1)
					{
						_checker.SetAssotiatedWords(line, null);
					}
					else
					{
						var word = line.Substring(0, index).Trim();
						// Splits on commas and colons and drops empty pieces; for example, "teh:
						// the, ten" gives word "teh" with "the" and "ten" after trimming.
						var assotiations = line.Substring(index + 1).Split(',', ':').Where(w => !string.IsNullOrEmpty(w)).ToArray();
						for (int i = 0; i < assotiations.Length; i++)
						{
							assotiations[i] = assotiations[i].Trim();
						}
						_checker.SetAssotiatedWords(word, assotiations);
					}
				}
			}
			else
			{
				File.Create(fileName).Close();
			}
		}
	}
}
