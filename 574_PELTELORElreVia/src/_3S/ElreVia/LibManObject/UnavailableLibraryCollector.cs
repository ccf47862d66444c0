/*
 * Finds libraries in the primary project's library manager objects that fail to load, spreading
 * the work over many calls so each call does one small step. UpdateLibManObjectMessageCategory
 * drives a state machine: it waits until projects with a language model finish loading, snapshots
 * the lib-man objects and a resolution context, tries one library item per call, then republishes
 * messages only when the set of failures changed. The cursor fields are shared by
 * ProgressToNextLibMan, GetNextLibManItem and ProcessOneLib. After Done, only Reset starts a new
 * pass.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Events;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject.Events;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class UnavailableLibraryCollector
	{
		public UnavailableLibraryCollector()
		{
		}

		// this method checks for unavailable Libs step by step, advancing by one step per call
		internal void UpdateLibManObjectMessageCategory()
		{
			// Without a primary project the call does nothing and the state stays as it is, so the
			// step is retried on the next call.
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
			{
				return;
			}

			switch (this._state)
			{
				case UnavailableLibraryCollector.State.WaitForAllProjectsToLoad:
					{
						if (!UnavailableLibraryCollector.AreAllProjectsLoaded())
						{
							return;
						}

						this._state = UnavailableLibraryCollector.State.CollectListOfAllLibs;
						break;
					}

				case UnavailableLibraryCollector.State.CollectListOfAllLibs:
					{
						this.ResetTempData();
						// Reads every object of the primary project whose meta stub type is
						// assignable to ILibManObject; OfType drops any read object that is not
						// one.
						this._libManObjects = (from mos in from objectGuid in APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle)
											   select APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, objectGuid)
											   where typeof(ILibManObject).IsAssignableFrom(mos.ObjectType)
											   select APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid)
											   into mo
											   select mo.Object).OfType<ILibManObject>().ToArray<ILibManObject>();
						this._ctx = APEnvironment.LibraryLoader.CreateResolutionContext();
						// Loads the first object's items right away, so _lmoIdx becomes 1 when
						// there is at least one object.
						this.ProgressToNextLibMan();
						this._state = UnavailableLibraryCollector.State.CheckLibsInList;
						break;
					}

				case UnavailableLibraryCollector.State.CheckLibsInList:
					{
						//go to next frame per lib!
						this.ProcessOneLib();

						break;
					}

				case UnavailableLibraryCollector.State.OutputMessages:
					{
						ResetTempData();
						// An equal set means the published messages already match this pass, so
						// they are left untouched.
						if (this._currentlyUnavailableLibraries.SetEquals(this._previouslyUnavailableLibraries))
						{
							this._state = UnavailableLibraryCollector.State.Done;
							return;
						}

						// Both fields now hold the same set; Reset gives the current field a fresh
						// set, so the previous result is not overwritten by the next pass.
						this._previouslyUnavailableLibraries = this._currentlyUnavailableLibraries;
						APEnvironment.MessageStorage.ClearMessages(LibManObjectMessageCategory.Singleton);
						foreach (UnavailableLibrary ulib in this._currentlyUnavailableLibraries)
						{
							LibraryLoader.ReportUnavailableLibrary(ulib);
						}
						this._state = UnavailableLibraryCollector.State.Done;
						break;
					}
				case UnavailableLibraryCollector.State.Done:
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}


		}

		private void ProcessOneLib()
		{
			ILibManItem5 libMan = this.GetNextLibManItem();
			if (libMan == null)
			{
				this._state = UnavailableLibraryCollector.State.OutputMessages;
				return;
			}
			// A failed load is recorded only if the item is not optional; for an item marked
			// optional, BasicLoadingService decides after the failure. For example, an optional
			// item that fails while IsOptional returns false is reported.
			bool optional = ExtendedLibManItemAttributes.CreateFromItem(libMan).Optional;
			// Load
			Exception ex = libMan.TryLoad(this._ctx);
			if (ex != null && optional)
			{
				optional = BasicLoadingService.IsOptional(libMan);
			}
			if (ex != null && !optional && this._libManObject != null)
			{
				UnavailableLibrary item = new UnavailableLibrary(libMan.Name, ex, this._libManObject.MetaObject.ProjectHandle, this._libManObject.MetaObject.ObjectGuid, libMan.Id);
				this._currentlyUnavailableLibraries.Add(item);
			}
		}

		private ILibManItem5 GetNextLibManItem()
		{
			// Skips objects with no items: with the first object empty, 0 < 0 fails and the next
			// object is taken. The loop ends once ProgressToNextLibMan sets _libManObject to null.
			while (this._libManObject != null && this._libManItems != null)
			{
				if (this._lmiIdx < this._libManItems.Length)
				{
					var itemToProcess = this._libManItems[this._lmiIdx++];
					return itemToProcess;
				}
				this.ProgressToNextLibMan();
			}
			return null;
		}

		private static bool AreAllProjectsLoaded()
		{
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				int num;
				// Only projects that provide a language model are waited for; others count as
				// loaded.
				if (project.HasAttribute(ProjectAttributes.ProvidesLanguageModel) && !APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out num))
				{
					return false;
				}
			}
			return true;
		}

		private void ProgressToNextLibMan()
		{
			// If the repository is unavailable, the items are left empty and the index has still
			// moved on, so this object is skipped.
			try
			{
				if (this._lmoIdx < this._libManObjects.Length)
				{
					this._libManObject = this._libManObjects[this._lmoIdx++];
					this._libManItems = this._libManObject.GetAllLibraries(true).OfType<ILibManItem5>().ToArray<ILibManItem5>();
					this._lmiIdx = 0;
				}
				else
				{
					this._libManObject = null;
				}
			}
			catch (ManagedLibraryRepositoryNotAvailableException)
			{
				this._libManItems = new ILibManItem5[0];
				this._lmiIdx = 0;
			}
		}

		internal void Reset()
		{
			this._state = UnavailableLibraryCollector.State.WaitForAllProjectsToLoad;
			ResetTempData();
			// A fresh set is needed because _previouslyUnavailableLibraries may refer to the old
			// one.
			this._currentlyUnavailableLibraries = new LHashSet<UnavailableLibrary>();
		}

		private void ResetTempData()
		{
			//This is temp data that only lives for the duration of a state
			this._ctx = null;
			this._libManObjects = null;
			this._libManObject = null;
			this._libManItems = null;
			this._lmoIdx = 0;
			this._lmiIdx = 0;
		}

		/// <summary>
		/// Result of the last pass whose messages were published; compared against the new pass.
		/// </summary>
		private LHashSet<UnavailableLibrary> _previouslyUnavailableLibraries = new LHashSet<UnavailableLibrary>();

		private LHashSet<UnavailableLibrary> _currentlyUnavailableLibraries = new LHashSet<UnavailableLibrary>();

		/// <summary>
		/// Starts at WaitForAllProjectsToLoad, the first enum value.
		/// </summary>
		private UnavailableLibraryCollector.State _state;
		private ILibraryResolutionContext _ctx;
		private ILibManObject[] _libManObjects;
		private ILibManObject _libManObject;
		/// <summary>
		/// Index of the next lib-man object to take, one past the current one.
		/// </summary>
		private int _lmoIdx;
		private ILibManItem5[] _libManItems;
		private int _lmiIdx = 0;


		private enum State
		{
			WaitForAllProjectsToLoad,
			CollectListOfAllLibs,
			CheckLibsInList,
			OutputMessages,
			Done
		}
	}
}
