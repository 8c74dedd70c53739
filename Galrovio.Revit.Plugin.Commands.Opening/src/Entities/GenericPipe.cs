using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Entities
{
    /// <summary>
    /// 水管。
    /// </summary>
    public class GenericPipe : GenericMEPCurve
    {
        /// <summary>
        /// 水管。
        /// </summary>
        private Pipe _pipe;

        /// <summary>
        /// Wraps a pipe, optionally one from a linked model.
        /// </summary>
        public GenericPipe(Pipe mepCurve, RevitLinkInstance revitLinkInstance = null) : base(mepCurve, revitLinkInstance)
        {
        }

        /// <summary>
        /// 水管。
        /// </summary>
        public Pipe Pipe => _pipe ?? (_pipe = MEPCurve as Pipe);
    }
}
