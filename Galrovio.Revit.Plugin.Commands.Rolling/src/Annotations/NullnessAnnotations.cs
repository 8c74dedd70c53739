using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Annotations
{
    /// <summary>
    /// The value of the marked element may be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }

    /// <summary>
    /// The value of the marked element is never null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// An attribute marked with this one makes the entities it is applied to count as used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.GenericParameter)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
        public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags)
        {
            TargetFlags = targetFlags;
        }

        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }
}
