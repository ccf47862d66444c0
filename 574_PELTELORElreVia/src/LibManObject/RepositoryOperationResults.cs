using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// The outcome of a repository's consistency check: the result and the messages the check gave
	/// (a message with a path names a library that can be deleted).
	/// </summary>
	public class ConsistencyCheckResult
	{
		public ConsistencyCheckResult(EConsistencyResult result)
			: this(result, new LList<MessageProvider>())
		{
		}

		internal ConsistencyCheckResult(EConsistencyResult result, IEnumerable<MessageProvider> messages)
		{
			Result = result;
			Messages = new LList<MessageProvider>(messages);
		}

		public EConsistencyResult Result { get; private set; }

		internal IList<MessageProvider> Messages { get; private set; }
	}

	/// <summary>
	/// One installation or uninstallation inside a compound operation; the repository raises its event
	/// when the outermost compound operation ends.
	/// </summary>
	public class CompoundOperationItem
	{
		public CompoundOperationItem(bool bInstallation, IManagedLibrary managedLibrary)
		{
			Installation = bInstallation;
			ManagedLibrary = managedLibrary;
		}

		public bool Installation { get; private set; }

		public IManagedLibrary ManagedLibrary { get; private set; }
	}
}
