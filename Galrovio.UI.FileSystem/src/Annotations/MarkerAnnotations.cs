using System;

namespace Braletor.Galrovio.UI.FileSystem.Annotations {
	/// <summary>
	/// Indicates that the value of the marked element could never be <c>null</c>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
	public sealed class NotNullAttribute : Attribute {
	}

	/// <summary>
	/// Indicates that the marked symbol is used implicitly (e.g. via reflection or bindings).
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class UsedImplicitlyAttribute : Attribute {
	}

	/// <summary>
	/// Indicates that the method is used to notify that some property value changed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute {
	}
}
