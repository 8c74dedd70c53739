/*
 * Treats two types as equal when their CADCommandAttribute GUIDs match, so distinct classes can be
 * deduplicated by command identity. Each type's GUID is read once and cached in a static
 * dictionary shared by all instances of the comparer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Braletor.Galrovio.Revit.Plugin.Attributes;

namespace Braletor.Galrovio.Revit.Plugin
{
    internal class CommandEqualityComparer : IEqualityComparer<Type>
    {
        private static ConcurrentDictionary<Type, Guid> CommandIds =>
            _commandIds ?? (_commandIds = new ConcurrentDictionary<Type, Guid>());

        public bool Equals(Type x, Type y)
        {
            return GetCommandId(x) == GetCommandId(y);
        }

        public int GetHashCode(Type obj)
        {
            return GetCommandId(obj).GetHashCode();
        }

        private static Guid GetCommandId(Type type)
        {
            // A type without the attribute yields a null here and throws, so callers filter for
            // the attribute first.
            return CommandIds.GetOrAdd(type, t => t.GetCustomAttribute<CADCommandAttribute>().Guid);
        }

        private static ConcurrentDictionary<Type, Guid> _commandIds;
    }
}
