using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and fixed-signature instantiation, which gives the value
        /// 7. Values are bit flags and may be combined.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>Only entity marked with attribute considered used.</summary>
        Access = 1,

        /// <summary>Indicates implicit assignment to a member.</summary>
        Assign = 2,

        /// <summary>
        ///   <para>Indicates implicit instantiation of a type with fixed constructor signature.</para>
        ///   <para>That means any unused constructor parameters won't be reported as such.</para>
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>Indicates implicit instantiation of a type.</summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }
}
