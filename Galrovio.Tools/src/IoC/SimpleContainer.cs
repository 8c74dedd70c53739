using System;
using System.Collections.Concurrent;
using Braletor.Galrovio.Tools.IoC.Interfaces;

namespace Braletor.Galrovio.Tools.IoC
{
    /// <summary>
    /// Holds services by their registered type.
    /// </summary>
    public class SimpleContainer : IContainer
    {
        private readonly ConcurrentDictionary<Type, Func<object>> _factories = new ConcurrentDictionary<Type, Func<object>>();

        /// <summary>
        /// The process-wide container.
        /// </summary>
        public static IContainer Container { get; } = new SimpleContainer();

        public T GetService<T>()
        {
            return _factories.TryGetValue(typeof(T), out var factory) ? (T)factory() : default;
        }

        public void Register(Type serviceType, Func<object> factory)
        {
            _factories[serviceType] = factory;
        }
    }
}
