/*
 * Turns a key into a localized value for a FrameworkElement target. It first checks the element's
 * DataContext for an attached localizing value. Otherwise it localizes the key, or the string
 * found at the property path the key names on the DataContext.
 */
namespace Foundation.MarkupExtensions
{
    using System;
    using System.Windows;
    using System.Windows.Markup;

    using ExtensionMethods;

    public class PropertyLocalizing : Localizing
    {
        public PropertyLocalizing(string propertyName)
            : base(propertyName)
        {

        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            
            var element = provider.TargetObject as FrameworkElement;

            if (element != null)
            {
                var dependencyObject = element.DataContext as DependencyObject;
                if (dependencyObject != null)
                {
                    // If the DependencyObject DataContext has an attached localizing value, that
                    // value is returned as is and skips the key lookup.
                    var dependencyLocalize = AttachedLocalizing.GetLocalizing(dependencyObject);

                    if (dependencyLocalize != null)
                        return dependencyLocalize;
                }
                // For example, key "Title" with a DataContext whose Title is "Save" localizes
                // "Save". A missing DataContext or a non-string value localizes the key itself.
                return Localizing.ProvideValue(element.DataContext == null
                                         ? Key
                                         : (element.DataContext.GetPropertyValue(Key) as string ?? Key), null, null);
            }

            // Targets that are not FrameworkElements receive the extension object itself.
            return this;
        }
    }
}
