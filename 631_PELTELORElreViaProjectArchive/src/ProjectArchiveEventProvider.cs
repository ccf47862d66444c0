/*
 * Publishes two events, one after a project archive is extracted and one after an archive is
 * created, for other components to subscribe to. Internal Raise methods fire each event, and
 * nothing happens when there are no subscribers. The creation event carries a status and an
 * optional exception.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectArchive
{
	[TypeGuid("{FA07847D-C2F1-4899-B87A-69946ED00CBB}")]
	[SystemInterface("PELTELOR.ElreVia.ProjectArchive")]
	public class ProjectArchiveEventProvider : IProjectArchiveEventProvider2, ISystemInstanceRequiresInitialization
	{
		#region IProjectArchiveEventProvider2 Members

		public event EventHandler<ProjectArchiveExtractedEventArgs> ProjectArchiveExtracted;

		public event EventHandler<ProjectArchiveCreatedEventArgs> ProjectArchiveCreated;

		#endregion

		internal void RaiseProjectArchiveExtracted(string archiveFile, string projectFile)
		{
			// The handler is copied to a local before the null check, so an unsubscribe between
			// the check and the call cannot cause a call on null.
			EventHandler<ProjectArchiveExtractedEventArgs> extractedHandler = ProjectArchiveExtracted;
			if (extractedHandler != null)
			{
				extractedHandler(this, new ProjectArchiveExtractedEventArgs(archiveFile, projectFile));
			}
		}

		/// <summary>
		/// ex defaults to null, so a creation without an exception needs only a status.
		/// </summary>
		internal void RaiseProjectArchiveCreated(ProjectArchiveCreationStatus status, Exception ex = null)
		{
			EventHandler<ProjectArchiveCreatedEventArgs> createdHandler = ProjectArchiveCreated;
			if (createdHandler != null)
			{
				createdHandler(this, new ProjectArchiveCreatedEventArgs(status, ex));
			}
		}

		#region ISystemInstanceRequiresInitialization Members

		public void OnAllSystemInstancesAvailable()
		{
		}

		#endregion
	}
}
