/*
 * Checks that Localizing fills a dependency property from a ResourceManager, fills it again when
 * the culture changes, and falls back to the key itself when no manager holds it. The static
 * Managers list and Culture are reset in finally, since every Localizing shares them.
 */
using System.Globalization;
using System.Resources;
using System.Windows;
using Foundation.MarkupExtensions;
using Xunit;

namespace Foundation.Tests
{
	public class LocalizingTests
	{
		private class Target : DependencyObject
		{
			public static readonly DependencyProperty TextProperty =
				DependencyProperty.Register("Text", typeof(string), typeof(Target));
		}

		[Fact]
		public void GivesTheStringOfTheCultureAgainWhenTheCultureChanges()
		{
			Localizing.Managers.Add(new ResourceManager("Foundation.Tests.Strings", typeof(LocalizingTests).Assembly));
			try
			{
				Localizing.Culture = CultureInfo.InvariantCulture;
				var target = new Target();
				// Giving a real target object and property registers the extension, which is what
				// lets the Culture change below write into the property.
				var value = new Localizing("Greeting").ProvideValue(new SelfProvider(target, Target.TextProperty));
				target.SetValue(Target.TextProperty, value);
				Assert.Equal("Hello", target.GetValue(Target.TextProperty));

				Localizing.Culture = new CultureInfo("de");
				// The Culture setter updates registered targets before it returns, so the new
				// string is there at once.
				Assert.Equal("Hallo", target.GetValue(Target.TextProperty));

				Assert.Equal("NoSuchKey", new Localizing("NoSuchKey").ProvideValue(new SelfProvider(target, Target.TextProperty)));
			}
			finally
			{
				Localizing.Managers.Clear();
				Localizing.Culture = null;
			}
		}
	}
}
