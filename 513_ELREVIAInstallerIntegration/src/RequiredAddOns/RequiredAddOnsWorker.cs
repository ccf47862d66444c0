/*
 * Tracks which add-ons the installer service reports as needed for project objects and external
 * types whose type guids have no local type information. The public methods queue actions, but
 * only while InstallerAllowed is true. A background task drains the queue about once a second. For
 * each action it looks up add-ons, cached by a key built from the sorted guids, and updates a per
 * add-on set of referencing object guids. It posts added or removed messages on the primary thread
 * and refreshes the RequiredAddOns snapshot. CollectMissingTypes only fills a pending map;
 * EnqueueActionsForMissingTypes must be called afterwards to turn that map into actions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Objects;
using static ELREVIA.InstallerIntegration.InstallerAPI;
using PELTELOR.ElreVia.Core.Messages;

namespace ELREVIA.InstallerIntegration.RequiredAddOns
{
	/// <summary>
	/// A class that determines the required add-ons for a project and its objects 
	/// and inserts appropriate messages into the MessageStorage
	/// </summary>
	internal class RequiredAddOnsWorker : IDisposable
	{
		#region private instances
		private delegate void AddMessagesDelegate(IEnumerable<IMessage> msgs);

		private readonly ConcurrentQueue<RequiredAddOnsAction> _queuedActions = new ConcurrentQueue<RequiredAddOnsAction>();
		/// <summary>
		/// Installer results keyed by semicolon-joined sorted type guid strings; Clear leaves this
		/// cache intact.
		/// </summary>
		private readonly ConcurrentDictionary<string, IAddOnInformation[]> _cache = new ConcurrentDictionary<string, IAddOnInformation[]>();
		/// <summary>
		/// Add-on id mapped to the add-on info and the object guids that currently need it.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, AddOnInfoAndReferences> _addOns = new ConcurrentDictionary<Guid, AddOnInfoAndReferences>();
		/// <summary>
		/// Object guid mapped to its missing type guids, held until EnqueueActionsForMissingTypes
		/// queues and clears them.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, Guid[]> _objectsToMissingTypes = new ConcurrentDictionary<Guid, Guid[]>();
		/// <summary>
		/// Async task for processing the queue in the background.
		/// </summary>
		private readonly Task _task;
		/// <summary>
		/// Token source for cancelling the Task.
		/// </summary>
		private readonly CancellationTokenSource _tcs;
		/// <summary>
		/// Sent as the version for every requested type guid.
		/// </summary>
		private static readonly Version EmptyVersion = new Version();

		/// <summary>
		/// The addons which are currently required.
		/// </summary>
		private IAddOnInformation[] _requiredAddons = Array.Empty<ELREVIA.InstallerIntegration.IAddOnInformation>();
		/// <summary>
		/// Stays null until InstallerAllowed is first read; that first answer is then cached for
		/// the worker's lifetime.
		/// </summary>
		private bool? _installerAllowed;
		#endregion

		/// <summary>
		/// Constructor. Starts the async worker task.
		/// </summary>
		public RequiredAddOnsWorker()
		{
			// Without the installer no task is started, and _tcs and _task stay null; Dispose
			// copes with this through null-conditional calls.
			if (InstallerService.IsInstallerAvailable == true)
			{
				_tcs = new CancellationTokenSource();
				_task = Task.Run(() => ProcessQueue(_tcs.Token));
			}
		}

		/// <summary>
		/// All currently required add-ons.
		/// </summary>
		internal IAddOnInformation[] RequiredAddOns 
		{ 
			get 
			{ 
				return _requiredAddons; 
			} 
		}

		/// <summary>
		/// Gets the current number of queued actions.
		/// </summary>
		internal int QueueCount
		{
			get
			{
				return _queuedActions.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the worker waits for a response of InstallerService 
		/// or is currently processing an action.
		/// </summary>
		internal bool InRequest { get; private set; } = false;

		internal IEnumerable<IAddOnInformation> RequiredAddOnsDistinct 
		{ 
			get
			{ 
				// Duplicates are judged by Id alone, so each add-on id appears once.
				return RequiredAddOns.Distinct(AddOnInfoEquality);
			}
		}
		internal static readonly AddOnInfoIdOnlyEquality AddOnInfoEquality = new AddOnInfoIdOnlyEquality();
		/// <summary>
		/// Resets the state of the worker in case the project is closed.
		/// </summary>
		internal void Clear()
		{
			RequiredAddOnsAction action;
			while (_queuedActions.TryDequeue(out action)) ;
			_addOns.Clear();
			_objectsToMissingTypes.Clear();
			_requiredAddons = System.Array.Empty<IAddOnInformation>();
		}

		#region enqueue actions
		internal void AddObject(int projectHandle, Guid objectGuid)
		{
			QueueAction(ActionType.ObjectAdded, projectHandle, objectGuid);
		}

		internal void ModifyObject(int projectHandle, Guid objectGuid)
		{
			QueueAction(ActionType.ObjectModified, projectHandle, objectGuid);
		}

		internal void RemoveObject(int projectHandle, Guid objectGuid)
		{
			QueueAction(ActionType.ObjectRemoved, projectHandle, objectGuid);
		}

		internal void AddExternalTypes(IEnumerable<Guid> typeGuids, int projectHandle, Guid identifier)
		{
			if (InstallerAllowed)
			{
				// Only the guids that have no local type information are sent to the installer.
				_queuedActions.Enqueue(RequiredAddOnsAction.Create(
					ActionType.ExternalType, projectHandle, identifier,
					typeGuids.Where(p => APEnvironment.TryGetTypeInformation(p) == null).ToArray()));
			}
		}

		internal void CollectMissingTypes(int projectHandle)
		{
			if (!InstallerAllowed)
			{
				return;
			}
			// Any exception while scanning objects is swallowed, so the map may be filled only in
			// part. TryAdd keeps an existing entry for an object guid.
			try
			{
				foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
				{
					IMetaObjectStub6 metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid) as IMetaObjectStub6;
					if (metaObject != null)
					{
						IEnumerable<Guid> missingTypes = Helper.CollectMissingTypes(metaObject);
						if (missingTypes.Any())
						{
							_objectsToMissingTypes.TryAdd(metaObject.ObjectGuid, missingTypes.ToArray());
						}
					}
				}
			}
			catch { }
		}

		internal void EnqueueActionsForMissingTypes()
		{
			if (InstallerAllowed)
			{
				// The actions are queued against the primary project's handle.
				int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				foreach(var kv in _objectsToMissingTypes)
				{
					_queuedActions.Enqueue(RequiredAddOnsAction.Create(ActionType.ObjectUnknown, handle, kv.Key, kv.Value));
				}
				_objectsToMissingTypes.Clear();
			}
		}

		#endregion

		/// <summary>
		/// Checks the OemCustomization for the identifier "DisableAddonService".
		/// </summary>
		private bool InstallerAllowed
		{
			get
			{
				if (_installerAllowed == null)
				{
					// A true DisableAddonService customization wins over installer availability.
					if (APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "DisableAddonService") 
						&& APEnvironment.Engine.OEMCustomization.GetBoolValue("InstallerIntegration", "DisableAddonService"))
					{
						_installerAllowed = false;
						return false;
					}
					_installerAllowed = InstallerService.IsInstallerAvailable;

				}
				return _installerAllowed.Value;
			}
		}

		/// <summary>
		/// When IRequiredTypeGuidProvider2 providers exist, added or modified objects are asked for
		/// their own required types. Removals carry a single Guid.Empty, since only the object guid
		/// matters for RemoveAddOns. Without such providers, every provider supplies project-wide
		/// guids for the project handle.
		/// </summary>
		private void QueueAction(ActionType type, int projectHandle, Guid objectGuid)
		{
			if (InstallerAllowed)
			{
				IEnumerable<Guid> requiredTypeGuids = null;
				var mergeProviders = APEnvironment.RequiredTypeGuidProviders.OfType<IRequiredTypeGuidProvider2>().ToList();
				if (mergeProviders.Any())
				{
					switch (type)
					{
						case ActionType.ObjectAdded:
						case ActionType.ObjectModified:
							IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
							requiredTypeGuids = mergeProviders.SelectMany(prov => prov.GetRequiredTypeGuids(metaObject.Object));
							break;
						case ActionType.ObjectRemoved:
							requiredTypeGuids = new Guid[] { Guid.Empty };
							break;
					}
				}
				else
				{
					requiredTypeGuids = APEnvironment.RequiredTypeGuidProviders.SelectMany(prov => prov.GetRequiredTypeGuids(projectHandle));
				}
				_queuedActions.Enqueue(RequiredAddOnsAction.Create(type, projectHandle, objectGuid,
					requiredTypeGuids?.Where(p => APEnvironment.TryGetTypeInformation(p) == null)
					.ToArray()));
			}
		}

		/// <summary>
		/// Drains all queued actions, then waits one second. Cancelling makes the delay or
		/// ThrowIfCancellationRequested throw. The empty catch swallows that exception, and the
		/// loop condition then ends the task.
		/// </summary>
		private async Task ProcessQueue(CancellationToken cancellationToken)
		{
			while (!cancellationToken.IsCancellationRequested)
			{
				try
				{
					RequiredAddOnsAction action;
					while (_queuedActions.TryDequeue(out action))
					{
						InRequest = true;
						cancellationToken.ThrowIfCancellationRequested();
						// Sorting happens in place, so the same set of guids in any order maps to
						// one key; for example, {B, A} becomes "A;B".
						string requiredTypesSt = SortAndCreateKey(action.RequiredTypeGuids);

						var requiredAddOns = GetRequiredAddOnsFromInstaller(action, requiredTypesSt);
						// Process action and determine the required messages
						var msgs = ProcessActionAndItsAddOns(action, requiredAddOns);
						// Create the messages
						if (msgs.Count > 0 
							&& APEnvironment.MessageStorageOrNull != null)
						{
							// The message storage is only touched on the primary thread, and the
							// call is posted without waiting.
							APEnvironment.Engine.InvokeInPrimaryThread(new AddMessagesDelegate(AddMessages), new object[] { msgs }, async: true);
						}

                        // The snapshot is rebuilt after each action, so readers see a whole array
                        // and never the dictionary mid-change.
                        _requiredAddons = _addOns.Values.Select(v => v.AddOnInfo).ToArray();
						InRequest = false;
					}
                    await Task.Delay(1000, cancellationToken);
                }
				catch { }
			}
		}

		private string SortAndCreateKey(Guid[] typeGuids)
		{
			Array.Sort(typeGuids);
			return string.Join(";", typeGuids.Select(g => g.ToString()));
		}

		private IAddOnInformation[] GetRequiredAddOnsFromInstaller(RequiredAddOnsAction action, string stKey)
		{
			// On a cache hit the stored array is returned. When the action carries no type guids,
			// the installer is not asked and an empty array is returned without caching.
			if (!_cache.TryGetValue(stKey, out var requiredAddOns) && !string.IsNullOrEmpty(stKey))
			{
				// Empty version is set, which is checked later to determine whether addOn is not locally installed.
				var requiredGuidAndVersion = action.RequiredTypeGuids.Select(g => new GuidAndVersion(g, EmptyVersion));
				var requiredAddOnInfos = InstallerService.GetNecessaryAddOns(requiredGuidAndVersion);

				requiredAddOns = requiredAddOnInfos.ToArray() ?? Array.Empty<IAddOnInformation>();
				// An OEM filter function, if configured, runs before caching, so cached arrays are
				// already filtered.
				if (APEnvironment.Engine.OEMCustomization.HasValue(
					"InstallerIntegration", "FilterAddOnGuid"))
				{
					var filterAddOnGuids = APEnvironment.Engine.OEMCustomization.GetValue(
						"InstallerIntegration", "FilterAddOnGuid");
					if ((filterAddOnGuids is Func<Guid, bool> filter))
					{
						requiredAddOns = requiredAddOns.Where(x => filter(x.Id)).ToArray();
					}
				}

				_cache.TryAdd(stKey, requiredAddOns);
			}
			return requiredAddOns ?? Array.Empty<IAddOnInformation>();
		}

		private List<RequiredAddOnsMessage> ProcessActionAndItsAddOns(RequiredAddOnsAction action, IAddOnInformation[] addOns)
		{
			var returnValue = new List<RequiredAddOnsMessage>();
			switch (action.ActionType)
			{
				case ActionType.ObjectAdded:
				case ActionType.ExternalType:
				case ActionType.ObjectUnknown:
					AddAddOns(action, addOns, returnValue);
					break;

				case ActionType.ObjectRemoved:
					RemoveAddOns(action, returnValue);
					break;

				// Removing before adding makes a modified object's references match only its
				// current types. If the object was an add-on's sole reference and still needs it,
				// a removed message and then an added message are both produced.
				case ActionType.ObjectModified:
					// Datatypeeditor currently always signals a modified object independed of whether 
					// changes have occurred.
					RemoveAddOns(action, returnValue);
					AddAddOns(action, addOns, returnValue);
					break;
			}
			return returnValue;
		}

		/// <summary>
		/// An add-on id seen for the first time creates an entry and an added message. A known id
		/// only takes a higher version and produces no message. The object guid is then added as a
		/// reference, and the set ignores repeats.
		/// </summary>
		private void AddAddOns(RequiredAddOnsAction action, IAddOnInformation[] addOns, List<RequiredAddOnsMessage> msgs)
		{
			foreach (var addOn in addOns)
			{
				AddOnInfoAndReferences info;
				if (_addOns.TryGetValue(addOn.Id, out info))
				{
					if (addOn.Version > info.AddOnInfo.Version)
					{
						info.AddOnInfo = addOn;
					}

				}
				else
				{
					info = new AddOnInfoAndReferences(addOn);
					_addOns.TryAdd(addOn.Id, info);
					msgs.Add(RequiredAddOnsMessage.CreateAdded(action, addOn));
				}
				info.References.Add(action.ObjectGuid);
			}
		}

		private void RemoveAddOns(RequiredAddOnsAction action, List<RequiredAddOnsMessage> msgs)
		{
			// A copy of the values is iterated because entries are removed inside the loop. A
			// removed message is produced only when the last reference goes.
			foreach (var info in _addOns.Values.ToArray())
			{
				if (info.References.Remove(action.ObjectGuid))
				{
					if (info.References.Count == 0)
					{
						_addOns.TryRemove(info.AddOnInfo.Id, out var o);
						msgs.Add(RequiredAddOnsMessage.CreateRemoved(action, info.AddOnInfo));
					}
				}
			}
		}

		private void AddMessages(IEnumerable<IMessage> msgs)
		{
			foreach (var m in msgs)
			{
				APEnvironment.MessageStorageOrNull?.AddMessage(RequiredAddOnsMessageCategory.Category, m);
			}
		}

		#region IDisposable Support
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					_tcs?.Cancel();
					// Waits for the background task to end after cancelling it.
					_task?.Wait();
				}
				disposedValue = true;
			}
		}

		private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	/// <summary>
	/// Compares add-ons by Id only; a null never equals anything, not even another null.
	/// </summary>
	internal class AddOnInfoIdOnlyEquality : IEqualityComparer<IAddOnInformation>
	{
		public bool Equals(IAddOnInformation x, IAddOnInformation y)
		{
			if (x == null || y == null)
			{
				return false;
			}
			return x.Id == y.Id;
		}

		public int GetHashCode(IAddOnInformation obj)
		{
			if (obj == null)
			{
				return 0;
			}
			return obj.Id.GetHashCode();
		}
	}

	internal class AddOnInfoAndReferences
	{
		public AddOnInfoAndReferences(IAddOnInformation addOnInfo)
		{
			AddOnInfo = addOnInfo;
		}

		/// <summary>
		/// Settable because AddAddOns replaces it when a higher version of the same id arrives.
		/// </summary>
		public IAddOnInformation AddOnInfo { get; set; }

		public HashSet<Guid> References { get; } = new HashSet<Guid>();
	}
}
