/*
 * Event argument types for the events declared by IOpcUaInformationModelRepository. Types derived
 * from CancelEventArgs serve the "-ing" events (adding, removing, moving, installing,
 * uninstalling). A handler of those events calls Cancel with an exception, which is kept in
 * CancelException. The other types serve the completed events and carry the source, plus a model,
 * an identification or a new index. Every constructor rejects null references with
 * ArgumentNullException, while index values are stored as passed.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaInformationModelRepository
{
	[ReleasedClass]
	public abstract class CancelEventArgs : System.EventArgs
	{
		/// <summary>
		/// Stays null until a handler calls Cancel; a second call replaces the exception stored by
		/// an earlier one.
		/// </summary>
		public System.Exception CancelException { get; private set; }

		public void Cancel(System.Exception ex)
		{
			// Rejecting null means a call to Cancel always leaves CancelException non-null.
			if (ex == null)
				throw new System.ArgumentNullException("ex");
			this.CancelException = ex;
		}

		/// <summary>
		/// Protected, so only derived argument types can be created.
		/// </summary>
		protected CancelEventArgs() { }
	}

	[ReleasedClass]
	public class RepositorySourceAddingEventArgs : CancelEventArgs
	{
		public RepositorySourceAddingEventArgs(string stRepoName)
		{
			if (stRepoName == null)
				throw new System.ArgumentNullException("stRepoName");
			RepositoryName = stRepoName;
		}
		public string RepositoryName { get; }
	}

	[ReleasedClass]
	public class RepositorySourceRemovingEventArgs : CancelEventArgs
	{
		public RepositorySourceRemovingEventArgs(IRepositorySource src)
		{
			if (src == null)
				throw new System.ArgumentNullException("src");
			RepositorySource = src;
		}
		public IRepositorySource RepositorySource { get; }
	}


	[ReleasedClass]
	public class RepositorySourceEventArgs : System.EventArgs
	{
		public RepositorySourceEventArgs(IRepositorySource src)
		{
			if (src == null)
				throw new System.ArgumentNullException("src");
			RepositorySource = src;
		}
		public IRepositorySource RepositorySource { get; }
	}

	[ReleasedClass]
	public class RepositorySourceMovingEventArgs : CancelEventArgs
	{
		/// <summary>
		/// Both indexes are stored without a range check against the source collection.
		/// </summary>
		public RepositorySourceMovingEventArgs(IRepositorySource src, int iOldIndex, int iNewIndex)
		{
			if (src == null)
				throw new System.ArgumentNullException("src");

			RepositorySource = src;
			NewIndex = iNewIndex;
			OldIndex = iOldIndex;
		}
		public IRepositorySource RepositorySource { get; }

		public int NewIndex { get; }
		public int OldIndex { get; }
	}

	[ReleasedClass]
	public class RepositorySourceMovedEventArgs : RepositorySourceEventArgs
	{
		/// <summary>
		/// Carries only the new index, because the old index is available only on the moving
		/// arguments.
		/// </summary>
		public RepositorySourceMovedEventArgs(IRepositorySource src, int iNewIndex) :
			base(src)
		{
			NewIndex = iNewIndex;
		}

		public int NewIndex { get; }
	}

	[ReleasedClass]
	public class RepositorySourceInformationModelEventArgs : RepositorySourceEventArgs
	{
		public RepositorySourceInformationModelEventArgs(IRepositorySource src, IOpcUaInformationModel informationModel) : base(src)
		{
			if (informationModel == null)
				throw new System.ArgumentNullException("informationModel");
			InformationModel = informationModel;
		}

		public IOpcUaInformationModel InformationModel { get; }
	}

	[ReleasedClass]
	public class RepositorySourceInformationModelIdentificationEventArgs : RepositorySourceEventArgs
	{
		public RepositorySourceInformationModelIdentificationEventArgs(IRepositorySource src, IOpcUaInformationModelIdentification ident) : base(src)
		{
			if(ident == null)
				throw new System.ArgumentNullException("ident");
			Identification = ident;
		}

		public IOpcUaInformationModelIdentification Identification { get; }
	}


	/// <summary>
	/// Shared by InformationModelInstalling and InformationModelUninstalling.
	/// </summary>
	[ReleasedClass]
	public class RepositorySourceInformationModeInstallationChangingEventArgs : CancelEventArgs
	{
		public RepositorySourceInformationModeInstallationChangingEventArgs(IRepositorySource src, IOpcUaInformationModel informationModel)
		{

			// Checks src itself because, unlike the completed-event types, it derives from
			// CancelEventArgs, which holds no source.
			if (src == null)
				throw new System.ArgumentNullException("src");
			if (informationModel == null)
				throw new System.ArgumentNullException("informationModel");

			RepositorySource = src;
			InformationModel = informationModel;

		}
		public IRepositorySource RepositorySource { get; }

		public IOpcUaInformationModel InformationModel { get; }
	}

}
