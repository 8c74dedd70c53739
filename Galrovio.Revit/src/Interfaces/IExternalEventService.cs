using System;
using Autodesk.Revit.UI;

namespace Braletor.Galrovio.Revit.Interfaces
{
    /// <summary>
    /// One Revit external event per handler type.
    /// </summary>
    public interface IExternalEventService
    {
        /// <summary>
        /// Makes <paramref name="handler"/> the instance that runs when the event of its type is raised.
        /// </summary>
        void Register(IExternalEventHandler handler);

        /// <summary>
        /// Asks Revit to run the handler last registered for <paramref name="handlerType"/>.
        /// </summary>
        void Raise(Type handlerType);
    }
}
