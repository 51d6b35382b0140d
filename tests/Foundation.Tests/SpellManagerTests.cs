/*
 * Drives SpellManager against a spell-checking web service. A first Check answers from what the
 * manager already knows and queries the service in the background, raising NewWordsChecked when
 * done, so a later Check gives the misspelled words. One test runs its own HttpListener that
 * answers broken XML and counts the requests; another loads and saves the dictionary file in its
 * line format.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Foundation.Spell;
using Xunit;

namespace Foundation.Tests
{
	/// <summary>
	/// Through SpellManager, joined as the example joins it, against the spell-service stand-in
	/// at SPELL_SERVICE_URL (stubs/run starts it).
	/// </summary>
	public class SpellManagerTests
	{
		/// <summary>
		/// The settings of the example; only the GET length limit varies, which chooses between GET
		/// and POST.
		/// </summary>
		private static SpellService Service(int maxGetQueryStringLenght)
		{
			return new SpellService
			{
				Url = Environment.GetEnvironmentVariable("SPELL_SERVICE_URL"),
				Get = "text={0}",
				Post = "text={0}",
				ContentType = "application/x-www-form-urlencoded",
				MaxGetQueryStringLenght = maxGetQueryStringLenght,
				ErrorNodeName = "error",
				OffsetAttributeName = "pos",
				LenghtAttributeName = "len",
				HintNode = "s"
			};
		}

		[Theory]
		[InlineData(1000)] // GET
		[InlineData(10)] // POST: the text is longer than MaxGetQueryStringLenght
		public void GivesTheMisspelledWordsWithTheSuggestionsOfTheService(int maxGetQueryStringLenght)
		{
			var manager = new SpellManager(Service(maxGetQueryStringLenght));
			var checkedEvent = new ManualResetEvent(false);
			manager.NewWordsChecked += words => checkedEvent.Set();

			// Nothing is known before the service answers, so the first Check is empty; waiting on
			// the event is what makes the second Check find the word.
			Assert.Empty(manager.Check("the quick brwon fox"));
			Assert.True(checkedEvent.WaitOne(TimeSpan.FromSeconds(30)));

			var misspelled = manager.Check("the quick brwon fox").Single();
			Assert.Equal("brwon", misspelled.Word);
			// "the " is 4 chars and "quick " 6 more, so "brwon" starts at 10.
			Assert.Equal(10, misspelled.Offset);
			Assert.Contains("brown", misspelled.AssotiatedWords);
		}

		[Fact]
		public void AsksAServiceThatAnswersBadXmlAgainOnlyOnTheNextCheck()
		{
			// Port 0 lets the system pick a free port, and the listener is stopped again so
			// HttpListener can bind that port.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			var requests = 0;
			new Thread(() =>
			{
				while (true)
					using (var response = listener.GetContext().Response)
					{
						Interlocked.Increment(ref requests);
						// An unclosed root element, so the answer can't be parsed as XML.
						var body = System.Text.Encoding.UTF8.GetBytes("<SpellResult>");
						response.OutputStream.Write(body, 0, body.Length);
					}
			}) { IsBackground = true }.Start();

			var service = Service(1000);
			service.Url = url;
			var manager = new SpellManager(service);
			manager.Check("brwon");
			Assert.True(SpinWait.SpinUntil(() => requests > 0, TimeSpan.FromSeconds(30)));
			// Waits a while so that a retry would have arrived; the count must still be 1.
			Thread.Sleep(500);
			Assert.Equal(1, requests);
			// The next Check asks again, so the failed query was not held as checked.
			manager.Check("brwon");
			Assert.True(SpinWait.SpinUntil(() => requests > 1, TimeSpan.FromSeconds(30)));
		}

		[Fact]
		public void LoadsTheDictionaryFileAndSavesItInTheSameFormat()
		{
			var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			try
			{
				var service = Service(1000);
				service.UseDictionaryFile = true;
				// The constructor creates a dictionary file that doesn't exist.
				service.DictionaryFileName = Path.Combine(directory, "missing.dic.txt");
				new SpellManager(service);
				Assert.True(File.Exists(service.DictionaryFileName));

				service.DictionaryFileName = Path.Combine(directory, "en.dic.txt");
				// Each line is a word, or a word, a colon and comma-separated suggestions; a colon
				// with nothing after it means no suggestions.
				File.WriteAllLines(service.DictionaryFileName, new[] { "word", "wrong:", "teh:the, tea" });
				var manager = new SpellManager(service);
				// The plain words and the suggestions, sorted, without the words before a colon.
				Assert.Equal(new[] { "tea", "the", "word" }, manager.GetRighthWords());
				string[] assotiations;
				Assert.True(manager.TryGetAssotiations("teh", out assotiations));
				Assert.Equal(new[] { "the", "tea" }, assotiations);
				Assert.True(manager.TryGetAssotiations("wrong", out assotiations));
				Assert.Empty(assotiations);

				var saved = Path.Combine(directory, "saved.dic.txt");
				manager.SaveDictionary(saved);
				// Nothing changed since loading, so SaveDictionary writes no file.
				Assert.False(File.Exists(saved));

				manager.SetAssotiations("brwon", new[] { "brown" });
				manager.SaveDictionary(saved);
				// Saved lines are sorted, and suggestions are joined by a bare comma where the
				// loaded file had a space.
				Assert.Equal(new[] { "brown", "brwon:brown", "tea", "teh:the,tea", "the", "word", "wrong:" }, File.ReadAllLines(saved));
			}
			finally
			{
				Directory.Delete(directory, true);
			}
		}
	}
}
