/*
 * Maps a WPF Visibility value to one of three settable objects and back. Convert picks OnHidden,
 * OnVisible or OnCollapsed by equality with the enum value. ConvertBack compares the incoming
 * value's text with each object's text, ignoring case, and null or unmatched input gives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Foundation.Converters
{
	public class VisibilityConverter : IValueConverter
	{
		public object OnHidden { get; set; }

		public object OnVisible { get; set; }

		public object OnCollapsed { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return null;
			}

			if (value.Equals(Visibility.Hidden))
			{
				return OnHidden;
			}

			if (value.Equals(Visibility.Visible))
			{
				return OnVisible;
			}

			if (value.Equals(Visibility.Collapsed))
			{
				return OnCollapsed;
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return null;
			}

			// Checks run in the order Hidden, Visible, Collapsed, so if two objects have the same
			// text the first wins; for example, OnHidden and OnCollapsed both "No" give Hidden.
			if (string.Compare(value.ToString(), OnHidden == null ? string.Empty : OnHidden.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
			{
				return Visibility.Hidden;
			}

			if (string.Compare(value.ToString(), OnVisible == null ? string.Empty : OnVisible.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
			{
				return Visibility.Visible;
			}

			if (string.Compare(value.ToString(), OnCollapsed == null ? string.Empty : OnCollapsed.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
			{
				return Visibility.Collapsed;
			}

			return null;
		}
	}
}
