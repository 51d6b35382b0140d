using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Foundation.ExtensionMethods {
    public static class VisualTreeExtensions {
        /// <summary>
        ///     All direct children in visual tree
        /// </summary>
        /// <param name="dependencyObject">Dependency object</param>
        /// <returns></returns>
        public static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject dependencyObject) {
            return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(dependencyObject))
                .Select(i => VisualTreeHelper.GetChild(dependencyObject, i));
        }

        /// <summary>
        ///     Nearest parent in visual tree
        /// </summary>
        /// <typeparam name="TType">Type of parent</typeparam>
        /// <param name="dependencyObject">Child object</param>
        /// <returns>If parent not found - return null</returns>
        public static TType GetNearestVisualAncestor<TType>(this DependencyObject dependencyObject)
            where TType : DependencyObject {
            // The start object itself is never tested. Only its parents are.
            if (dependencyObject == null)
                return null;

            var parent = VisualTreeHelper.GetParent(dependencyObject);
            if (parent is TType)
                return (TType) parent;
            return parent.GetNearestVisualAncestor<TType>();
        }
    }
}
