namespace Foundation.MarkupExtensions
{
    using System.Windows;

    /// <summary>
    /// A localized string attached to an object, such as a data context, that PropertyLocalizing
    /// gives in place of a key lookup.
    /// </summary>
    public static class AttachedLocalizing
    {
        public static readonly DependencyProperty LocalizingProperty =
            DependencyProperty.RegisterAttached(
                "Localizing",
                typeof(string),
                typeof(AttachedLocalizing),
                new PropertyMetadata(null));

        public static string GetLocalizing(DependencyObject obj)
        {
            return (string)obj.GetValue(LocalizingProperty);
        }

        public static void SetLocalizing(DependencyObject obj, string value)
        {
            obj.SetValue(LocalizingProperty, value);
        }
    }
}
