/*
 * Finds the words in a text and returns, for each occurrence whose dictionary entry has a
 * suggestion array, those suggestions. Words not yet in the dictionary are pushed as one
 * space-joined string onto a stack that a background thread drains when a spell service is given.
 * That thread batches unseen words, queries the service by GET or POST, parses the XML reply for
 * error nodes, records every sent word and its hints, and raises NewWordsChecked. Both threads
 * share the dictionary and the stack under locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Foundation.ExtensionMethods;

namespace Foundation.Spell
{
	internal class SpellChecker
	{
		/// <summary>
		/// Starts with an empty handler so it can be raised without a null check.
		/// </summary>
		public event Action<string[]> NewWordsChecked = words => { };
		private readonly Stack<string> _checkStack = new Stack<string>();
		private readonly EventWaitHandle _checkEvent = new ManualResetEvent(true);
		private readonly SortedList<string, string[]> _dictionary = new SortedList<string, string[]>();

		public SpellChecker(SpellService webService = null, SortedList<string, string[]> dictionary = null)
		{
			WebService = webService;
			ExceptionStack = new Stack<Exception>();
			// A given dictionary is used as is, so words learned here appear in the caller's list.
			_dictionary = dictionary ?? _dictionary;
			if (WebService != null)
				new Thread(Check) { IsBackground = true }.Start();
			TryUseWebService = true;
		}

		public Stack<Exception> ExceptionStack { get; private set; }
		public SpellService WebService { get; private set; }
		public bool TryUseWebService { get; set; }

		public void SetAssotiatedWords(string word, string[] assotiatedWords)
		{
			// Each suggestion also becomes a key with null, or, if already a key, is replaced in
			// the passed array by the stored key string, so the array is changed in place.
			if (!_dictionary.ContainsKey(word))
				_dictionary.Add(word, null);
			_dictionary[word] = assotiatedWords;
			// With null the word counts as known but has no suggestions, so Check reports nothing
			// for it.
			if (assotiatedWords == null) return;
			for (var i = 0; i < assotiatedWords.Length; i++)
			{
				var a = assotiatedWords[i];
				var ia = _dictionary.IndexOfKey(a);
				if (ia < 0)
					_dictionary.Add(a, null);
				else
					assotiatedWords[i] = _dictionary.Keys[ia];
			}
		}

		public List<SpellAssotiation> Check(string text, out string[] newWords)
		{
			var matches = StringExtensions.WholeWordRegex.Matches(text).Cast<Match>().ToArray();
			var items = matches.Select(match => match.Value).Distinct().ToArray();
			// The worker writes the dictionary under its lock, so it is read under it too.
			lock (_dictionary)
				newWords = items.Where(word => !_dictionary.ContainsKey(word)).ToArray();
			// newWords is still returned when no request is queued.
			if (WebService != null && newWords.Any() && TryUseWebService)
			{
				var join = newWords.Aggregate((a, b) => a + " " + b);
				// Pushed and signalled under the lock of the worker's check and reset, so the
				// text is not missed.
				lock (_checkStack)
				{
					_checkStack.Push(join);
					_checkEvent.Set();
				}
			}
			// Shared by both lambdas: TryGetValue in Where sets it just before Select reads it for
			// the same match, relying on LINQ evaluating one item at a time.
			string[] assotiatedWords = null;
			List<SpellAssotiation> assotiations;
			lock (_dictionary)
				assotiations = matches
					.Where(wordMatch => _dictionary.TryGetValue(wordMatch.Value, out assotiatedWords) && assotiatedWords != null)
					.Select(wordMatch => new SpellAssotiation
					{
						Word = wordMatch.Value,
						Offset = wordMatch.Index,
						AssotiatedWords = assotiatedWords
					})
					.ToList();
			return assotiations;
		}

		private void Check()
		{
			do
			{
				var textForCheck = string.Empty;
				try
				{
					lock (_checkStack)
						if (_checkStack.Count == 0 || !TryUseWebService)
							_checkEvent.Reset();
					_checkEvent.WaitOne();
					while (_checkStack.Count > 0)
					{
						string text;
						lock (_checkStack)
							text = _checkStack.Pop();
						var matches = StringExtensions.WholeWordRegex.Matches(text).Cast<Match>().ToList();
						var items = matches.Select(match => match.Value).Distinct().ToList();
						List<string> itemsForChecking;
						lock (_dictionary)
							itemsForChecking = items.Where(word => !_dictionary.ContainsKey(word) && !textForCheck.Split().Contains(word)).ToList();
						if (!itemsForChecking.Any()) continue;
						textForCheck += itemsForChecking.Aggregate((a, b) => a + " " + b) + " ";
						// Pops are joined until the batch reaches MinQueryStringLenght; texts left
						// on the stack wait for the next round.
						if (textForCheck.Length >= WebService.MinQueryStringLenght)
							break;
					}
					if (string.IsNullOrWhiteSpace(textForCheck))
						continue;
					// POST is used when the service has no GET format or the batch exceeds
					// MaxGetQueryStringLenght; the batch is the format argument either way.
					var ret = string.IsNullOrEmpty(WebService.Get) || textForCheck.Length > WebService.MaxGetQueryStringLenght
							? WebHelper.HttpPost(WebService.Url, WebService.ContentType, string.Format(WebService.Post, textForCheck), null)
							: WebHelper.HttpGet(WebService.Url + "?" + string.Format(WebService.Get, textForCheck));
					if (string.IsNullOrWhiteSpace(ret)) continue;
					var xml = XElement.Parse(ret);
					// Hints come from HintNode descendants when set, otherwise from the error
					// element's text split on tabs.
					var getAssotiatedWords = (!string.IsNullOrEmpty(WebService.HintNode))
						? ((Func<XElement, string[]>)(e => e.Descendants(WebService.HintNode).Select(n => n.Value).ToArray()))
						: ((Func<XElement, string[]>)(e => e.Value.Split('\t')));
					var xmlErrors = xml.Descendants(WebService.ErrorNodeName);
					var serviceAssotiations = xmlErrors
							.Select(xmlElement => new {xmlElement, offsetAttribute = xmlElement.Attribute(WebService.OffsetAttributeName), lengthAttribute = xmlElement.Attribute(WebService.LenghtAttributeName)})
							.Where(a => a.lengthAttribute != null && a.offsetAttribute != null && (!WebService.IgnoreEmptyErrors || !string.IsNullOrEmpty(a.xmlElement.Value)))
							.Select(a => new {a.xmlElement, offset = int.Parse(a.offsetAttribute.Value), length = int.Parse(a.lengthAttribute.Value)})
							.Select(a => new SpellAssotiation
							{
								Offset = a.offset,
								Word = textForCheck.Substring(a.offset, a.length),
								AssotiatedWords = getAssotiatedWords(a.xmlElement)
							})
							.ToList();
					// Every sent word becomes known even without an error, so it is not queried
					// again; only words matched to an error get suggestions.
					var words = textForCheck.TrimEnd().Split();
					foreach (var word in words)
					{
						lock (_dictionary)
							if (!_dictionary.ContainsKey(word))
								_dictionary.Add(word, null);
						var assotiation = serviceAssotiations.FirstOrDefault(a => a.Word == word);
						if (assotiation != null)
							lock (_dictionary)
								SetAssotiatedWords(word, assotiation.AssotiatedWords);
					}
					NewWordsChecked(words);
					// Pause between queries when the service sets a timeout, in milliseconds.
					if (WebService.QueryTimeout > 0)
						Thread.Sleep(WebService.QueryTimeout);
				}
				catch (Exception ex)
				{
					// The failed batch is requeued and the exception kept for the caller to
					// inspect. The worker then waits for the next Check, so a failing service is
					// asked once a check rather than over and over.
					lock (_checkStack)
					{
						_checkStack.Push(textForCheck);
						_checkEvent.Reset();
					}
					lock (ExceptionStack)
						ExceptionStack.Push(ex);
				}
			} while (_checkEvent != null);
		}
	}
}
