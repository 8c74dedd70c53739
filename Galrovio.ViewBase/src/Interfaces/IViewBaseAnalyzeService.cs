/*
 * A single-method contract for receiving UI events as EventEntity objects.
 */
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.UI.Interfaces
{
    public interface IViewBaseAnalyzeService
    {
        void SendUIEvent(EventEntity @event);
    }
}
