using System;

namespace Braletor.Galrovio.UI.FileSystem.Annotations {
	using System;

	/// <summary>
	/// Indicates that the marked parameter is going to be used to access 
	/// individual items of some named value provider. 
	///
	/// Consider the following example:
	/// <code>
	/// void GetCultureString([ValueProvider(KnownValueProviders.FormatParameterCultureInfoProviders)] string text, CultureInfo culture) { ... }
	/// </code>
	/// All possible values for the first parameter are suggested by the code editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = true)]
	public sealed class ValueProviderAttribute : Attribute {
		/// <param name="name">Name of the parameter who's value is passed to this instance.</param>
		public ValueProviderAttribute([NotNull] string name) {
			// Stored exactly as passed. NotNull is only a hint to analysis tools, and nothing here
			// rejects null.
			Name = name;
		}

		/// <summary>
		/// Name of the parameter who's value is passed to this instance.
		/// </summary>
		[NotNull]
		public string Name { get; private set; }
	}

	/// <summary>Describes pure function contracts for use in Contract.* methods.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContractAnnotationAttribute : Attribute {
		/// <summary>Initializes the attribute instance.</summary>
		/// <param name="contract">Describes dependency between method input and output.</param>
		public ContractAnnotationAttribute([NotNull] string contract)
			: this(contract, false) {
		}

		/// <summary>Initializes the attribute instance.</summary>
		/// <param name="contract">Describes dependency between method input and output.</param>
		/// <param name="forceFullStates">Determines if the method has to be fully evaluated in order to make a result.</param>
		/// <example>
		/// <para><c>[ContractAnnotation("s:null => true")]</c></para>
		/// <para>means that the method returns <c>true</c> if the string parameter is null.</para>
		/// <para><c>[ContractAnnotation("halt <= condition: false")]</c></para>
		/// <para> means that the method is internal generic assertion, which throws an exception if the condition is false.</para>
		/// <para><c>[ContractAnnotation("s:null=>true")]</c></para>
		/// <para>meand that the method returns <c>true</c> if the string parameter is null.</para>
		/// </example>
		public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates) {
			// The one-argument constructor arrives here with forceFullStates false, so that is the
			// default when only a contract string is given.
			Contract = contract;
			// Both values are set only here. The private setters allow no change from outside the
			// class after construction.
			ForceFullStates = forceFullStates;
		}

		/// <summary>Gets contract clause in a single source line.</summary>
		[NotNull]
		public string Contract { get; private set; }

		/// <summary>Gets a value indicating whether method has to be fully evaluated in order to apply its contract.</summary>
		public bool ForceFullStates { get; private set; }
	}
}
