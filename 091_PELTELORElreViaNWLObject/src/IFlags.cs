using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Special flags that can be attached to some symbols.
	/// Depending on the specific element, the flags have different appearances.
	/// E.g. for a contact the negation flag corresponds to the bar across the contact,
	///  whereas the negation flag of a line number appears behind the number.
	/// </summary>
	[ReleasedInterface]
	public interface IFlags
	{
		/// <summary>Accesses negation attribute of the flags (removed already, use Negation2 instead.)</summary>
		[System.Obsolete("Use Negation2 instead.")]
		bool Negation { get; set;}
		/// <summary>Accesses Set attribute of the flags. (removed already, use Set2 instead)</summary>
		[System.Obsolete("Use Set2 instead.")]
		bool Set { get; set;}
		/// <summary>Accesses Jump attribute of the flags.</summary>
		bool Jump { get;set;}
		/// <summary>Accesses Return attribute of the flags.</summary>
		bool Return { get; set;}		
		/// <summary>Accesses Rising edge attribute of the flags.</summary>
		bool Rtrig { get; set;}
		/// <summary>Accesses the Falling edge attribute of the flags.</summary>
		bool Ftrig { get; set;}
	}


	/// <summary>
	/// Negation2 and Set2 replace the obsolete Negation and Set members, and Reset is added.
	/// </summary>
	[ReleasedInterface]
	public interface IFlags2: IFlags
	{
		/// <summary>Accesses negation attribute of the flags</summary>
		bool Negation2 { get; set;}
		/// <summary>Accesses Set attribute of the flags.</summary>
		bool Set2 { get; set;}
		/// <summary>Accesses Reset attribute of the flags.</summary>
		bool Reset { get; set;}
		/// <summary>Copies the state of the specified <see cref="IFlags"/> object into this object.</summary>
		void CopyFrom(IFlags flags);
		/// <summary>Gets or sets the modifier of a write access.</summary>
		FlagsModifier Modifier { get; set; }
	}

	/// <summary>
	/// Implementation of <see cref="IFlags"/> that supports the optional provision of <see cref="IFlags2"/> functionality.
	/// </summary>
	[ReleasedInterface]
	public interface IFlags3 : IFlags2
	{
		/// <summary>
		/// Extensible marks an input that accepts further pins, which affects how ReplaceInput
		/// works.
		/// </summary>
		bool Extensible { get; // Returns whether this flags object is extensible by accepting additional inputs
			set; }
	}
}
