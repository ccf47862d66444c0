/*
 * Lazily created singleton that records text-document owners as (object guid, project handle)
 * pairs of the primary project. When a recorded owner is about to be modified and the target
 * profile is older than TextDocument.VERSION_3_5_18_0, it requests an interactive storage profile
 * upgrade. The loss-of-data handler stores the user's choice in _undoRequested and
 * _profileUpgraded. The modification handler reads these flags to cancel the change or stop
 * checking. Switching the primary project resets the owner list and both flags.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextDocument
{
	public class TextDocumentStorageHelper
	{
		/// <summary>
		/// The instance is created on first access without locking, and its constructor subscribes
		/// to the object manager events.
		/// </summary>
		public static TextDocumentStorageHelper Singleton
		{
			get
			{
				if (s_singleton == null)
				{
					s_singleton = new TextDocumentStorageHelper();
				}
				return s_singleton;
			}
		}

		/// <summary>
		/// Owners are recorded only for the primary project and only until the profile counts as
		/// upgraded.
		/// </summary>
		internal void RegisterOwner (Guid guid, int handle)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null ||
				APEnvironment.Engine.Projects.PrimaryProject.Handle != handle)
				return;

			if (_profileUpgraded)
				return;

			var item = new Tuple<Guid, int> (guid, handle);

			if (!this._textDocOwners.Contains (item))
				this._textDocOwners.Add (item);
		}

		/// <summary>
		/// Tuple&lt;Guid, int&gt; compares by value, so Contains matches pairs that are built
		/// freshly from event data.
		/// </summary>
		private readonly List<Tuple<Guid, int>> _textDocOwners = new List<Tuple<Guid, int>> ();

		private static TextDocumentStorageHelper s_singleton = null;

		private TextDocumentStorageHelper ()
		{
			APEnvironment.ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			IObjectManager14 mgr = APEnvironment.ObjectMgr as IObjectManager14;
			if (mgr != null)
				mgr.LossOfDataWarning += OnLossOfDataWarning;
		}

		private void OnPrimaryProjectSwitched (IProject oldProject, IProject newProject)
		{
			this._undoRequested = false;
			this._profileUpgraded = false;
			this._textDocOwners.Clear ();
		}

		private bool _undoRequested = false;
		private bool _profileUpgraded = false;

		private void OnObjectModificationRequested (object sender, ObjectCancelEventArgs e)
		{
			if (e.Exception != null)
				return;

			IProject projectActive = APEnvironment.Engine.Projects.PrimaryProject;
			if (projectActive == null)
				return;

			if (this._profileUpgraded)
				return;

			var meta = APEnvironment.ObjectMgr.GetMetaObjectStub (e.ProjectHandle, e.ObjectGuid);

			var item = new Tuple<Guid, int> (meta.ObjectGuid, meta.ProjectHandle);
			if (_textDocOwners.Contains (item))
			{
				Profile profileTarget = TextDocument.GetTargetProfile (projectActive);
				if (profileTarget != null)
				{
					Version version = TextDocument.GetTargetVersion (profileTarget);
					// For an old profile, the method returns before setting _profileUpgraded, so
					// every later modification of an owner asks again. If the profile is recent
					// enough, or the manager lacks IObjectManager14, the flag is set and later
					// events are skipped.
					if (version < TextDocument.VERSION_3_5_18_0)
					{
						IObjectManager14 mgr = APEnvironment.ObjectMgr as IObjectManager14;
						if (mgr != null)
						{
							mgr.UpgradeStorageProfileWithUserInteraction (e.ProjectHandle, e.ObjectGuid);
							if (this._undoRequested)
							{
								// _undoRequested is only assigned in OnLossOfDataWarning, so the
								// cancel depends on that handler having recorded the user's undo
								// choice.
								e.Cancel (new OperationCanceledException ("Aborted by user"));
							}
							return;
						}
					}
					this._profileUpgraded = true;
				}
			}
		}

		private void OnLossOfDataWarning (object sender, LossOfDataWarningEventArgs e)
		{
			if (this._profileUpgraded)
				return;

			var meta = APEnvironment.ObjectMgr.GetMetaObjectStub (e.ProjectHandle, e.ObjectGuid);
			var item = new Tuple<Guid, int> (meta.ObjectGuid, meta.ProjectHandle);

			if (_textDocOwners.Contains (item))
			{
				// Only LossOfDataWarningEventArgs2 carries the user's choice; other argument types
				// leave both flags unchanged.
				var loss = e as LossOfDataWarningEventArgs2;
				if (loss != null)
				{
					this._undoRequested = loss.UndoOperation;
					this._profileUpgraded = loss.UpgradeProfile;
				}
			}
		}
	}
}
