/*
 * Data-contract base for feedback options; its Ignored flag is never serialized.
 */
using System.Runtime.Serialization;

namespace Braletor.Galrovio.Revit.Plugin.Feedback
{
    [DataContract]
    public abstract class CadCommandFeedbackOptionsBase
    {
        [IgnoreDataMember]
        public bool Ignored { get; set; }
    }
}
