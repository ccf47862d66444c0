namespace _3S.ElreVia.NWLObject
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;

	// Interfaces to an element of a NwlObject ('Snipplet')

	/// <summary>
	/// Snippet referencing NW Language.
	/// </summary>
	[ReleasedInterface]
	public interface ISnippet3: ISnippet2
	{
		/// <summary>
		/// Get snippet il.
		/// </summary>
		/// <param name="inwil">Nwl with il</param>
		/// <param name="bErrors">True: Error as comment, false: Throws exceptions</param>
		/// <param name="bPositionPragmas">True: Generate position pragmas.</param>
		/// <returns>Il code</returns>
		string GetSnippetIL(INetworkWithIL inwil, bool bErrors,
			bool bPositionPragmas);
	}

	/// <summary>
	/// Snippet referencing NW Language.
	/// </summary>
	[ReleasedInterface]
	public interface ISnippet4: ISnippet3
	{
		/// <summary>
		/// Get snippet il.
		/// </summary>
		/// <param name="inwil">Nwl with il</param>
		/// <param name="bErrors">True: Error as comment, false: Throws exceptions</param>
		/// <param name="bPositionPragmas">True: Generate position pragmas.</param>
		/// <param name="bImplicitVars">True: Generate implicit variable names.</param>
		/// <returns>Il code</returns>
		string GetSnippetIL(INetworkWithIL inwil, bool bErrors,
			bool bPositionPragmas, bool bImplicitVars);
	}

	/// <summary>
	/// Snippet referencing NW Language.
	/// </summary>
	[ReleasedInterface]
	public interface ISnippet5: ISnippet4
	{
		/// <summary>
		/// Get snippet il.
		/// </summary>
		/// <param name="inwil">Nwl with il</param>
		/// <param name="iLineNum">Number of first line</param>
		/// <param name="bErrors">True: Error as comment, false: Throws exceptions</param>
		/// <param name="bPositionPragmas">True: Generate position pragmas.</param>
		/// <param name="bImplicitVars">True: Generate implicit variable names.</param>
		/// <returns>Il code</returns>
		string GetSnippetIL(INetworkWithIL inwil, int iLineNum,
			bool bErrors, bool bPositionPragmas, bool bImplicitVars);
	}

	/// <summary>
	/// Snippet referencing NW Language.
	/// </summary>
	[ReleasedInterface]
	public interface ISnippet6: ISnippet5
	{
		/// <summary>
		/// Get structured source code containing only IL code.
		/// </summary>
		/// <param name="ibt">BoxTree, i.e. The network to process</param>
		/// <param name="snippetParams">Flags controlling how code is generated.</param>
		/// <returns>Sequence statement with structured nwl code</returns>
		PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement GetStructuredSnippet(IBoxTree ibt, SnippetParams snippetParams);

		/// <summary>
		/// Set object (snippet is part of).
		/// </summary>
		/// <remarks>
		/// Necessary to access mapping of string to Guid.
		/// </remarks>
		void SetImplObject(INWLImplementationObject implObj);
	}

	/// <summary>
	/// Modes how to handle network boxes during snippet generation:
	/// </summary>
	[TypeGuid("{3B9474D0-C98B-4935-8CE5-65F06808350D}")]
	public enum OperationMode
	{
		// behavior on EN/ENO parameters

		/// <summary>
		/// Handle EN/ENO as "one" of the box's variables: call with CAL is
		/// not suppressed if EN=false.<para>
		/// Default mode.
		/// </para>
		/// </summary>
		[ReleasedEnumMember]
		Sequential = 0,
		/// <summary>
		/// Handle EN/ENO definition for box: do not call box if EN=false.
		/// </summary>
		[ReleasedEnumMember]
		BoxShortCircuit = 1,

		// The modes of a parallel branch (IBoxTreeParallel.Mode) that the snippet providers and the
		// parallelization service read and set.
		[ReleasedEnumMember]
		Parallel = 2,
		[ReleasedEnumMember]
		Split = 3,
		[ReleasedEnumMember]
		Join = 4,
	}

	/// <summary>
	/// Kinds of network modifications
	/// </summary>
	public enum NetworkOperation
	{
		/// <summary>
		/// Any conceivable modification
		/// </summary>
		[ReleasedEnumMember]
		Any = 0,
		/// <summary>
		/// Insert element into network, e.g. connection, box, swimlane
		/// </summary>
		[ReleasedEnumMember]
		Insert = 1,
		/// <summary>
		/// Delete element from network, e.g. connection, box, swimlane
		/// </summary>
		[ReleasedEnumMember]
		Delete = 2,
		/// <summary>
		/// Replace an element in network, e.g. connection, box, swimlane
		/// </summary>
		[ReleasedEnumMember]
		Replace = 3,
		/// <summary>
		/// Change the size of a something, visual size of box or swimlane.
		/// </summary>
		[ReleasedEnumMember]
		Resize = 4
	}
    /// <summary>
    /// Event that indicates a network has been modified.
    /// </summary>
    [ReleasedDelegate]
    public delegate void NetworkEventHandler(object sender, NetworkEventArgs e);

	/// <summary>
	/// Display modes, recommended actuation model.
	/// </summary>
	public enum NWLDisplayMode
	{
		/// <summary>
		/// Ladder logic.
		/// </summary>
		[ReleasedEnumMember]
		LD = 0,
		/// <summary>
		/// Function block diagram.
		/// </summary>
		[ReleasedEnumMember]
		FBD = 1,
		/// <summary>
		/// Instruction list.
		/// </summary>
		[ReleasedEnumMember]
		IL = 2
	}

	/// <summary>
	/// Flags for indicated how to treat IL code errors reported by the IL parser.
	/// </summary>
	/// <seealso cref="_3S.ElreVia.NWLObject.ISnippet6.GetStructuredSnippet(_3S.ElreVia.NWLObject.IBoxTree,_3S.ElreVia.NWLObject.SnippetParams)"/>
	[Flags]
	public enum SnippetParams
	{
		/// <summary>
		/// IL code errors are just added as comments to the structured nwl code.
		/// </summary>
		[ReleasedEnumMember]
		None = 0x0,
		/// <summary>
		/// Exceptions thrown by the IL parser are passed to the caller of the parser.
		/// </summary>
		[ReleasedEnumMember]
		ReportErrors = 1,
		/// <summary>
		/// Parser is instructed to generate features useful when source code is displayed:
		/// return type and some pragmas.
		/// </summary>
		[ReleasedEnumMember]
		EmbeddPositions = 2,
		/// <summary>
		/// Parser is to insert implicit variable definitions in the structured nwl code.
		/// </summary>
		[ReleasedEnumMember]
		GenerateImplicitVars = 8,
		/// <summary>
		/// Parser is to use implicit variables in the structured nwl code.
		/// </summary>
		[ReleasedEnumMember]
		UseImplicitVars = 4,
		/// <summary>
		/// Box EN/ENO behavior
		/// </summary>
		[ReleasedEnumMember]
		IgnoreEnEno = 16,
		/// <summary>
		/// Parser stops on instances.
		/// </summary>
		[ReleasedEnumMember]
		StopOnInstance = 32
	}

	/// <summary>
	/// Kinds of type handling supported by 
	/// <see cref="ISnippet4.GetSnippetIL(_3S.ElreVia.NWLObject.INetworkWithIL, bool, bool, bool)"/>
	/// </summary>
	public enum TypeHandlingMode
	{
		/// <summary>
		/// Types are embedded into the code, LokalTypes do not occur.
		/// </summary>
		[ReleasedEnumMember]
		Embedded = 0,
		/// <summary>
		/// LocalTypes are created for types in the code, LokalTypes can occur directly in code.
		/// </summary>
		[ReleasedEnumMember]
		Declaration = 1,
		/// <summary>
		/// Used if caller doesn't care about type handling; nwl code likely to contain LocalTypes.
		/// </summary>
		[ReleasedEnumMember]
		PreferEmbedded = 2,
		/// <summary>
		/// Used if caller doesn't care about type handling; nwl code likely to contain
		/// complete type declarations, i.e. TypeDeclarations
		/// </summary>
		[ReleasedEnumMember]
		PreferDeclaration = 3
	}
}

namespace _3S.ElreVia.NWLObject.Modification
{
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Interface that allows to add variables when access to them is deleted.
	/// </summary>
	[ReleasedInterface]
	public interface INormalizationService
	{
		/// <summary>
		/// Normalizes the network.
		/// </summary>
		/// <remarks>
		/// Network normalization adds declarations for implicit variables that are
		/// not in the list of global variables and clears the servicename of all implicit
		/// variable until a new import is done.
		/// </remarks>
		/// <param name="boxTree">BoxTree to be normalized.</param>
		IBoxTree Normalize(IBoxTree boxTree);
	}
}
