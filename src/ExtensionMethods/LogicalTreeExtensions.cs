using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Foundation.ExtensionMethods {
    public static class LogicalTreeExtensions {
        /// <summary>
        ///     All direct children in logical tree
        /// </summary>
        /// <param name="dependencyObject">Dependency object</param>
        /// <returns></returns>
        public static IEnumerable<object> GetLogicalChildren(this DependencyObject dependencyObject) {
            // Children are objects because they can include items that are not DependencyObjects,
            // such as strings.
            return LogicalTreeHelper.GetChildren(dependencyObject).Cast<object>();
        }

        /// <summary>
        ///     Direct parent in logical tree
        /// </summary>
        /// <param name="dependencyObject">Dependency object</param>
        /// <returns></returns>
        public static DependencyObject GetLogicalParent(this DependencyObject dependencyObject) {
            return LogicalTreeHelper.GetParent(dependencyObject);
        }

        /// <summary>
        ///     All children in logical tree
        /// </summary>
        /// <typeparam name="TType">Type of child object</typeparam>
        /// <param name="dependencyObject">Parent object</param>
        /// <returns></returns>
        public static List<TType> GetLogicalDescendants<TType>(this DependencyObject dependencyObject)
            where TType : DependencyObject {
            var children = new List<TType>();
            // OfType skips children that are not DependencyObjects, so their content is never
            // searched.
            foreach (var child in dependencyObject.GetLogicalChildren().OfType<DependencyObject>()) {
                // Descendants are added before the child itself, so the list is post-order, with
                // the deepest matches first.
                children.AddRange(child.GetLogicalDescendants<TType>());
                if (child is TType)
                    children.Add((TType) child);
            }

            return children;
        }

        /// <summary>
        ///     All parents in logical tree
        /// </summary>
        /// <typeparam name="TType">Type of parent</typeparam>
        /// <param name="dependencyObject">Child object</param>
        /// <returns>If parent not found - return empty List</returns>
        public static List<TType> GetLogicalAncestors<TType>(this DependencyObject dependencyObject)
            where TType : DependencyObject {
            var parents = new List<TType>();
            var parent = LogicalTreeHelper.GetParent(dependencyObject);

            // The root has no parent, so the recursion ends here with an empty list.
            if (parent == null)
                return new List<TType>();

            // Ancestors above the parent are added first, so the root-most match is first and the
            // nearest parent is last.
            parents.AddRange(parent.GetLogicalAncestors<TType>());
            if (parent is TType)
                parents.Add((TType) parent);

            return parents;
        }

        /// <summary>
        ///     Nearest parent in logical tree
        /// </summary>
        /// <typeparam name="TType">Type of parent</typeparam>
        /// <param name="dependencyObject">Child object</param>
        /// <returns>If parent not found - return null</returns>
        public static TType GetNearestLogicalAncestor<TType>(this DependencyObject dependencyObject)
            where TType : DependencyObject {
            // The start object itself is never tested. Only its parents are.
            if (dependencyObject == null)
                return null;

            var parent = LogicalTreeHelper.GetParent(dependencyObject);
            if (parent is TType)
                return (TType) parent;
            // When the root is passed, parent is null and the next call returns null.
            return parent.GetNearestLogicalAncestor<TType>();
        }
    }
}
