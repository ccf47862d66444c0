using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyChecker;

namespace PELTELOR.ElreVia.Safety.NetVar
{
/// <summary>
/// Provides a pair of NetVar data list identifiers (gvl names) from the 4 receiver respectively sender
/// </summary>
[TypeGuid("{86707F14-F3F5-42D9-AAB3-2E2767B26B14}")]
[StorageVersion("3.5.5.0")]
public class NetVarListIdentifierPair : GenericObject2, INetVarListIdentifierPair, INetVarListIdentPairCheckerInformation
{
	/// <summary>
	/// The serialization names are the stored keys, so renaming them breaks loading of saved
	/// projects.
	/// </summary>
	[DefaultSerialization("NetVarListIdentifierPairEven")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("3.5.5.0")]
	private string		_identifierEven;	// identifier of first gvl of list pair

	[DefaultSerialization("NetVarListIdentifierPairOdd")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("3.5.5.0")]
	private string		_identifierOdd;		// identifier of second gvl of lst pair

	/// <summary>
	/// Only the two-argument constructor sets this flag; it does not check whether the identifiers
	/// are empty or null.
	/// </summary>
	[DefaultSerialization("NetVarListIdentifierPairInitialized")]
	[DefaultDuplication(DuplicationMethod.Deep)]
	[StorageVersion("3.5.5.0")]
	private bool		_isInitialized;		// true if both identifiers are set

	/// <summary>
	/// Constructor.
	/// </summary>
	public NetVarListIdentifierPair()
	{
		// The parameterless constructor leaves the pair uninitialized with empty names, the same
		// state that Invalidate produces.
		_identifierEven = string.Empty;
		_identifierOdd = string.Empty;
		_isInitialized = false;
	}


	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="identifierEven">First identifier</param>
	/// <param name="identifierOdd">Second identifier</param>
	public NetVarListIdentifierPair( string identifierEven, string identifierOdd )
	{
		// The values are stored unchecked, so null is kept as given.
		_identifierEven = identifierEven;
		_identifierOdd = identifierOdd;
		_isInitialized = true;
	}
#region INetVarListIdentifierPair Members

	/// <summary>
	/// True if both identifiers are set
	/// </summary>
	public bool IsInitialized
	{
		get
		{
			return  _isInitialized;
		}
	}


	/// <summary>
	/// Sets the identifiers to invalid state
	/// </summary>
	public void Invalidate()
	{
		// Resets to the same state the parameterless constructor produces.
		_identifierEven = string.Empty;
		_identifierOdd = string.Empty;
		_isInitialized = false;
	}

	/// <summary>
	/// First identifier.
	/// </summary>
	public string ListIdentifierEven
	{
		get
		{
			return _identifierEven;
		}
	}

	/// <summary>
	/// Second identifier.
	/// </summary>
	public string ListIdentifierOdd
	{
		get
		{
			return _identifierOdd;
		}
	}


#endregion

#region INetVarListIdentPairCheckerInformation
	/// <summary>
	/// First identifier.
	/// </summary>
	public string CIListIdentifierEven
	{
		// The checker reads the same fields that ListIdentifierEven exposes, so both views always
		// agree.
		get
		{
			return _identifierEven;
		}
	}

	/// <summary>
	/// Second identifier.
	/// </summary>
	public string CIListIdentifierOdd
	{
		get
		{
			return _identifierOdd;
		}
	}

#endregion

}
}
