/*
 * Hands out unique instance names, optionally marking them as used, and checks a given name,
 * reporting the error if it fails.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing
{
	[ReleasedInterface]
	public interface IOpcUaInstanceNameUniquenessAssurer
	{
		string GetUniqueName( bool bMarkAsUsed );

		bool IsInstanceNameUnique( string stInstanceName, out string stErrMsg );
	}
}
