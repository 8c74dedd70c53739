using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default covers only the marked entity and does not extend to its members.
        /// </summary>
        Default = Itself,

        /// <summary>
        /// Value 1 is a single bit so it combines with Members into WithMembers.
        /// </summary>
        Itself = 1,

        /// <summary>Members of entity marked with attribute are considered used.</summary>
        Members = 2,

        /// <summary>Entity marked with attribute and all its members considered used.</summary>
        WithMembers = Itself | Members,
    }
}
