/*
 * Tells whether a key appears in an assembly's ".g" resource set for the current culture.
 * ResourceExists lowercases the key before comparing, so it matches only keys stored in lowercase.
 * The one-argument overload uses Application.ResourceAssembly.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace Foundation {
    public static class ResourceHelper {
        /// <summary>
        ///     Check resource existenation in resource stream
        /// </summary>
        /// <param name="resourcePath">Resource path</param>
        /// <returns></returns>
        public static bool ResourceExists(string resourcePath) {
            var assembly = Application.ResourceAssembly;
            return ResourceExists(assembly, resourcePath);
        }

        public static bool ResourceExists(Assembly assembly, string resourceKey) {
            return GetResourcePaths(assembly).Contains(resourceKey.ToLower());
        }

        /// <summary>
        /// Runs as a lazy iterator, so nothing loads until enumeration starts. The finally block
        /// releases the manager when enumeration ends or is disposed early, as when Contains stops
        /// at a hit.
        /// </summary>
        public static IEnumerable<object> GetResourcePaths(Assembly assembly) {
            var culture = CultureInfo.CurrentCulture;
            var resourceName = assembly.GetName().Name + ".g";
            var resourceManager = new ResourceManager(resourceName, assembly);

            try {
                var resourceSet = resourceManager.GetResourceSet(culture, createIfNotExists: true, tryParents: true);
                foreach (DictionaryEntry resource in resourceSet) {
                    yield return resource.Key;
                }
            }
            finally {
                resourceManager.ReleaseAllResources();
            }
        }
    }
}
