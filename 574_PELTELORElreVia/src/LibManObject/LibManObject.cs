using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;

using ELREVIA.ProjectLanguageModelProvider;

namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}")]
	[StorageVersion("3.3.0.0")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)",
		Justification = "Class cannot be divided into subclasses because of released interfaces")]
	public partial class LibManObject : GenericObject2, ILibManObject11, IEnumerable, ILanguageModelProvider2,
		IPlaceholderRedirection, IHasLocalizedDisplayName, IMergeableObject, IObject2, IStructuredLanguageModelProvider,
		ILanguageModelProviderWithDependencies, IDeferrableLanguageModelProvider2, ILibManObjectSupportsLibraryDownload,
		ILanguageModelProviderDespiteCacheUsage
	{
		/// <summary>
		/// Cache from item id to item, covering direct items and all their loaded dependencies.
		/// Find builds it on demand. Null means stale, and every change to the list or to an item's
		/// content sets it back to null.
		/// </summary>
		private LDictionary<long, ILibManItem> _idToItem;
		/// <summary>
		/// Owning meta object, set through the MetaObject property. The language model methods
		/// throw InvalidOperationException while it is null. Pinning and root assignment are
		/// skipped while it is null.
		/// </summary>
		private IMetaObject _metaObject;
		/// <summary>
		/// Set at the end of Dispose. The recursive collection loops check it after each step and
		/// stop early once it is set.
		/// </summary>
		private bool _bDisposed;
		/// <summary>
		/// Turns an item name into the key used for _parameterValues. It is built in the
		/// constructor with this object as argument.
		/// </summary>
		private readonly ParameterListKeyProvider _plkp;
		/// <summary>
		/// Maps a parameter-list key to a table of parameter name and expression.
		/// GetParameterValues adds empty tables on demand. Those empty tables are left out when the
		/// data is saved.
		/// </summary>
		private readonly Dictionary<string, Dictionary<string, IExpression>> _parameterValues = new Dictionary<string, Dictionary<string, IExpression>>();

		/// <summary>
		/// Only creates the item, with a fresh id and the library's display name as item name. The
		/// caller still has to pass it to Add or Insert.
		/// </summary>
		public ILibManItem CreateManagedLibManItem(IManagedLibrary managedLibrary)
		{
			return new ManagedLibManItem(Common.CreateItemId(), managedLibrary.DisplayName);
		}
		/// <summary>
		/// Always throws NotSupportedException, whatever the path; the same holds for every other
		/// Unmanaged and Converted factory below.
		/// </summary>
		[Obsolete("no longer supported")]
		public ILibManItem CreateUnmanagedLibManItem(string stPath)
		{
			throw new NotSupportedException("Unmanaged libraries are no longer supported");
		}
		[Obsolete("no longer supported")]
		public ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid)
		{
			throw new NotSupportedException("Converted Libmanitems are no longer supported");
		}
		/// <summary>
		/// An id of -1 means "generate one". Any other value is used as given, with no check
		/// against ids already in the list.
		/// </summary>
		public ILibManItem CreateManagedLibManItem(string stName, long nItemId)
		{
			if (nItemId == (long) -1)
				nItemId = Common.CreateItemId();
			return new ManagedLibManItem(nItemId, stName);
		}
		[Obsolete("no longer supported")]
		public ILibManItem CreateUnmanagedLibManItem(string stPath, long nItemId)
		{
			throw new NotSupportedException("Unmanaged libraries are no longer supported");
		}
		[Obsolete("no longer supported")]
		public ILibManItem CreateConvertedLibManItem(string stPath, Guid projectConverterFactoryGuid, long nItemId)
		{
			throw new NotSupportedException("Converted Libmanitems are no longer supported");
		}
		/// <summary>
		/// Same -1 rule as the managed factory. The default resolution string is stored on the item
		/// and used when no redirection or mapping resolves the placeholder.
		/// </summary>
		public ILibManItem CreatePlaceholderLibManItem(string stPlaceholderName, string stDefaultResolution, long nItemId)
		{
			if (nItemId == (long) -1)
				nItemId = Common.CreateItemId();
			return new PlaceholderLibManItem(nItemId, stPlaceholderName, stDefaultResolution);
		}

		/// <summary>
		/// The key provider needs this instance, so every LibManObject owns its own provider.
		/// </summary>
		public LibManObject()
		{
			_plkp = new ParameterListKeyProvider(this);
		}

		/// <summary>
		/// Runs once per type load, so the two static handlers serve all instances. Nothing in this
		/// class unsubscribes them.
		/// </summary>
		static LibManObject()
		{
			APEnvironment.ManagedLibraryMgr.Installed += ManagedLibraryMgrChanged;
			APEnvironment.ManagedLibraryMgr.Uninstalled += ManagedLibraryMgrChanged;
		}

		private static void ManagedLibraryMgrChanged(object sender, GlobalManagedLibraryEventArgs globalManagedLibraryEventArgs)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
			{
				int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				foreach (var mos in APEnvironment.ObjectMgrUtilitiesShared.GetAllMetaObjectStubs(handle, typeof(ILibManObject)))
				{
					// cannot update project if it is already unloaded, just keep the flags correct
					if (SubscribedObjectIsAlive(mos))
					{
						// for exactly my library, it is OK
						// but for libraries which uses my library (as container), it is not supported yet
						APEnvironment.Engine.UpdateLanguageModel(mos.ProjectHandle, mos.ObjectGuid);
					}
				}
			}
		}

		/// <summary>
		/// An update is requested only when the stub is non-null and both its project and its
		/// object still exist in the object manager.
		/// </summary>
		private static bool SubscribedObjectIsAlive(IMetaObjectStub mos)
		{
			return mos != null
			       && APEnvironment.ObjectMgr.ExistsProject(mos.ProjectHandle)
			       && APEnvironment.ObjectMgr.ExistsObject(mos.ProjectHandle, mos.ObjectGuid);
		}

		/// <summary>
		/// Clear detaches, reports and releases each item first. The disposed flag is set only
		/// afterwards, and any collection loop that sees it stops at its next check.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			_bDisposed = true;
		}

		/// <summary>
		/// The flag is ignored. Both disposal paths only empty the item list.
		/// </summary>
		private void Dispose(bool bDisposing)
		{
			Clear();
		}

		#region ILibManObject Members

		/// <summary>
		/// Container for library manager items.
		/// </summary>
		[DefaultSerialization("Items")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageSaveAsNonGenericCollection]
		private readonly LList<ILibManItem> _items = new LList<ILibManItem>();
		/// <summary>
		/// Saved view of the parameter tables. Empty tables are dropped and the rest are ordered by
		/// key, so the stored form does not depend on dictionary order. Each table goes through
		/// ParameterTable.Create.
		/// </summary>
		[DefaultSerialization("ParameterTable")]
		[StorageVersion("3.5.19.0")] // overridden attribute and name changed
		[StorageIgnorable]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageDefaultValueEmptyCollection]
		private List<ParameterTable> ParameterTablesToSerialize
		{
			get
			{
				return
					this._parameterValues
						.Where(x => x.Value.Count > 0)
						.OrderBy(x => x.Key) // only non-sorted collections should be serialized (S4000719)
						.Select(ParameterTable.Create).ToList();
			}
			set
			{
				// Clearing first makes the stored data the whole truth. Tables that exist in
				// memory but not in the loaded data do not survive.
				this._parameterValues.Clear();
				foreach (var parameterTable in value)
				{
					// Later tables with the same name overwrite earlier ones. A repeated parameter
					// name inside one table makes ToDictionary throw ArgumentException.
					this._parameterValues[parameterTable.Name] = parameterTable.Values.ToDictionary(v => v.Name, v => v.Value);
				}
			}
		}

		/// <summary>
		/// Counts only direct items. Dependencies reachable through Find or GetAllLibraries(true)
		/// are not counted.
		/// </summary>
		public int Count
		{
			get { return this._items.Count; }
		}

		public ILibManItem this[int nIndex]
		{
			get { return this._items[nIndex]; }
		}

		/// <summary>
		/// Looks an id up among direct items and, recursively, the dependencies of items that load.
		/// On a cache miss the whole cache is rebuilt once, because a library that did not resolve
		/// earlier may resolve now. Example: id 42 belongs to a dependency of a placeholder that
		/// got a resolution after the cache was built; the first lookup misses, the rebuild walks
		/// the placeholder's dependencies and finds 42. Returns null if the id is still absent, and
		/// every such miss costs a full walk.
		/// </summary>
		public ILibManItem Find(long nItemId)
		{
			var ctx = CreateResolutionContext();
			if (_idToItem == null)
			{
				var dict = new LDictionary<long, ILibManItem>();
				// CollectAllItemsById keeps the first item seen for each id, so a duplicate id
				// deeper in the tree never replaces a shallower one.
				CollectAllItemsById(ctx, dict);
				_idToItem = new LDictionary<long, ILibManItem>();
				foreach (ILibManItem item in dict.Values)
					_idToItem[item.Id] = item;
			}
			ILibManItem result;
			_idToItem.TryGetValue(nItemId, out result);

			if (result == null)
			{
				// maybe it's a external library which has to be resolved
				_idToItem = new LDictionary<long, ILibManItem>();
				var dict = new LDictionary<long, ILibManItem>();
				CollectAllItemsById(ctx, dict);
				_idToItem = _idToItem ?? new LDictionary<long, ILibManItem>();
				foreach (ILibManItem item in dict.Values)
					_idToItem[item.Id] = item;
				_idToItem.TryGetValue(nItemId, out result);
			}

			return result;
		}

		/// <summary>
		/// Goes through Find, so it also sees dependency items. Contains(ILibManItem) and the
		/// IndexOf overloads look only at the direct list.
		/// </summary>
		public bool Contains(long nItemId)
		{
			return Find(nItemId) != null;
		}

		public bool Contains(ILibManItem item)
		{
			return this._items.Contains(item);
		}

		public int IndexOf(long nItemId)
		{
			for (int i = 0; i < this._items.Count; i++)
			{
				if (this._items[i].Id == nItemId)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Compares names with invariant culture, ignoring case. Add and Insert use it to reject
		/// duplicates, so "Util" and "UTIL" count as the same item.
		/// </summary>
		public int IndexOf(string stName)
		{
			for (int i = 0; i < this._items.Count; i++)
			{
				if (string.Equals(this._items[i].Name, stName, StringComparison.InvariantCultureIgnoreCase))
					return i;
			}
			return -1;
		}

		public int IndexOf(ILibManItem item)
		{
			return this._items.IndexOf(item);
		}

		public int Add(ILibManItem item)
		{
			return Add(item, false);
		}

		/// <summary>
		/// Add libmanitem to this libmanobject
		/// </summary>
		/// <param name="item">Item to add</param>
		/// <param name="bCalledFromRequiredLibraryProvider">true if call is from RequiredLibraryProvider (to avoid recursion)</param>
		/// <returns></returns>
		internal int Add(ILibManItem item, bool bCalledFromRequiredLibraryProvider)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			int index = IndexOf(item.Name);
			if (index < 0)
			{
				index = this._items.Count;
				this._items.Add(item);
				// The new item and its dependencies are not in the id cache yet, so the cache is
				// dropped.
				this._idToItem = null;
				// Attaching comes before the ItemAdded event, so handlers already see the item
				// hooked to this object and, in the primary project, its root set.
				this.AttachItem(item, false);
				this.OnItemAdded(new LibManItemEventArgs(item));
			}

			// Pinning is skipped when the required-library provider is the caller, and also while
			// no meta object is set. It also runs when the name already existed.
			if (!bCalledFromRequiredLibraryProvider && _metaObject != null)
				(APEnvironment.RequiredLibraryProviderSystemInstance as RequiredLibraryProviderSystemInstance)?.MarkAsPinned(item, _metaObject.ObjectGuid);

			return index;
		}

		/// <summary>
		/// A duplicate name is ignored silently, and no pin request is made, unlike Add. An index
		/// outside 0..Count lets the list's own range check throw.
		/// </summary>
		public void Insert(int nIndex, ILibManItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (IndexOf(item.Name) < 0)
			{
				this._items.Insert(nIndex, item);
				this._idToItem = null;
				this.AttachItem(item, false);
				this.OnItemAdded(new LibManItemEventArgs(item));
			}
		}

		/// <summary>
		/// Scans from the end and removes at most one item with that id. An unknown id does
		/// nothing. The order is: detach, remove, drop the cache, raise the event, release. This
		/// way handlers still get an item that has not been released.
		/// </summary>
		public void Remove(long nItemId)
		{
			for (int i = this._items.Count - 1; i >= 0; i--)
			{
				ILibManItem item = this._items[i];
				if (item.Id == nItemId)
				{
					this.DetachItem(item);
					this._items.RemoveAt(i);
					this._idToItem = null;
					this.OnItemRemoved(new LibManItemEventArgs(item));
					item.Release();
					break;
				}
			}
		}

		/// <summary>
		/// Same sequence as Remove(long), for a given instance. The item is detached and released
		/// without first checking that it is in the list.
		/// </summary>
		public void Remove(ILibManItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			this.DetachItem(item);
			this._items.Remove(item);
			this._idToItem = null;
			this.OnItemRemoved(new LibManItemEventArgs(item));
			item.Release();
		}

		/// <summary>
		/// An index out of range throws before anything is detached.
		/// </summary>
		public void RemoveAt(int nIndex)
		{
			ILibManItem item = this._items[nIndex];
			this.DetachItem(item);
			this._items.RemoveAt(nIndex);
			this._idToItem = null;
			this.OnItemRemoved(new LibManItemEventArgs(item));
			item.Release();
		}

		/// <summary>
		/// Removing at index 0 until the list is empty gives every item the full detach, event and
		/// release sequence. An empty list does nothing.
		/// </summary>
		public void Clear()
		{
			while (this.Count > 0)
				this.RemoveAt(0);
		}

		#region Library Resolution
		/// <summary>
		/// With bRecurse the result contains direct items and the dependencies of those that load,
		/// once per resolved name; key order decides nothing because dictionary values are
		/// returned. Without it the result is a copy of the direct list in order.
		/// </summary>
		public ILibManItem[] GetAllLibraries(bool bRecurse)
		{
			if (bRecurse)
			{
				var ctx = CreateResolutionContext();
				var dict = new LDictionary<string, ILibManItem>();
				CollectAllItems(ctx, dict);
				return dict.Values.ToArray();
			}
			var al = _items;
			return al.ToArray();
		}
		#endregion
		#endregion

		/// <summary>
		/// Updates the container search list.
		/// </summary>
		public override void AfterDeserialize()
		{
			// Event subscriptions and root links are not stored, so every loaded item is attached
			// again. Then any parameter lists still stored on items are moved into this object's
			// tables.
			base.AfterDeserialize();
			foreach (ILibManItem item in this._items)
				this.AttachItem(item, false);
			// Move parameter lists from items to the libmanobject
			foreach (var item in this._items.OfType<AbstractLibManItem>())
				MoveParameterListFromItem(item);
		}

		/// <summary>
		/// Copies the parameters stored on one item into this object's table for the item's name. A
		/// later entry with the same parameter name overwrites an earlier one. An item with no
		/// stored list is left as it is.
		/// </summary>
		private void MoveParameterListFromItem(AbstractLibManItem abstractLibManItem)
		{
			var parametersToSerialize = abstractLibManItem.ParametersToSerialize;
			if (parametersToSerialize == null)
				return;

			Dictionary<string, IExpression> targetDict = null;
			foreach (var parameter in parametersToSerialize)
			{
				if (targetDict == null)
					targetDict = GetParameterValues(abstractLibManItem.Name);
				targetDict[parameter._stName] = parameter._exp;
			}
			// Else parameters otherwise arrive as (null, null)-entries, which confuse the rest of the code quite a bit.
			abstractLibManItem.ParametersToSerialize = null;
		}

		/// <summary>
		/// A clone's items still lack subscriptions to the new owner, so they are attached again,
		/// events included.
		/// </summary>
		public override void AfterClone()
		{
			base.AfterClone();
			foreach (ILibManItem item in this._items)
				this.AttachItem(item, false);
		}

		#region IMergeableObject Members

		/// <summary>
		/// Only another ILibManObject gets a merger; any other object gets null.
		/// </summary>
		public IObjectMerger CreateMerger(IObject obj)
		{
			if (obj is ILibManObject)
				return new LibManObjectMerger();
			return null;
		}

		#endregion

		#region Internal Events

		/// <summary>
		/// The weak multicast delegate is invoked with the sender and the arguments packed into one
		/// object array. The same pattern is used for all four events.
		/// </summary>
		protected virtual void OnItemAdded(LibManItemEventArgs e)
		{
			if (this._ehItemAdded != null)
				this._ehItemAdded.Invoke(new object[] { this, e });
		}

		protected virtual void OnItemRemoved(LibManItemEventArgs e)
		{
			if (this._ehItemRemoved != null)
				this._ehItemRemoved.Invoke(new object[] { this, e });
		}

		protected virtual void OnItemChanged(LibManItemEventArgs e)
		{
			if (this._ehItemChanged != null)
				this._ehItemChanged.Invoke(new object[] { this, e });
		}

		protected virtual void OnItemContentChanged(LibManItemEventArgs e)
		{
			if (this._ehItemContentChanged != null)
				this._ehItemContentChanged.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// Backing store for ItemAdded. Handlers are added with CombineUnique and removed with
		/// Remove on a WeakMulticastDelegate, not on a plain delegate field.
		/// </summary>
		private WeakMulticastDelegate _ehItemAdded;

		public event LibManItemEventHandler ItemAdded
		{
			add { this._ehItemAdded = WeakMulticastDelegate.CombineUnique(this._ehItemAdded, value); }
			remove { this._ehItemAdded = WeakMulticastDelegate.Remove(this._ehItemAdded, value); }
		}

		private WeakMulticastDelegate _ehItemRemoved;

		public event LibManItemEventHandler ItemRemoved
		{
			add { this._ehItemRemoved = WeakMulticastDelegate.CombineUnique(this._ehItemRemoved, value); }
			remove { this._ehItemRemoved = WeakMulticastDelegate.Remove(this._ehItemRemoved, value); }
		}

		private WeakMulticastDelegate _ehItemChanged;

		public event LibManItemEventHandler ItemChanged
		{
			add { this._ehItemChanged = WeakMulticastDelegate.CombineUnique(this._ehItemChanged, value); }
			remove { this._ehItemChanged = WeakMulticastDelegate.Remove(this._ehItemChanged, value); }
		}

		private WeakMulticastDelegate _ehItemContentChanged;

		public event LibManItemEventHandler ItemContentChanged
		{
			add { this._ehItemContentChanged = WeakMulticastDelegate.CombineUnique(this._ehItemContentChanged, value); }
			remove { this._ehItemContentChanged = WeakMulticastDelegate.Remove(this._ehItemContentChanged, value); }
		}
		#endregion	// Internal Events

		#region IObject Members

		/// <summary>
		/// Dereferences _metaObject, so it needs MetaObject to be set first.
		/// </summary>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(_metaObject.ProjectHandle, parentObject, childObjects);
		}

		public bool CanRename
		{
			get { return false; }
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		public Guid Namespace
		{
			get { return System.Guid.Empty; }
		}

		public void HandleRenamed()
		{
		}

		public string GetPositionText(long nPosition)
		{
			return null;
		}

		#endregion IObject Members

		#region IGenericObject implementation

		/// <summary>
		/// The setter attaches again with bOwnerOnly true. Only the root project and object on each
		/// item are refreshed, and item events are not subscribed a second time.
		/// </summary>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set
			{
				this._metaObject = value;
				foreach (ILibManItem item in this._items)
					this.AttachItem(item, true);
			}
		}

		public bool CheckName(string stName)
		{
			return true;
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return null; }
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}

		#endregion IGenericObject implementation
		#region Parent objects

		/// <summary>
		/// Uses the parent's project, else the primary project. When neither exists the handle
		/// stays -1 and any parent is accepted.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			int nProjectHandle = -1;
			if (parentObject != null && parentObject.MetaObject != null)
				nProjectHandle = parentObject.MetaObject.ProjectHandle;
			else if (APEnvironment.Engine.Projects.PrimaryProject != null)
				nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			return nProjectHandle < 0 || Common.AcceptsParentObject(nProjectHandle, parentObject);
		}

		public bool AcceptsTopLevel(int nProjectHandle)
		{
			return Common.AcceptsParentObject(nProjectHandle, null);
		}
		#endregion

		/// <summary>
		/// The attributes come from the item itself. The parameters come from GetParameterValues,
		/// which creates and keeps an empty table when none exists for the name.
		/// </summary>
		private void GetLibManItemInfo(ILibManItem libmanItem, ILibraryResolutionContext ctx, out ExtendedLibManItemAttributes attributes, out Dictionary<string, IExpression> parameters)
		{
			attributes = ExtendedLibManItemAttributes.CreateFromItem(libmanItem);
			parameters = GetParameterValues(libmanItem.Name);
		}

		/// <summary>
		/// Items that do not implement IPlaceholderLibManItem2 fall back to PlaceholderResolution's
		/// type guid as their resolver.
		/// </summary>
		private void GetPlaceholderInfo(IPlaceholderLibManItem placeholder, ILibraryResolutionContext ctx, out string stName, out string stDefaultLibraryId, out string stNamespace, out Guid guidResolver, out ExtendedLibManItemAttributes attributes, out Dictionary<string, IExpression> parameters)
		{
			stName = placeholder.PlaceholderName;
			// The default resolver is the mapping resolver
			if (placeholder is IPlaceholderLibManItem2)
				guidResolver = ((IPlaceholderLibManItem2) placeholder).ResolverGuid;
			else
				guidResolver = PlaceholderResolution.TypeGuid;
			stNamespace = placeholder.Namespace;

			stDefaultLibraryId = placeholder.DefaultResolution;

			GetLibManItemInfo(placeholder, ctx, out attributes, out parameters);
		}

		#region ILanguageModelProvider implementation
		/// <summary>
		/// Maps a placeholder to the library id it resolves to. Null or an empty string means it is
		/// unresolved. Each caller picks the resolution rules by choosing the delegate.
		/// </summary>
		private delegate string ResolvePlaceholder(IPlaceholderLibManItem lmi);

		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
				return null;
			ILanguageModelBuilder10 builder10 = lmbuilder as ILanguageModelBuilder10;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0) && builder10 != null)
				return GetStructuredLanguageModelWithPlaceholdersResolved(lmbuilder);
			else
				return GetStructuredLanguageModelWithPlaceholdersUnresolved(lmbuilder);
		}

		/// <summary>
		/// Builds one flat library list for this object. Placeholders go in as placeholder infos;
		/// managed items go in either as libraries or, if TreatManagedLibManItemsAsPlaceholders is
		/// set, as mapping placeholders. Each entry is built in its own try block, so one bad item
		/// drops only itself.
		/// </summary>
		public ILanguageModel GetStructuredLanguageModelWithPlaceholdersUnresolved(ILanguageModelBuilder lmbuilder)
		{
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
				return null;
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			// search for app or plclogic
			Guid guidApplication = Guid.Empty;
			Guid guidPlclogic = Guid.Empty;

			// FENVAVEL-39236 unconditional fix
			bool okIfObjectToUpdateIsPolymorphic = Common.UnconditionalFixOfFENVAVEL39236();

			// The parent decides the context. A PLC logic parent sets guidPlclogic, an application
			// parent sets guidApplication, and any other parent leaves both empty.
			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				var pmos = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(pmos != null);
				if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(pmos.ObjectType))
					guidPlclogic = pmos.ObjectGuid;
				else if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(pmos.ObjectType))
					guidApplication = pmos.ObjectGuid;
			}

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(project != null);

			// hack to suppress inheritance when this is the library of a project which is not a library
			string stRequiredLibraryId = String.Empty;
			// Only library projects pass their project id as required library id; other projects
			// pass an empty string.
			if (project.Library)
				stRequiredLibraryId = project.Id;

			ILanguageModel result =
				lmbuilder.CreateLanguageModel(guidApplication, guidPlclogic, _metaObject.ObjectGuid, stRequiredLibraryId);

			ILMLibraryList lmliblist = lmbuilder.CreateLibraryList(_metaObject.ObjectGuid);
			result.LMLibraryList = lmliblist;

			List<ILibManItem> libs = new List<ILibManItem>();
			libs.AddRange(GetAllLibraries(false));
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
				libs.AddRange(GetAllInheritedPoolPlaceholderLibraries(false));

			// provide them
			var ctx = CreateResolutionContext();
			foreach (var lmi in libs)
			{
				try
				{
					if (lmi is IPlaceholderLibManItem)
					{
						IPlaceholderLibManItem placeholder = lmi as IPlaceholderLibManItem;
						string name; string defaultLibraryId; string stNamespace; Guid resolverGuid; ExtendedLibManItemAttributes attributes;
						Dictionary<string, IExpression> parameters;
						GetPlaceholderInfo(placeholder, ctx, out name, out defaultLibraryId,
							out stNamespace, out resolverGuid,
							out attributes, out parameters);
						ILMPlaceholderInfo ph;
						bool bLinkInSimulation = false;
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0))
						{
							var managedLibrary = placeholder.EffectiveResolution; // returns null for non-resolved placeholders and placeholders to unmanaged libraries
							if (managedLibrary != null)
							{
								if (managedLibrary.ProjectInfo.ContainsValue("LinkInSimulation"))
								{
									object value = managedLibrary.ProjectInfo.GetValue("LinkInSimulation");
									if (value is bool && (bool) value)
										bLinkInSimulation = true;
								}
								if (managedLibrary.ProjectInfo.ContainsValue("LanguageModelAttribute"))
								{
									object value = managedLibrary.ProjectInfo.GetValue("LanguageModelAttribute");
									if (value is string && (value as string) == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY)
									{
										attributes.QualifiedOnly = true;
									}
								}
							}

						}

						// Qualified-only and optional flags are applied only when the builder's
						// placeholder info implements the newer interfaces.
						ph = lmbuilder.CreateLibraryPlaceholder(name, defaultLibraryId, stNamespace,
							attributes.PublishSymbolsInContainer, attributes.LinkAllContent,
							bLinkInSimulation, resolverGuid);

						// deprecated since 3.5.8.0
						// keep both (to support clients which only check the deprecated property 'param-list')
						if (parameters != null)
						{
							ILibParameterTable parameterTable = lmbuilder.CreateLibraryParameterTable();
							foreach (string key in parameters.Keys)
								parameterTable.AddParameter(key, parameters[key].ToString());
							ph.ParamTable = parameterTable;
						}

						if (ph.PlaceholderInfo is ILibraryPlaceholder2)
							(ph.PlaceholderInfo as ILibraryPlaceholder2).QualifiedOnlyLocal = attributes.QualifiedOnly;
						if (ph.PlaceholderInfo is ILibraryPlaceholder3)
							(ph.PlaceholderInfo as ILibraryPlaceholder3).Optional = attributes.Optional;
						lmliblist.AddPlaceholderInfo(ph);
					}
					else if (Common.TreatManagedLibManItemsAsPlaceholders && lmi is IManagedLibManItem)
					{
						string stLibraryId = null;
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 40) ||
						    okIfObjectToUpdateIsPolymorphic)
						{
							// S4000293: In managed mode queries of libraries in subfolders need to return the display name.
							// This problem revealed in the conjunction with compiler version 3.5.4.40.
							IManagedLibrary lib = ((IManagedLibManItem) lmi).ManagedLibrary;
							if (lib != null)
							{
								stLibraryId = lib.DisplayName;
							}
						}
						if (stLibraryId == null)
						{
							stLibraryId = lmi.Name;

							// Wildcards cannot be written in object files anymore for a longer time.
							// This part should never run.
							if (stLibraryId.Contains("*"))
							{
								// We need to lookup the display name
								IManagedLibraryRepository repo;
								var lib = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stLibraryId, out repo);
								if (lib != null)
								{
									// S4000293: for including problem above (we need a fallback to stLibraryID)
									stLibraryId = lib.DisplayName;
								}
							}
						}

						var defaultLibraryId = stLibraryId;
						var stNamespace = lmi.Namespace;
						var resolverGuid = MappingResolution.TypeGuid;
						bool bLinkInSimulation = false;

						ExtendedLibManItemAttributes attributes;
						Dictionary<string, IExpression> parameters;
						GetLibManItemInfo(lmi, ctx, out attributes, out parameters);

						ILMPlaceholderInfo ph = lmbuilder.CreateLibraryPlaceholder(stLibraryId, defaultLibraryId, stNamespace,
							attributes.PublishSymbolsInContainer, attributes.LinkAllContent,
							bLinkInSimulation, resolverGuid);

						if (ph.PlaceholderInfo is ILibraryPlaceholder2)
							(ph.PlaceholderInfo as ILibraryPlaceholder2).QualifiedOnlyLocal = attributes.QualifiedOnly;
						if (ph.PlaceholderInfo is ILibraryPlaceholder3)
							(ph.PlaceholderInfo as ILibraryPlaceholder3).Optional = attributes.Optional;

						if (parameters != null)
						{
							ILibParameterTable parameterTable = lmbuilder.CreateLibraryParameterTable();
							foreach (string key in parameters.Keys)
								parameterTable.AddParameter(key, parameters[key].ToString());
							ph.ParamTable = parameterTable;
						}
						lmliblist.AddPlaceholderInfo(ph);
					}
					else
					{
						// A non-null TryLoad result counts as a failure. Here the item is left
						// out, while AddLibsToLm adds such an item as an unresolved reference.
						if (lmi.TryLoad(ctx) != null)
							continue;
						string stLibraryId;
						string stDefaultNamespace = null;
						bool bLinkInSimulation = false;
						bool bSystemApplicationLibrary = false;
						bool bQualifiedAccessOnly = false;
						if (lmi is IManagedLibManItem)
						{
							// An item that implements IManagedLibManItem2 resolves its library
							// through the context. Otherwise the plain ManagedLibrary property is
							// used. A null library throws and the catch skips the item.
							IManagedLibrary ml = (lmi as IManagedLibManItem2) != null
								? (lmi as IManagedLibManItem2).GetManagedLibrary(ctx)
								: ((IManagedLibManItem) lmi).ManagedLibrary;
							stLibraryId = ml.DisplayName;
							stDefaultNamespace = Common.GetDefaultNamespace(ml);

							if (ml.ProjectInfo.ContainsValue("LinkInSimulation"))
							{
								object value = ml.ProjectInfo.GetValue("LinkInSimulation");
								if (value is bool && (bool) value)
									bLinkInSimulation = true;
							}
							if (ml.ProjectInfo.ContainsValue("SystemApplicationLibrary"))
							{
								object value = ml.ProjectInfo.GetValue("SystemApplicationLibrary");
								if (value is bool && (bool) value)
									bSystemApplicationLibrary = true;
							}
							if (ml.ProjectInfo.ContainsValue("LanguageModelAttribute"))
							{
								object value = ml.ProjectInfo.GetValue("LanguageModelAttribute");
								if (value is string && (value as string) == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY)
								{
									bQualifiedAccessOnly = true;
								}
							}
						}
						else
							stLibraryId = lmi.Name;

						// attributes can only be defined in a containing library
						ExtendedLibManItemAttributes attributes;
						Dictionary<string, IExpression> parameters;
						GetLibManItemInfo(lmi, ctx, out attributes, out parameters);

						// The library id is lower-cased. The default namespace comes from the
						// library, and the configured namespace from the item.
						ILMLibraryInfo libInfo = lmbuilder.CreateLibInfo(stLibraryId.ToLowerInvariant(), // library identifier
							stDefaultNamespace, // default namespace
							lmi.Namespace, // configured namespace
							attributes.SystemLibrary,
							attributes.PublishSymbolsInContainer,
							attributes.LinkAllContent,
							bLinkInSimulation,
							bQualifiedAccessOnly);

						lmliblist.AddLibraryInfo(libInfo);

						// Added with compiler version 3.5.4.0
						if (libInfo is ILMLibraryInfo2)
						{
							(libInfo as ILMLibraryInfo2).QualifiedOnlyLocal = attributes.QualifiedOnly;
						}
						if (bSystemApplicationLibrary)
							libInfo.SystemApplication = bSystemApplicationLibrary;

						// optional libraries
						if (libInfo is ILMLibraryInfo4)
							(libInfo as ILMLibraryInfo4).Optional = attributes.Optional;

						// deprecated since 3.5.8.0
						// keep both (to support clients which only check the deprecated property 'param-list')
						if (parameters != null)
						{
							ILibParameterTable parameterTable = lmbuilder.CreateLibraryParameterTable();
							foreach (string key in parameters.Keys)
							{
								if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || parameters[key] != null)
									parameterTable.AddParameter(key, parameters[key].ToString());
							}
							libInfo.ParamTable = parameterTable;
						}
					}
				}
				catch
				{
					continue;
				}
			}

			// Records which libraries this object used, with the same context that resolved them.
			APEnvironment.LibraryLoader.LibrariesPerApplicationTable.UpdateLibrariesPerApplication(ctx, this);
			return result;
		}

		/// <summary>
		/// Computed on each read from the current meta object.
		/// </summary>
		public Guid[] ObjectsToUpdate
		{
			get
			{
				return GetObjectsToUpdate(_metaObject);
			}
		}

		/// <summary>
		/// Returns structured language model for placeholders, which are resolved.
		/// Fixes FENVAVEL-43191, FENVAVEL-41246+FENVAVEL-40826.
		/// <c>GetStructuredLanguageModelWithPlaceholdersUnresolved</c> provides unquoted placeholders to the compiler.
		/// </summary>
		/// <param name="lmbuilder">language model builder</param>
		/// <returns>provides structured language model with placeholders</returns>
		/// <seealso cref="GetStructuredLanguageModelWithPlaceholdersUnresolved"/>
		internal ILanguageModel GetStructuredLanguageModelWithPlaceholdersResolved(ILanguageModelBuilder lmbuilder)
		{
			ILanguageModelBuilder10 builder10 = lmbuilder as ILanguageModelBuilder10;
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			// search for app or plclogic
			Guid guidApplication = Guid.Empty;
			Guid guidPlclogic = Guid.Empty;

			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				var pmos = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(pmos != null);
				if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(pmos.ObjectType))
					guidPlclogic = pmos.ObjectGuid;
				else if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(pmos.ObjectType))
					guidApplication = pmos.ObjectGuid;
			}

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(project != null);

			// When ProvideLanguageModel says no, null is returned before any list is built.
			if (!ProvideLanguageModel(project, guidApplication, _metaObject))
				return null;

			ILanguageModel3 result = lmbuilder.CreateLanguageModel(guidApplication, guidPlclogic, _metaObject.ObjectGuid, String.Empty) as ILanguageModel3;

			var resolutionCtx = CreateResolutionContext();

			// Lists keyed by library id. The root list is created with an empty library id and
			// stored under the id the builder gives it.
			LDictionary<string, ILMLibraryList2> libPoolsAsList = new LDictionary<string, ILMLibraryList2>();

			// GetStructuredLanguageModelWithPlaceholdersResolved: resolve placeholders
			ILMLibraryList2 lmliblist = builder10.CreateLibraryList(_metaObject.ObjectGuid, String.Empty) as ILMLibraryList2;
			libPoolsAsList.Add(lmliblist.LibraryId, lmliblist);
			// Direct items and pool items both go into the root list. Only the second call flags
			// its entries as pool libraries.
			AddLibsToLm(lmbuilder, GetAllLibraries(false), resolutionCtx, lmliblist, false, false);
			AddLibsToLm(lmbuilder, _GetAllPoolLibraries(false), resolutionCtx, lmliblist, true, false);

			// Without a pool object, placeholders resolve only against this object's own settings
			// and defaults.
			var placeholderResolver = new ResolvePlaceholder(lmi =>
			{
				string stDummy;
				ExtendedLibManItemAttributes dummyAttributes;
				Dictionary<string, IExpression> dummyParameters;

				var x = ResolvePlaceholderRespectingPoolRedirections(lmi, resolutionCtx, _metaObject, null,
					out stDummy, out dummyAttributes, out dummyParameters);
				return x;
			});

			var alreadyVisitedLibs = new HashSet<string>();
			var dict = new LDictionary<string, ILibManItem>();
			CollectAllItems(resolutionCtx, dict);
			AddSubLibrariesToLm(dict, resolutionCtx, builder10, alreadyVisitedLibs, libPoolsAsList, placeholderResolver,
				false);
			IMetaObject poolLibManMetaObject;
			GetPoolLibmanObject(_metaObject, out poolLibManMetaObject);
			if (poolLibManMetaObject != null)
			{
				var poolLibPlaceholderResolver = new ResolvePlaceholder(lmi =>
				{
					string stDummy;
					ExtendedLibManItemAttributes dummyAttributes;
					Dictionary<string, IExpression> dummyParameters;

					var x = ResolvePlaceholderRespectingPoolRedirections(lmi, resolutionCtx, _metaObject, poolLibManMetaObject,
						out stDummy, out dummyAttributes, out dummyParameters);
					return x;
				});

				// The dictionary is reused, so the pool pass walks only the pool object's items
				// and their dependencies.
				dict.Clear();
				((LibManObject) poolLibManMetaObject.Object).CollectAllItems(resolutionCtx, poolLibPlaceholderResolver, dict);
				AddSubLibrariesToLm(dict, resolutionCtx, builder10, alreadyVisitedLibs, libPoolsAsList, poolLibPlaceholderResolver,
					true);
			}

			APEnvironment.LibraryLoader.LibrariesPerApplicationTable.UpdateLibrariesPerApplication(resolutionCtx, this);

			// Every list created along the way, the root list included, is handed to the model.
			result.LMLibraryList2 = libPoolsAsList.Values;

			return result;
		}

		/// <summary>
		/// Library projects always get false. In other projects the answer is true when the object
		/// sits under an application, or when the primary project path has an extension containing
		/// "library" (for example ".library"), or when there are no objects to update.
		/// </summary>
		public static bool ProvideLanguageModel(IProject project, Guid appGuid, IMetaObject libManMo)
		{
			if (!project.Library)
			{
				if (appGuid != Guid.Empty)
					return true;

				// FENVAVEL-42306
				var archiveExcension = Path.GetExtension(APEnvironment.Engine.Projects.PrimaryProject?.Path)?.ToLowerInvariant();
				if (archiveExcension != null && archiveExcension.Contains("library"))
					return true;

				if (GetObjectsToUpdate(libManMo).Length == 0)
					return true;
			}
			return false;
		}


		/// <summary>
		/// For each collected item the managed library is found: directly for managed items, or
		/// through the resolver for placeholders, whose dependencies come from the library loader.
		/// The first visit of each library key then adds that library's dependencies to the list
		/// kept under its display name.
		/// </summary>
		private void AddSubLibrariesToLm(LDictionary<string, ILibManItem> dict, ILibraryResolutionContext ctx,
			ILanguageModelBuilder10 lmbuilder, ISet<string> alreadyVisitedLibs, IDictionary<string, ILMLibraryList2> libList,
			ResolvePlaceholder placeholderResolver,
			bool bPoolLibs)
		{
			// if versioning is used a library can occur multiple times with different versions
			bool distinguishByVersion = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0);

			foreach (var kv in dict)
			{
				ILibManItem[] dependencies = null;
				var lmi = kv.Value;
				// resolve placeholders
				IManagedLibrary managedLibrary = null;
				// The context-aware lookup of IManagedLibManItem2 wins over the plain
				// ManagedLibrary property. An item that yields no library through either path and
				// is not a placeholder is skipped.
				if (lmi is IManagedLibManItem2 && (lmi as IManagedLibManItem2).GetManagedLibrary(ctx) != null)
					managedLibrary = (lmi as IManagedLibManItem2).GetManagedLibrary(ctx);
				else if (lmi is IManagedLibManItem && (lmi as IManagedLibManItem).ManagedLibrary != null)
					managedLibrary = (lmi as IManagedLibManItem).ManagedLibrary;
				else if (lmi is IPlaceholderLibManItem)
				{
					var stResolved = placeholderResolver((IPlaceholderLibManItem) lmi);
					if (!string.IsNullOrEmpty(stResolved))
					{
						IManagedLibraryRepository repo;
						managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stResolved, out repo);
						if (managedLibrary != null)
							dependencies = APEnvironment.LibraryLoader.LibraryDependencies.GetDependencies(ctx, ((ManagedLibrary) managedLibrary).Path, _metaObject.ProjectHandle, _metaObject.ObjectGuid, this);
					}
				}

				if (managedLibrary != null)
				{
					var liblistKey = managedLibrary.DisplayName;
					// Without version distinction the key is just the display name, so a library
					// reached from both own and pool items is expanded once.
					liblistKey = distinguishByVersion ? $"{liblistKey}:{bPoolLibs}" : liblistKey;
					if (!alreadyVisitedLibs.Contains(liblistKey))
					{
						alreadyVisitedLibs.Add(liblistKey);
						if (dependencies == null)
							dependencies = lmi.GetDependencies(ctx);

						ILMLibraryList2 lmliblist;
						// Lists are keyed by display name without the pool suffix. Both passes
						// therefore add into one shared list for a library.
						if (!libList.TryGetValue(managedLibrary.DisplayName, out lmliblist))
						{
							lmliblist = lmbuilder.CreateLibraryList(_metaObject.ObjectGuid, managedLibrary.DisplayName) as ILMLibraryList2;
							libList.Add(managedLibrary.DisplayName, lmliblist);
						}

						// True only when the library is marked as a container and its language
						// model attribute is the qualified-access-only value. Its dependencies are
						// then added with that flag.
						bool bQualifiedOnlyContainer = managedLibrary.ProjectInfo.TryGetTypedValue<bool?>("IsContainerLibrary") == true &&
							managedLibrary.ProjectInfo.TryGetTypedValue<string>("LanguageModelAttribute") == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY;
						AddLibsToLm(lmbuilder, dependencies, ctx, lmliblist, bPoolLibs, bQualifiedOnlyContainer);
					}
				}
			}
		}

		/// <summary>
		/// Turns items into library infos on one list. Placeholders are resolved first; managed
		/// items are either resolved as mapping placeholders or loaded directly. Anything that
		/// cannot be found goes in as an unresolved reference, not left out. The pool object is
		/// looked up only for pool items, so pool redirections apply only there.
		/// </summary>
		private void AddLibsToLm(ILanguageModelBuilder lmbuilder, IEnumerable<ILibManItem> items, ILibraryResolutionContext ctx, ILMLibraryList lmliblist, bool bPoolLibs, bool bParentIsContainerWithQualifiedOnly)
		{
			IMetaObject poolLibManMetaObject = null;
			if (bPoolLibs)
				GetPoolLibmanObject(_metaObject, out poolLibManMetaObject);

			foreach (ILibManItem lmi in items)
			{
				bool bLinkInSimulation = false;
				try
				{
					var placeholder = lmi as IPlaceholderLibManItem;
					if (placeholder != null)
					{
						string stNamespace;
						// @ExtendedLibManItemParameters
						ExtendedLibManItemAttributes attributes;
						Dictionary<string, IExpression> parameters;

						// Three outcomes follow. A library that is found is added under its
						// display name. A resolved id with no library behind it is added as
						// missing under that id. No resolution at all adds it as missing under the
						// placeholder name.
						var stResolved = ResolvePlaceholderRespectingPoolRedirections(placeholder, ctx,
							_metaObject, poolLibManMetaObject,
							out stNamespace, out attributes, out parameters);
						if (!string.IsNullOrEmpty(stResolved))
						{
							IManagedLibraryRepository repo;
							var managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stResolved, out repo);
							if (managedLibrary != null)
							{
								bool bQualifiedOnly;
								GetLibProperties(managedLibrary, out bLinkInSimulation, out bQualifiedOnly);
								AddLibToLM(lmbuilder, managedLibrary.DisplayName, stNamespace, placeholder,
									attributes, bLinkInSimulation, bQualifiedOnly, bPoolLibs, bParentIsContainerWithQualifiedOnly, lmliblist, parameters);
								continue;
							}

							// add missing library
							AddMissingLibToLM(lmbuilder, stResolved, stNamespace, attributes, lmliblist, bPoolLibs);
							continue;
						}

						// Regression FENVAVEL-41782
						AddMissingLibToLM(lmbuilder, placeholder.PlaceholderName, stNamespace, attributes, lmliblist, bPoolLibs);
						continue;
					}

					// The managed item is resolved as a mapping placeholder with its own id as
					// default, and it is added under the resolved id rather than the display name.
					if (Common.TreatManagedLibManItemsAsPlaceholders && lmi is IManagedLibManItem)
					{
						string stLibraryId = null;
						if (((IManagedLibManItem)lmi).ManagedLibrary != null)
						{
							stLibraryId = ((IManagedLibManItem)lmi).ManagedLibrary.DisplayName;
						}
						if (stLibraryId == null)
						{
							stLibraryId = lmi.Name;

							// Wildcards cannot be written in object files anymore for a longer time.
							// This part should never run.
							if (stLibraryId.Contains("*"))
							{
								// We need to lookup the display name
								IManagedLibraryRepository repo;
								var lib = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stLibraryId, out repo);
								if (lib != null)
								{
									// S4000293: for including problem above (we need a fallback to stLibraryID)
									stLibraryId = lib.DisplayName;
								}
							}
						}

						var defaultLibraryId = stLibraryId;
						var stNamespace = lmi.Namespace;
						var resolverGuid = MappingResolution.TypeGuid;
						string stInfoDummy;
						bool bFlagDummy;
						string stInfoDummy2;
						var resolvedLibraryId = Common.ResolvePlaceholderLibrary(ctx, _metaObject.ProjectHandle, _metaObject.ObjectGuid, stLibraryId, defaultLibraryId, true, resolverGuid,
							out stInfoDummy, out bFlagDummy, out stInfoDummy2);
						IManagedLibrary managedLibrary = null;
						if (!string.IsNullOrEmpty(resolvedLibraryId))
						{
							IManagedLibraryRepository repo;
							managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, resolvedLibraryId, out repo);
						}

						// @ExtendedLibManItemParameters
						ExtendedLibManItemAttributes attributes;
						Dictionary<string, IExpression> parameters;
						GetLibManItemInfo(lmi, ctx, out attributes, out parameters);

						if (managedLibrary != null)
						{
							bool bLinkInSimulation2;
							bool bQualifiedOnly2;
							GetLibProperties(managedLibrary, out bLinkInSimulation2, out bQualifiedOnly2);
							AddLibToLM(lmbuilder, resolvedLibraryId, stNamespace, lmi, attributes, bLinkInSimulation2, bQualifiedOnly2, bPoolLibs, bParentIsContainerWithQualifiedOnly, lmliblist, parameters);
						}
						else
							AddMissingLibToLM(lmbuilder, resolvedLibraryId, stNamespace, attributes, lmliblist, bPoolLibs);
					}
					else
					{
						// A failed load is still listed as an unresolved reference, with default
						// attributes, so it is never marked optional.
						if (lmi.TryLoad(ctx) != null)
						{
							var missingAttributes = new ExtendedLibManItemAttributes();
							AddMissingLibToLM(lmbuilder, lmi.Name, lmi.Namespace, missingAttributes, lmliblist, bPoolLibs);
							continue;
						}
						string stLibraryId;
						string stDefaultNamespace = null;
						bool bQualifiedAccessOnly = false;
						if (lmi is IManagedLibManItem)
						{
							IManagedLibrary ml = (lmi as IManagedLibManItem2) != null
								? (lmi as IManagedLibManItem2).GetManagedLibrary(ctx)
								: ((IManagedLibManItem) lmi).ManagedLibrary;
							stLibraryId = ml.DisplayName;
							stDefaultNamespace = Common.GetDefaultNamespace(ml);

							GetLibProperties(ml, out bLinkInSimulation, out bQualifiedAccessOnly);

						}
						else
							stLibraryId = lmi.Name;

						// attributes can only be defined in a containing library
						ExtendedLibManItemAttributes attributes;
						Dictionary<string, IExpression> parameters;
						GetLibManItemInfo(lmi, ctx, out attributes, out parameters);

						AddLibToLM(lmbuilder, stLibraryId, stDefaultNamespace, lmi, attributes, bLinkInSimulation, bQualifiedAccessOnly,
							bPoolLibs, bParentIsContainerWithQualifiedOnly, lmliblist, parameters);
					}
				}
				catch
				{
					continue;
				}
			}
		}

		/// <summary>
		/// Resolves first against the application's own object, where the placeholder's default is
		/// allowed. Only if that gives null or empty, and a pool object is given, does it ask the
		/// pool object with no default. That answer is kept only when the pool reports that
		/// redirections exist. Example: placeholder "Util" with no mapping in the application and
		/// no default; the pool maps it, so the pool's resolution is returned.
		/// </summary>
		private string ResolvePlaceholderRespectingPoolRedirections(IPlaceholderLibManItem placeholder,
			ILibraryResolutionContext ctx, IMetaObject appLibManObject, IMetaObject poolLibManMetaObject,
			out string stNamespace, out ExtendedLibManItemAttributes attributes, out Dictionary<string, IExpression> parameters)
		{
			string stName;
			string stDefaultLibraryId;
			Guid guidResolver;
			GetPlaceholderInfo(placeholder, ctx, out stName, out stDefaultLibraryId,
				out stNamespace, out guidResolver, out attributes, out parameters);

			string stResolved;
			string stInfoDummy;
			bool bFlagDummy;
			string stInfoDummy2;
			stResolved = Common.ResolvePlaceholderLibrary(ctx, appLibManObject.ProjectHandle, appLibManObject.ObjectGuid,
				stName, stDefaultLibraryId,
				true, guidResolver,
				out stInfoDummy, out bFlagDummy, out stInfoDummy2);
			if ((poolLibManMetaObject != null) && string.IsNullOrEmpty(stResolved))
			{
				bool bHasRedirections;
				stResolved = Common.ResolvePlaceholderLibrary(ctx, poolLibManMetaObject.ProjectHandle,
					poolLibManMetaObject.ObjectGuid,
					stName, String.Empty /* no default allowed for pool placeholders */,
					true, guidResolver,
					out stInfoDummy2, out bHasRedirections, out stInfoDummy);

				if (!bHasRedirections)
					stResolved = null;
			}
			return stResolved;
		}

		/// <summary>
		/// Both flags stay false unless the project info holds a boolean true for
		/// link-in-simulation, or exactly the qualified-access-only string for the language model
		/// attribute.
		/// </summary>
		private static void GetLibProperties(IManagedLibrary managedLibrary, out bool bLinkInSimulation,
			out bool bQualifiedOnly)
		{
			bLinkInSimulation = false;
			bQualifiedOnly = false;

			if (managedLibrary.ProjectInfo.ContainsValue("LinkInSimulation"))
			{
				object value = managedLibrary.ProjectInfo.GetValue("LinkInSimulation");
				if (value is bool && (bool) value)
					bLinkInSimulation = true;
			}

			if (managedLibrary.ProjectInfo.ContainsValue("LanguageModelAttribute"))
			{
				object value = managedLibrary.ProjectInfo.GetValue("LanguageModelAttribute");
				if (value is string && (value as string) == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY)
				{
					bQualifiedOnly = true;
				}
			}
		}

		private static void AddLibToLM(ILanguageModelBuilder lmbuilder, string stLibraryId, string stLibraryDefaultNamespace,
			ILibManItem item, ExtendedLibManItemAttributes attributes, bool bLinkInSimulation,
			bool bQualifiedAccessOnly,
			bool bPoolLib, bool bParentIsContainerWithQualifiedOnly, ILMLibraryList lmliblist, Dictionary<string, IExpression> parameters)
		{
			// The id is lower-cased here, while AddMissingLibToLM keeps its id as given.
			ILMLibraryInfo5 libinfo5 = lmbuilder.CreateLibInfo(stLibraryId.ToLowerInvariant(), // library identifier
				stLibraryDefaultNamespace, // default namespace
				item.Namespace, // configured namespace
				attributes.SystemLibrary,
				attributes.PublishSymbolsInContainer,
				attributes.LinkAllContent,
				bLinkInSimulation,
				bQualifiedAccessOnly) as ILMLibraryInfo5;

			lmliblist.AddLibraryInfo(libinfo5);
			// FENVAVEL-40282:
			// why should this be set too late by a sub-library of a pool library?
			// OTOH, a pool library is LocalOnly because it is built into an object container
			(libinfo5 as ILMLibraryInfo2).QualifiedOnlyLocal = attributes.QualifiedOnly;
			libinfo5.PoolLibrary = bPoolLib;

			// optional libraries
			(libinfo5 as ILMLibraryInfo4).Optional = attributes.Optional;

			if (bParentIsContainerWithQualifiedOnly)
			{
				if (libinfo5.PublishSymbols)
				{
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0))
					{
						// FENVAVEL-42641
						libinfo5.QualifiedOnly = false;
						(libinfo5 as ILMLibraryInfo2).QualifiedOnlyLocal = false;
					}
				}
			}

			// deprecated since 3.5.8.0
			// keep both (to support clients which only check the deprecated property 'param-list')
			if (parameters != null)
			{
				ILibParameterTable parameterTable = lmbuilder.CreateLibraryParameterTable();
				foreach (string key in parameters.Keys)
				{
					if (parameters[key] != null)
					{
						parameterTable.AddParameter(key, parameters[key].ToString());
					}
				}

				libinfo5.ParamTable = parameterTable;
			}
		}

		/// <summary>
		/// Every flag is false, the default namespace also serves as the configured namespace, and
		/// the entry is marked as an unresolved reference. Only the optional and pool flags carry
		/// over.
		/// </summary>
		private static void AddMissingLibToLM(ILanguageModelBuilder lmbuilder, string stLibraryId, string stLibraryDefaultNamespace, ExtendedLibManItemAttributes attributes,
			ILMLibraryList lmliblist, bool bPoolLib)
		{
			ILMLibraryInfo5 libinfo5 = lmbuilder.CreateLibInfo(stLibraryId, // library identifier
				stLibraryDefaultNamespace, // default namespace
				stLibraryDefaultNamespace, // configured namespace
				false, false, false, false, false) as ILMLibraryInfo5;

			lmliblist.AddLibraryInfo(libinfo5);
			libinfo5.PoolLibrary = bPoolLib;

			// optional libraries
			(libinfo5 as ILMLibraryInfo4).Optional = attributes.Optional;

			libinfo5.UnresolvedReference = true;
		}

		/// <summary>
		/// Writes the language model as XML: a language-model element with optional plclogic-id,
		/// application-id and library-id attributes, holding one library-list element with this
		/// object's guid as id. Inside are one placeholder or library element per direct item.
		/// Returns null when ProvideLanguageModel refuses, and throws when no meta object is set.
		/// </summary>
		public string GetLanguageModel()
		{
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			// search for app or plclogic
			Guid guidApplication = Guid.Empty;
			Guid guidPlclogic = Guid.Empty;

			// FENVAVEL-39236 unconditional fix
			bool okIfObjectToUpdateIsPolymorphic = Common.UnconditionalFixOfFENVAVEL39236();

			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				var pmos = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(pmos != null);
				if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(pmos.ObjectType))
					guidPlclogic = pmos.ObjectGuid;
				else if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(pmos.ObjectType))
					guidApplication = pmos.ObjectGuid;
			}

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(project != null);

			if (!ProvideLanguageModel(project, guidApplication, _metaObject))
				return null;

			ILibManItem[] libs = GetAllLibraries(false);

			StringWriter sw = new StringWriter();
			DepthTrackingXmlTextWriter xmlWriter = new DepthTrackingXmlTextWriter(sw);
			xmlWriter.WriteStartElement("language-model");
			if (guidPlclogic != Guid.Empty)
				xmlWriter.WriteAttributeString("plclogic-id", guidPlclogic.ToString());
			if (guidApplication != Guid.Empty)
				xmlWriter.WriteAttributeString("application-id", guidApplication.ToString());

			// hack to suppress inheritance when this is the library of a project which is not a library
			if (project.Library)
				xmlWriter.WriteAttributeString("library-id", project.Id);

			xmlWriter.WriteStartElement("library-list");
			xmlWriter.WriteAttributeString("id", _metaObject.ObjectGuid.ToString());

			// provide them
			var ctx = CreateResolutionContext();
			foreach (var lmi in libs)
			{
				// The depth is saved before each item. If writing fails halfway, the catch closes
				// exactly the elements this item opened and the document stays well formed.
				int nDepth = xmlWriter.Depth;
				try
				{
					if (lmi is IPlaceholderLibManItem)
					{
						IPlaceholderLibManItem placeholder = lmi as IPlaceholderLibManItem;

						xmlWriter.WriteStartElement("placeholder");
						xmlWriter.WriteAttributeString("name", placeholder.PlaceholderName);
						if (lmi is IPlaceholderLibManItem2)
						{
							// XmlConvert writes the guid in its plain hyphenated form without
							// braces.
							xmlWriter.WriteAttributeString("library_resolution_id", XmlConvert.ToString((lmi as IPlaceholderLibManItem2).ResolverGuid));
						}
						else
							xmlWriter.WriteAttributeString("library_resolution_id", XmlConvert.ToString(PlaceholderResolution.TypeGuid));
						xmlWriter.WriteAttributeString("namespace", lmi.Namespace);
						xmlWriter.WriteAttributeString("default-library", placeholder.DefaultResolution);
						if (lmi is IExtendedLibManItemAttributes)
						{
							// Cannot use extension method here, because in this special case we 
							// do not want to follow redirections, but must explicitly write the attribute value of the local LibMan
							// item.
							xmlWriter.WriteAttributeString("publish-symbols-in-container",
								(lmi as IExtendedLibManItemAttributes).PublishSymbolsInContainer ? "true" : "false");
						}
						if (lmi is AbstractLibManItem)
						{
							xmlWriter.WriteAttributeString("link-all-content",
								(lmi as AbstractLibManItem).LinkAllContent ? "true" : "false");
						}
						if (lmi is IExtendedLibManItemAttributes2) // uses 3.5.4.0 compiler thing
						{
							// Cannot use extension method here, because in this special case we 
							// do not want to follow redirections, but must explicitly write the attribute value of the local LibMan
							// item.
							if ((lmi as IExtendedLibManItemAttributes2).SystemLibrary)
							{
								xmlWriter.WriteAttributeString("system-library", "true");
							}
						}

						// deprecated since 3.5.8.0
						// keep both (to support clients which only check the deprecated property 'param-list')
						var parameters = GetParameterValues(lmi.Name);
						if (parameters != null && parameters.Count > 0)
						{
							xmlWriter.WriteStartElement("parameter-list");
							foreach (string key in parameters.Keys)
							{
								xmlWriter.WriteStartElement("parameter");
								xmlWriter.WriteAttributeString("name", key);
								// A null parameter value throws here; the catch below closes the
								// elements already started. Only the library branch further down
								// writes an empty string instead.
								xmlWriter.WriteAttributeString("value", parameters[key].ToString());
								xmlWriter.WriteEndElement();
							}
							xmlWriter.WriteEndElement();
						}

						xmlWriter.WriteEndElement();
					}
					else if (Common.TreatManagedLibManItemsAsPlaceholders && lmi is IManagedLibManItem)
					{
						string stLibraryId = null;
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 40) ||
						    okIfObjectToUpdateIsPolymorphic)
						{
							// S4000293: In managed mode queries of libraries in subfolders need to return the display name.
							// This problem revealed in the conjunction with compiler version 3.5.4.40.
							IManagedLibrary lib = ((IManagedLibManItem)lmi).ManagedLibrary;
							if (lib != null)
							{
								stLibraryId = lib.DisplayName;
							}
						}
						if (stLibraryId == null)
						{
							stLibraryId = lmi.Name;

							// Wildcards cannot be written in object files anymore for a longer time.
							// This part should never run.
							if (stLibraryId.Contains("*"))
							{
								// We need to lookup the display name
								IManagedLibraryRepository repo;
								var lib = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stLibraryId, out repo);
								if (lib != null)
								{
									// S4000293: for including problem above (we need a fallback to stLibraryID)
									stLibraryId = lib.DisplayName;
								}
							}
						}

						xmlWriter.WriteStartElement("placeholder");
						xmlWriter.WriteAttributeString("name", stLibraryId);
						xmlWriter.WriteAttributeString("library_resolution_id", XmlConvert.ToString(MappingResolution.TypeGuid));
						xmlWriter.WriteAttributeString("namespace", lmi.Namespace);
						xmlWriter.WriteAttributeString("default-library", stLibraryId);
						if (lmi is IExtendedLibManItemAttributes)
						{
							// Cannot use extension method here, because in this special case we 
							// do not want to follow redirections, but must explicitly write the attribute value of the local LibMan
							// item.
							xmlWriter.WriteAttributeString("publish-symbols-in-container",
								(lmi as IExtendedLibManItemAttributes).PublishSymbolsInContainer ? "true" : "false");
						}
						if (lmi is AbstractLibManItem)
						{
							xmlWriter.WriteAttributeString("link-all-content",
								(lmi as AbstractLibManItem).LinkAllContent ? "true" : "false");
						}

						// Only an item marked as a system library gets the system-library
						// attribute; false is never written.
						if (lmi is IExtendedLibManItemAttributes) // uses 3.5.4.0 compiler thing
						{
							// Cannot use extension method here, because in this special case we 
							// do not want to follow redirections, but must explicitly write the attribute value of the local LibMan
							// item.
							if ((lmi as IExtendedLibManItemAttributes2).SystemLibrary)
							{
								xmlWriter.WriteAttributeString("system-library", "true");
							}
						}

						var parameters = GetParameterValues(lmi.Name);
						if (parameters != null && parameters.Count > 0)
						{
							xmlWriter.WriteStartElement("parameter-list");
							foreach (string key in parameters.Keys)
							{
								xmlWriter.WriteStartElement("parameter");
								xmlWriter.WriteAttributeString("name", key);
								xmlWriter.WriteAttributeString("value", parameters[key].ToString());
								xmlWriter.WriteEndElement();
							}
							xmlWriter.WriteEndElement();
						}
						xmlWriter.WriteEndElement();
					}
					else
					{
						// A failed load leaves the item out of the XML entirely.
						if (lmi.TryLoad(ctx) != null)
							continue;
						string stLibraryId;
						string stDefaultNamespace = null;
						bool bLinkInSimulation = false;
						bool bSystemApplicationLibrary = false;
						bool bQualifiedAccessOnly = false;
						if (lmi is IManagedLibManItem)
						{
							IManagedLibrary ml = (lmi as IManagedLibManItem2) != null
								? (lmi as IManagedLibManItem2).GetManagedLibrary(ctx)
								: ((IManagedLibManItem) lmi).ManagedLibrary;

							stLibraryId = ml.DisplayName;
							stDefaultNamespace = Common.GetDefaultNamespace(ml);

							if (ml.ProjectInfo.ContainsValue("LinkInSimulation"))
							{
								object value = ml.ProjectInfo.GetValue("LinkInSimulation");
								if (value is bool && (bool) value)
									bLinkInSimulation = true;
							}
							if (ml.ProjectInfo.ContainsValue("SystemApplicationLibrary"))
							{
								object value = ml.ProjectInfo.GetValue("SystemApplicationLibrary");
								if (value is bool && (bool) value)
									bSystemApplicationLibrary = true;
							}
							if (ml.ProjectInfo.ContainsValue("LanguageModelAttribute"))
							{
								object value = ml.ProjectInfo.GetValue("LanguageModelAttribute");
								if (value is string && (value as string) == CompileAttributes.ATTRIBUTE_QUALIFIED_ACCESS_ONLY)
								{
									bQualifiedAccessOnly = true;
								}
							}
						}
						else
							stLibraryId = lmi.Name;

						// attributes can only be defined in a containing library
						xmlWriter.WriteStartElement("library");
						// Lower-cased to match the structured path, which also passes lower-case
						// ids.
						xmlWriter.WriteAttributeString("library-id", stLibraryId.ToLowerInvariant());
						xmlWriter.WriteAttributeString("namespace", lmi.Namespace);
						if (stDefaultNamespace != null)
							xmlWriter.WriteAttributeString("default-namespace", stDefaultNamespace);
						if (lmi is IExtendedLibManItemAttributes)
						{
							// Cannot use extension method here, because in this special case we 
							// do not want to follow redirections, but must explicitly write the attribute value of the local LibMan
							// item.
							xmlWriter.WriteAttributeString("publish-symbols-in-container",
									(lmi as IExtendedLibManItemAttributes).PublishSymbolsInContainer ? "true" : "false");
						}
						if (lmi is AbstractLibManItem)
						{
							xmlWriter.WriteAttributeString("link-all-content",
								(lmi as AbstractLibManItem).LinkAllContent ? "true" : "false");
						}
						if (bLinkInSimulation)
							xmlWriter.WriteAttributeString("LinkInSimulation", "true");
						if (bSystemApplicationLibrary)
							xmlWriter.WriteAttributeString("system-application", "true");
						if (bQualifiedAccessOnly)
							xmlWriter.WriteAttributeString("qualified-access-only", "true");

						if (lmi is IExtendedLibManItemAttributes2) // uses 3.5.4.0 compiler thing
						{
							// Cannot use extension method here, because in this special case we 
							// do not want to follow redirections, but must explicitly write the attribute value of the local LibMan
							// item.
							if ((lmi as IExtendedLibManItemAttributes2).SystemLibrary)
							{
								xmlWriter.WriteAttributeString("system-library", "true");
							}
						}

						// deprecated since 3.5.8.0
						// keep both (to support clients which only check the deprecated property 'param-list')
						var parameters = GetParameterValues(lmi.Name);
						if (parameters != null && parameters.Count > 0)
						{
							xmlWriter.WriteStartElement("parameter-list");
							foreach (var keyValuePair in parameters)
							{
								var stName = keyValuePair.Key;
								var expr = keyValuePair.Value;
								// A null expression is written as an empty value here, so this
								// branch does not fail on missing values.
								var stValue = expr?.ToString() ?? string.Empty;
								xmlWriter.WriteStartElement("parameter");
								xmlWriter.WriteAttributeString("name", stName);
								xmlWriter.WriteAttributeString("value", stValue);
								xmlWriter.WriteEndElement();
							}
							xmlWriter.WriteEndElement();
						}
						xmlWriter.WriteEndElement();
					}
				}
				catch
				{
					while (xmlWriter.Depth > nDepth)
						xmlWriter.WriteEndElement();
					continue;
				}
			}

			// Closes library-list and then language-model, both opened before the loop.
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.Close();

			APEnvironment.LibraryLoader.LibrariesPerApplicationTable.UpdateLibrariesPerApplication(ctx, this);
			return sw.ToString();
		}

		public bool NeedsContextForLanguageModelProvision { get { return true; } }

		/// <summary>
		/// Counts open elements so the catch above can close any element left open. The
		/// one-argument and two-argument WriteStartElement calls go through the three-argument
		/// override, so every start is counted.
		/// </summary>
		private sealed class DepthTrackingXmlTextWriter : XmlTextWriter
		{
			public DepthTrackingXmlTextWriter(TextWriter w) : base(w) { }

			public int Depth { get; private set; }

			public override void WriteStartElement(string prefix, string localName, string ns)
			{
				base.WriteStartElement(prefix, localName, ns);
				Depth++;
			}

			public override void WriteEndElement()
			{
				base.WriteEndElement();
				Depth--;
			}

			public override void WriteFullEndElement()
			{
				base.WriteFullEndElement();
				Depth--;
			}
		}

		#endregion ILanguageModelProvider implementation

		#region internal

		/// <summary>
		/// Walks the direct items with the rule that the first item seen for an id is kept.
		/// </summary>
		private void CollectAllItemsById(ILibraryResolutionContext ctx, IDictionary<long, ILibManItem> dictToFill)
		{
			CollectAllItemsById(ctx, _items, dictToFill);
		}

		/// <summary>
		/// Works in two phases. First every item at this level is registered by id, then each
		/// registered item's dependencies are walked. An id already present is skipped, which also
		/// ends cycles. A failure while reading one item skips that item only.
		/// </summary>
		private void CollectAllItemsById(ILibraryResolutionContext ctx, ICollection items, IDictionary<long, ILibManItem> dictToFill)
		{
			Debug.Assert(items != null);
			Debug.Assert(dictToFill != null);
			LList<ILibManItem> tryLoadedItems = new LList<ILibManItem>();
			foreach (ILibManItem libManItem in items)
			{
				try
				{
					if (dictToFill.ContainsKey(libManItem.Id))
					{
						continue;
					}

					dictToFill[libManItem.Id] = libManItem;
					// first call TryLoad on each item, then collect dependent items.
					// This is needed for resolution of named libraries.
					tryLoadedItems.Add(libManItem);
				}
				catch
				{
					continue;
				}
				if (_bDisposed)
					break;
			}
			foreach (var item in tryLoadedItems)
			{
				CollectDependentItems(ctx, dictToFill, item);
				if (_bDisposed)
					return;
			}
		}

		/// <summary>
		/// Only items whose TryLoad returns null are descended into. Dependencies of unloadable
		/// items are never collected.
		/// </summary>
		private void CollectDependentItems(ILibraryResolutionContext ctx, IDictionary<long, ILibManItem> dictToFill, ILibManItem lmi)
		{
			if (lmi.TryLoad(ctx) == null)
				CollectAllItemsById(ctx, lmi.GetDependencies(ctx), dictToFill);
		}

		/// <summary>
		/// Default resolution takes a placeholder's effective resolution and uses its display name.
		/// An unresolved placeholder gives null.
		/// </summary>
		private void CollectAllItems(ILibraryResolutionContext ctx, IDictionary<string, ILibManItem> dictToFill)
		{
			var placeholderResolver = new ResolvePlaceholder(lmi =>
			{
				return lmi.EffectiveResolution?.DisplayName;
			});

			CollectAllItems(ctx, placeholderResolver, _items, dictToFill);
		}

		private void CollectAllItems(ILibraryResolutionContext ctx, ResolvePlaceholder placeholderResolver, IDictionary<string, ILibManItem> dictToFill)
		{
			CollectAllItems(ctx, placeholderResolver, _items, dictToFill);
		}

		/// <summary>
		/// Keys each item by resolved display name. Placeholders are keyed as "name = resolution",
		/// for example "Util = Util, 1.0", or "Util = " when unresolved. A key already present is
		/// not walked again, which also ends cycles. A placeholder that resolves to an id with no
		/// installed library is left out entirely.
		/// </summary>
		private void CollectAllItems(ILibraryResolutionContext ctx, ResolvePlaceholder placeholderResolver, ICollection items, IDictionary<string, ILibManItem> dictToFill)
		{
			Debug.Assert(items != null);
			Debug.Assert(dictToFill != null);
			foreach (ILibManItem libManItem in items)
			{
				// Called for its effect only; the result is not checked, and unloadable items are
				// still keyed by their stored name.
				libManItem.TryLoad(ctx);

				string stName;
				ILibManItem[] dependencies = null;
				if (libManItem is IManagedLibManItem2 && (libManItem as IManagedLibManItem2).GetManagedLibrary(ctx) != null)
					stName = (libManItem as IManagedLibManItem2).GetManagedLibrary(ctx).DisplayName;
				else if (libManItem is IManagedLibManItem && (libManItem as IManagedLibManItem).ManagedLibrary != null)
					stName = (libManItem as IManagedLibManItem).ManagedLibrary.DisplayName;
				else if (libManItem is IPlaceholderLibManItem)
				{
					var stPlaceholder = ((IPlaceholderLibManItem) libManItem).PlaceholderName;
					var stResolution = placeholderResolver((IPlaceholderLibManItem) libManItem);
					stName = $"{stPlaceholder} = {(stResolution ?? string.Empty)}";
					if (!string.IsNullOrEmpty(stResolution))
					{
						IManagedLibraryRepository repo;
						var lib = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stResolution, out repo);
						if (lib == null)
						{
							// Unresolved! We can not collect package-hints from unresolved placeholders.
							continue;
						}
						dependencies = APEnvironment.LibraryLoader.LibraryDependencies.GetDependencies(ctx, ((ManagedLibrary) lib).Path, _metaObject.ProjectHandle, _metaObject.ObjectGuid, this);
					}
				}
				else
					stName = null;

				// fallback if no name could be determined
				if (stName == null)
					stName = libManItem.Name;

				if (!dictToFill.ContainsKey(stName))
				{
					if (dependencies == null)
						dependencies = libManItem.GetDependencies(ctx);

					dictToFill[stName] = libManItem;
					CollectAllItems(ctx, placeholderResolver, dependencies, dictToFill);
					if (_bDisposed)
						return;
				}
			}
		}

		#endregion internal

		#region helper
		/// <summary>
		/// Events are subscribed only when bOwnerOnly is false. The root fields are set only when
		/// this object belongs to the primary project, and only on AbstractLibManItem instances.
		/// </summary>
		private void AttachItem(ILibManItem item, bool bOwnerOnly)
		{
			Debug.Assert(item != null);
			if (!bOwnerOnly)
			{
				item.Changed += this.OnItemChanged;
				item.ContentChanged += this.OnItemContentChanged;
			}
			if (_metaObject != null && APEnvironment.Engine.Projects.PrimaryProject != null
				&& _metaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				var abstractLibmanItem = item as AbstractLibManItem;
				if (abstractLibmanItem != null)
				{
					abstractLibmanItem.RootLibManProjectHandle = _metaObject.ProjectHandle;
					abstractLibmanItem.RootLibManObjectGuid = _metaObject.ObjectGuid;
					abstractLibmanItem.RootLibMan = this;
				}
			}
		}

		/// <summary>
		/// Undoes AttachItem. The root fields go back to -1, an empty guid and null, again only
		/// within the primary project.
		/// </summary>
		private void DetachItem(ILibManItem item)
		{
			Debug.Assert(item != null);
			item.Changed -= this.OnItemChanged;
			item.ContentChanged -= this.OnItemContentChanged;
			if (_metaObject != null && APEnvironment.Engine.Projects.PrimaryProject != null
				&& _metaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				var abstractLibmanItem = item as AbstractLibManItem;
				if (abstractLibmanItem != null)
				{
					abstractLibmanItem.RootLibManProjectHandle = -1;
					abstractLibmanItem.RootLibManObjectGuid = Guid.Empty;
					abstractLibmanItem.RootLibMan = null;
				}
			}
		}

		#endregion helper
		#region IEnumerable implementation

		/// <summary>
		/// Enumerates direct items only, in list order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		private void OnItemChanged(object sender, EventArgs e)
		{
			OnItemChanged(new LibManItemEventArgs((ILibManItem) sender));
		}

		/// <summary>
		/// A content change may change an item's dependencies, so the id cache is dropped before
		/// listeners hear of it.
		/// </summary>
		private void OnItemContentChanged(object sender, EventArgs e)
		{
			_idToItem = null;
			OnItemContentChanged(new LibManItemEventArgs((ILibManItem) sender));
		}
		#endregion IEnumerable implementation

		#region IHasLocalizedDisplayName Members

		public string LocalizedDisplayName
		{
			get
			{
				return Strings.LibManObjectName;
			}
		}

		#endregion

		#region IPlaceholderRedirection implementation

		/// <summary>
		/// Placeholder redirection table for FB-instances from pool libraries.
		/// Re-written on the fly.
		/// </summary>
		readonly LDictionary<string, string> _placeholderRedirectionTableOfPoolLibMan = new LDictionary<string, string>();

		/// <summary>
		/// Empties only the copy taken from the pool object. This object's own stored redirections
		/// stay.
		/// </summary>
		internal void ClearPlaceholderRedirectionOfPoolLibman()
		{
			this._placeholderRedirectionTableOfPoolLibMan.Clear();
		}

		/// <summary>
		/// Replaces the copy with the pool object's current table. It is a snapshot and does not
		/// follow later changes to the pool table.
		/// </summary>
		internal void UsePlaceholderRedirectionOfPoolLibman(LibManObject poolLibMan)
		{
			ClearPlaceholderRedirectionOfPoolLibman();
			_placeholderRedirectionTableOfPoolLibMan.AddRange(poolLibMan._placeholderRedirectionTable);
		}

		/// <summary>
		/// Placeholder redirection table for FB-instances. 
		/// Serialized.
		/// </summary>
		[DefaultSerialization("PlaceholderRedirectionTable")]
		[StorageVersion("3.4.1.0")] // fix version
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageSaveAsNonGenericCollection]
		private readonly LDictionary<string, string> _placeholderRedirectionTable = new LDictionary<string, string>();
		/// <summary>
		/// Returns only this object's own redirected names, not those copied from the pool.
		/// </summary>
		public string[] GetRedirectedPlaceholderNames()
		{
			var array = new string[_placeholderRedirectionTable.Count];
			_placeholderRedirectionTable.Keys.CopyTo(array, 0);
			return array;
		}

		/// <summary>
		/// This object's own table wins. The pool copy is used only when the name is missing there.
		/// Null when neither table has the name.
		/// </summary>
		public string GetRedirectedPlaceholderResolution(string stPlaceholderName)
		{
			string stPlaceholderResolution;
			// first try table of this libman object
			if (_placeholderRedirectionTable.TryGetValue(stPlaceholderName, out stPlaceholderResolution))
				return stPlaceholderResolution;
			// then try table of pool libman object
			_placeholderRedirectionTableOfPoolLibMan.TryGetValue(stPlaceholderName, out stPlaceholderResolution);
			return stPlaceholderResolution;
		}

		/// <summary>
		/// Passing null removes the redirection; any other value adds or replaces it.
		/// </summary>
		public void SetRedirectedPlaceholderResolution(string stPlaceholderName, string stPlaceholderResolution)
		{
			if (stPlaceholderResolution != null)
			{
				_placeholderRedirectionTable[stPlaceholderName] = stPlaceholderResolution;
			}
			else
			{
				_placeholderRedirectionTable.Remove(stPlaceholderName);
			}
		}

		public IPlaceholderRedirection PlaceholderRedirection { get { return this; } }
		#endregion IPlaceholderRedirection implementation

		#region IHierarchicalObject Members
		public IEnumerable<ILibManNode> GetLibraryHierarchy()
		{
			return GetLibraryHierarchyDynamic();
		}

		/// <summary>
		/// The iterator is lazy. Context and caches are created at the first MoveNext and shared by
		/// every node of that one enumeration. Each new enumeration starts with empty caches.
		/// </summary>
		public IEnumerable<ILibManNode> GetLibraryHierarchyDynamic()
		{
			var st2ml = new Dictionary<string, IManagedLibrary>();
			var st2Items = new Dictionary<string, ILibManItem[]>();
			var context = CreateResolutionContext();
			var ci = new LibManNodeContextInformation
			{
				managedLibraryCache = st2ml,
				dependencyCache = st2Items,
				ctx = context
			};

			for (int i = 0; i < _items.Count; i++)
				yield return CreateLibManNode(ci, null, _items[i]);

		}

		/// <summary>
		/// Builds a breadth-first tree in which each library id appears once, at its shallowest
		/// level. Example: if A and B both depend on C, C appears only under A, which comes first
		/// in list order.
		/// </summary>
		public IEnumerable<ILibManNode> GetLibraryHierarchyCompact()
		{
			var compactCurrentLevel = new LList<LibManNodeStatic>();
			var unfolder = GetLibraryHierarchyDynamic();
			var libraryIds = new LHashSet<long>();
			foreach (LibManNode node in unfolder)
			{
				var staticNode = new LibManNodeStatic(node);
				libraryIds.Add(node.Item.Id);
				compactCurrentLevel.Add(staticNode);
			}
			WalkDependenciesCompact(compactCurrentLevel, libraryIds);
			return compactCurrentLevel;
		}

		/// <summary>
		/// Handles one level at a time. Within a level, the first node whose child is not yet
		/// visited claims that child. Recursion stops at a level that adds nothing new.
		/// </summary>
		internal void WalkDependenciesCompact(LList<LibManNodeStatic> currentLevel, LHashSet<long> visitedLibraries)
		{
			var nextLevel = new LList<LibManNodeStatic>();
			foreach (var node in currentLevel)
			{
				foreach (LibManNode dep in node.LMOrg.ChildNodes)
				{
					if (!visitedLibraries.Contains(dep.Item.Id))
					{
						var newStaticNode = new LibManNodeStatic(dep);
						newStaticNode.ParentNode = node;
						node.AddChildNode(newStaticNode);
						nextLevel.Add(newStaticNode);
						visitedLibraries.Add(dep.Item.Id);
					}
				}
			}
			if (nextLevel.Count > 0)
				WalkDependenciesCompact(nextLevel, visitedLibraries);
		}

		/// <summary>
		/// Resolutions are cached by item name, null included, so an item that failed to resolve is
		/// not tried again within the same enumeration.
		/// </summary>
		internal static LibManNode CreateLibManNode(LibManNodeContextInformation ci,
			LibManNode parentNode, ILibManItem item)
		{
			IManagedLibrary resolution;
			if (!ci.managedLibraryCache.TryGetValue(item.Name, out resolution))
			{
				if (item is ManagedLibManItem)
				{
					(item as ManagedLibManItem).TryLoad(ci.ctx);
					resolution = (item as ManagedLibManItem).GetManagedLibrary(ci.ctx);
				}
				else if (item is PlaceholderLibManItem)
				{
					(item as PlaceholderLibManItem).TryLoad(ci.ctx);
					resolution = (item as PlaceholderLibManItem).EffectiveResolution;
				}
				else
					resolution = null;

				ci.managedLibraryCache[item.Name] = resolution;
			}
			return new LibManNode(parentNode, resolution, item, ci);
		}

		
		public ILibraryResolutionContext CreateResolutionContext()
		{
			return new LibraryResolutionContext();
		}
		#endregion

		#region Inherited Placeholder/Pool Library access

		/// <summary>
		/// Returns nothing when no pool object exists. GetPoolLibmanObject returns true for "not
		/// found". Each pool item is cloned with this object as root, and placeholders are loaded
		/// against this object's context.
		/// </summary>
		internal IEnumerable<ILibManItem> _GetAllPoolLibraries(bool recurse)
		{
			IMetaObject poolLibManMetaObject;
			if (GetPoolLibmanObject(_metaObject, out poolLibManMetaObject))
				yield break;

			var libs = ((ILibManObject) poolLibManMetaObject.Object).GetAllLibraries(recurse);
			var ctx = CreateResolutionContext();

			foreach (var lib in libs)
			{
				var lmi = this.CloneAndAssignContainingLibManObject(ctx, lib);
				if (lmi is PlaceholderLibManItem)
					(lmi as PlaceholderLibManItem).TryLoad(ctx);
				yield return lmi;
			}
		}

		/// <summary>
		/// Gets all inherited placeholder and non-placeholder libraries of the current instance.
		/// </summary>
		/// <param name="recurse">if set to <c>true</c> the all static pool libraries are added recursively</param>
		/// <returns>An enumerator of libman items </returns>
		/// <remarks>Added for FENVAVEL-29562 because other components need the non placeholder libraries that are used within the application but
		/// defined within the device static pool</remarks>
		/// <version>3.5.3.0</version>
		public IEnumerable<ILibManItem> GetAllInheritedPoolLibraries(bool recurse)
		{
			return GetAllInheritedPoolPlaceholderLibraries(recurse);
		}

		/// <summary>
		/// Gets all inherited pool libraries (non-placeholder) of the current instance.
		/// </summary>
		/// <param name="recurse">if set to <c>true</c> the all static pool libraries are added recursively</param>
		/// <returns>An enumerator of libman items</returns>
		/// <remarks>Added for FENVAVEL-29562 because other components need the non placeholder libraries that are used within the application but
		/// defined within the device static pool</remarks>
		/// <version>3.5.4.0</version>
		public IEnumerable<ILibManItem> GetAllInheritedPoolLibManItems(bool recurse)
		{
			var ret = new LList<ILibManItem>();
			ClearPlaceholderRedirectionOfPoolLibman();
			ret.AddRange(GetAllInheritedPoolPlaceholderLibraries(recurse).ToArray());
			ret.AddRange(GetAllInheritedPoolNonPlaceholderLibraries(recurse).ToArray());
			ClearPlaceholderRedirectionOfPoolLibman();
			return ret;
		}

		/// <summary>
		/// Gets all inherited placeholder pool libraries of the current instance.
		/// </summary>
		/// <param name="recurse">if set to <c>true</c> the all static pool libraries are added recursively</param>
		/// <returns>An enumerator of placeholder pool libraries / sublibraries</returns>
		/// <remarks>Only PlaceholderLibMan items are pool libraries in the table libman
		/// Added for FENVAVEL-2956 because other components need the libraries that are used within the application but
		/// defined within the device static pool</remarks>
		/// <version>3.5.4.0</version>
		public IEnumerable<ILibManItem> GetAllInheritedPoolPlaceholderLibraries(bool recurse)
		{
			var thisMetaObject = _metaObject;
			IMetaObject poolLibManMetaObject;
			if (GetPoolLibmanObject(thisMetaObject, out poolLibManMetaObject))
				yield break;

			var placeholderLibManItems = ((ILibManObject) poolLibManMetaObject.Object).GetAllLibraries(recurse)
				.OfType<PlaceholderLibManItem>();

			var ctx = CreateResolutionContext();
			foreach (var placeholderLibManItem in placeholderLibManItems)
			{
				// FENVAVEL-41639 automatic refactoring of 3.5.4.10..11 feature "Device Library Manager" -> 3.5.4.12+
				//       I.e. better: replace outdated function on-the-fly
				var isDevice = Common.IsDevicePlaceholder(ctx,
					thisMetaObject.ProjectHandle,
					thisMetaObject.ObjectGuid,
					placeholderLibManItem.PlaceholderName,
					placeholderLibManItem.ResolverGuid);
				if (isDevice)
				{
					var clonedItem = this.CloneAndAssignContainingLibManObject(ctx, placeholderLibManItem);
					clonedItem.TryLoad(ctx);
					yield return clonedItem;
				}
			}
		}

		/// <summary>
		/// Gets all inherited pool libraries (non-placeholder) of the current instance.
		/// </summary>
		/// <param name="recurse">if set to <c>true</c> the all static pool libraries are added recursively</param>
		/// <returns>An enumerator of pool libraries / sublibraries (neither placeholders nor device)</returns>
		/// <remarks>Only PlaceholderLibMan items are pool libraries in the table libman
		/// Added for FENVAVEL-29562 because other components need the non placeholder libraries that are used within the application but
		/// defined within the device static pool</remarks>
		/// <version>3.5.3.0</version>
		private IEnumerable<ILibManItem> GetAllInheritedPoolNonPlaceholderLibraries(bool recurse)
		{
			var metaObject = _metaObject;
			IMetaObject poolLibManMetaObject;
			if (GetPoolLibmanObject(metaObject, out poolLibManMetaObject))
				yield break;

			// extended rediretion for subtree
			// FENVAVEL-41639 automatic refactoring of 3.5.4.10..11 feature "Device Library Manager" -> 3.5.4.12+
			// I.e. better: replace outdated function on-the-fly
			if (Guid.Empty != metaObject.ParentObjectGuid)
			{
				var plmo = poolLibManMetaObject.Object as LibManObject;
				if (plmo != null)
					UsePlaceholderRedirectionOfPoolLibman(plmo);
			}
			var libs = ((ILibManObject) poolLibManMetaObject.Object).GetAllLibraries(recurse);
			var ctx = CreateResolutionContext();
			foreach (var lib in libs)
			{
				// FENVAVEL-41639 automatic refactoring of 3.5.4.10..11 feature "Device Library Manager" -> 3.5.4.12+
				//       I.e. better: replace outdated function on-the-fly
				var isNotDevice = true;
				var placeholder = lib as PlaceholderLibManItem;
				if (placeholder != null)
				{
					isNotDevice = !Common.IsDevicePlaceholder(ctx,
						metaObject.ProjectHandle,
						metaObject.ObjectGuid,
						placeholder.PlaceholderName,
						placeholder.ResolverGuid);
				}

				if (isNotDevice)
				{
					var lmi = this.CloneAndAssignContainingLibManObject(ctx, lib);
					var item = lmi as AbstractLibManItem;
					if (item != null)
					{
						item.TryLoad(ctx);
					}
					yield return lmi;
				}
			}
		}

		/// <summary>
		/// Returns true when no pool object is available: no meta object, an object without a
		/// parent (it is the top level itself), or no top-level library manager object in the
		/// project. Otherwise returns false and gives the first top-level library manager object
		/// found.
		/// </summary>
		private static bool GetPoolLibmanObject(IMetaObject metaObject, out IMetaObject poolLibManMetaObject)
		{
			poolLibManMetaObject = null;
			if (metaObject == null)
				return true;

			// Search pool libman object; first level child object which is a LibMan object.
			if (metaObject.ParentObjectGuid == Guid.Empty)
			{
				// we are already the device, so no inherited pool libraries, just exit.
				return true;
			}

			poolLibManMetaObject = APEnvironment.ObjectMgr.GetAllObjects(metaObject.ProjectHandle)
				.Select((Guid objectGuid) => APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, objectGuid))
				.Where(mos => mos.ParentObjectGuid == Guid.Empty)
				.Where(mos => typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
				.Select(mos => APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid))
				.FirstOrDefault();

			if (!(poolLibManMetaObject?.Object is ILibManObject))
				return true;

			return false;
		}

		/// <summary>
		/// AbstractLibManItem clones are tied to this object's project, guid and object.
		/// ILibManItem5 clones with the context, other items with plain Clone. A clone of a
		/// different runtime type comes back as null through the as-cast.
		/// </summary>
		private T CloneAndAssignContainingLibManObject<T>(ILibraryResolutionContext ctx,
			T item) where T : class, ILibManItem
		{
			ILibManItem lmi;
			// FENVAVEL-40995 pool libman support of ILibManItem2
			if (item is AbstractLibManItem)
				lmi = (item as AbstractLibManItem).CloneAndAssignRootObject(ctx, 
					_metaObject.ProjectHandle,
					_metaObject.ObjectGuid,
					(LibManObject) _metaObject.Object);
			else if (item is ILibManItem5)
				lmi = (ILibManItem) ((ILibManItem5) item).Clone(ctx);
			else
				lmi = (ILibManItem) item.Clone();
			return lmi as T;
		}
		#endregion

		#region IDeferrableLanguageModelProvider2

		public bool DeferLanguageModelProvision()
		{
			return DeferLanguageModelProvision(false);
		}

		/// <summary>
		/// Before LM of libmanobject is ready LM update shall not be provided, because missing LM data.
		/// </summary>
		/// <param name="duringDeferedUpdateLanguageModel"></param>
		/// <returns></returns>
		/// <remarks>Do not write <code>GetLangguageModel() == null</code></remarks>
		public bool DeferLanguageModelProvision(bool duringDeferedUpdateLanguageModel)
		{
			// StructuredLM provider
			if (duringDeferedUpdateLanguageModel)
				return false;

			// Not supported for older compiler versions: provide explicitly!
			if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
				return false;

			// lmbuilder could not refer to object if project is in still in loading state.
			// then don't provide LM, because missing information, and then update LM automatically.
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				int notLoadingProjects;
				if (project.HasAttribute(ProjectAttributes.ProvidesLanguageModel)
					&& !APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out notLoadingProjects))
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		#region ILibManObjectSupportsLibraryDownload

		public bool LibraryDownloadSupported
		{
			get
			{
				return !LibraryDownloadOptionsHelper.LibraryDownloadNotSupported;
			}
		}

		/// <summary>
		/// Objects with a parent get their direct items unchanged. Top-level objects, or objects
		/// without a meta object, get a new managed item for each non-empty device resolution of
		/// their placeholders. Duplicates across placeholders are kept.
		/// </summary>
		public IEnumerable<ILibManItem> GetAllDeviceResolvedItems(ILibraryResolutionContext ctx)
		{
			var dependants = GetAllLibraries(false);

			// only on root-level
			if ((_metaObject != null) && (Guid.Empty != _metaObject.ParentObjectGuid))
				return dependants;

			var deviceItems = new List<ILibManItem>();
			// restrict to placeholder libraries
			var placeholderDependants = dependants.OfType<IPlaceholderLibManItem5>();
			foreach (var placeholderDependant in placeholderDependants)
			{
				var deviceResolution = placeholderDependant.GetDeviceResolutions(ctx);
				if (deviceResolution == null)
					continue;
				foreach (var resolution in deviceResolution.Values)
				{
					if (!string.IsNullOrEmpty(resolution))
						deviceItems.Add(CreateManagedLibManItem(resolution, -1));
				}
			}

			return deviceItems;
		}

		#endregion

		#region Library Parameter Lists
		/// <summary>
		/// This method will automatically create parameter lists for any child items.
		/// </summary>
		/// <param name="itemName">Name of the LibMan item to get the parameter values for</param>
		/// <returns>The parameter value dictionary of parameter value identifiers and values</returns>
		/// <remarks>paraemter lists for managed library manager items, the whole library gets targeted</remarks>
		public Dictionary<string, IExpression> GetParameterValues(string itemName)
		{
			// create a parameter list entry for ALL children
			// like "MC_BufferMode_int x int := 2;"
			var plistKey = _plkp.GetKeyForAccessingParameterList(itemName);
			Dictionary<string, IExpression> dict;
			if (!_parameterValues.TryGetValue(plistKey, out dict))
				_parameterValues[plistKey] = dict = new Dictionary<string, IExpression>();

			return dict;
		}

		/// <summary>
		/// All libraries with parameters defined:
		/// </summary>
		/// <returns>
		/// ID of the libraries (names, no wildcard-versioning), for use in GetParameterValues
		/// </returns>
		public IEnumerable<string> GetAllLibrariesWithParameterValues()
		{
			return
				_parameterValues
					.Where(x => x.Value.Count > 0)
					.OfType<KeyValuePair<string, Dictionary<string, IExpression>>>()
					.Select(c => c.Key);
		}

		#endregion


		#region ILibManObject11 Members

		public IEnumerable<ILibraryDownloadItem> CollectUnavailableLibraries()
		{
			return LibManMissingLibraries.CollectUnavailableLibraries(this);
		}

		#endregion
		#region Internals
		/// <summary>
		/// Checks the raw key, so a table that GetParameterValues created empty still counts as
		/// present.
		/// </summary>
		internal bool HasParameterList(string itemName)
		{
			return this._parameterValues.ContainsKey(itemName);
		}
		#endregion
	}
}
