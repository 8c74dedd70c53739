using System;
using System.Collections.Concurrent;
using System.Windows;

namespace Braletor.Galrovio.UI.Utilities
{
    /// <summary>
    /// 资源字典工具
    /// </summary>
    public static class ResourceUtility
    {
        private static readonly ConcurrentDictionary<Uri, ResourceDictionary> Dictionaries = new ConcurrentDictionary<Uri, ResourceDictionary>();

        /// <summary>
        /// The XAML resource dictionary at <paramref name="uri"/>, loaded once.
        /// </summary>
        public static ResourceDictionary GetResourceDictionary(Uri uri)
        {
            return Dictionaries.GetOrAdd(uri, u => (ResourceDictionary)Application.LoadComponent(u));
        }
    }
}
