using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Foundation.ExtensionMethods;
using Foundation.Spell;

namespace Foundation.Example
{
	/// <summary>
	/// Spell-checks the text given on the command line through the web service at
	/// SPELL_SERVICE_URL, and prints each misspelled word with its suggestions.
	/// </summary>
	internal static class Program
	{
		private static void Main(string[] args)
		{
			var service = new SpellService
			{
				Name = "en",
				Url = Environment.GetEnvironmentVariable("SPELL_SERVICE_URL"),
				Get = "text={0}",
				Post = "text={0}",
				ContentType = "application/x-www-form-urlencoded",
				MaxGetQueryStringLenght = 1000,
				ErrorNodeName = "error",
				OffsetAttributeName = "pos",
				LenghtAttributeName = "len",
				HintNode = "s",
				UseDictionaryFile = true
			};
			var text = string.Join(" ", args);
			var manager = new SpellManager(service);
			var checkedEvent = new ManualResetEvent(false);
			manager.NewWordsChecked += words => checkedEvent.Set();

			manager.Check(text);
			// Words that the dictionary file already holds are not asked for again.
			string[] known;
			if (StringExtensions.WholeWordRegex.Matches(text).Cast<Match>().Any(m => !manager.TryGetAssotiations(m.Value, out known)))
				checkedEvent.WaitOne(TimeSpan.FromSeconds(30));

			foreach (var assotiation in manager.Check(text))
				Console.WriteLine("{0}: {1}", assotiation.Word, string.Join(", ", assotiation.AssotiatedWords));
			manager.SaveDictionary(PathProvider.FindFileByName(service.Name + ".dic.txt"));
		}
	}
}
