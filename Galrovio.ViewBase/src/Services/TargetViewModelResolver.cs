using System;
using System.Linq;
using System.Reflection;
using Braletor.Galrovio.UI.Attributes;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Services
{
    /// <summary>
    /// Gives a view a new instance of the view model whose [TargetView] names the view's type, found
    /// among the loaded types of this assembly and of the assemblies that reference it; null when none.
    /// </summary>
    internal class TargetViewModelResolver : IViewModelResolver
    {
        public IViewModel Resolve(IView view)
        {
            var viewType = view.GetType();
            var thisAssembly = typeof(TargetViewAttribute).Assembly;
            var viewModelType = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == thisAssembly || a.GetReferencedAssemblies().Any(n => n.Name == thisAssembly.GetName().Name))
                .SelectMany(GetLoadedTypes)
                .FirstOrDefault(t => !t.IsAbstract && typeof(IViewModel).IsAssignableFrom(t)
                                     && t.GetCustomAttribute<TargetViewAttribute>()?.ViewType == viewType);
            return viewModelType == null ? null : (IViewModel)Activator.CreateInstance(viewModelType);
        }

        private static Type[] GetLoadedTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
