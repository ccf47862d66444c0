/*
 * Builds a checkable tree of object-stream entries that may be imported below the currently
 * selected project node, and supplies the cell renderer, editor and data holder used to show it.
 * Refill clears the model and walks up from a single selection past folders to a non-folder
 * target. It then adds root nodes for root entries that pass AcceptsParentObject or are folders;
 * each ImportObjectNode constructor builds its subtree by calling back into GetChildEntries, and
 * folders left without children are pruned before the roots reach the model. Acceptance tries
 * native XML import target checkers, then object factories with device interface matching, then
 * slot plug interfaces, then mergers of existing sub-objects. GetCheckedEntries later gathers the
 * checked entries, deduplicated by object GUID.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace PELTELOR.ElreVia.ObjectCommands
{
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Legacy code, changing this would be too risky.")]
	internal class ImportObjectsModel : AbstractImportObjectsModel
	{
		/// <summary>
		/// Column indices shared by GetValue, SetValue and IsEditable: column 0 carries icon, text
		/// and check state, column 1 the conflict resolution text.
		/// </summary>
		internal const int COLUMN_ITEM					 = 0;
		internal const int COLUMN_CONFLICT_RESOLUTION	 = 1;

		#region Construction & Destruction

		internal ImportObjectsModel(int projectHandle, IPSObjectStreamEntry[] entries)
			: base(projectHandle, entries, true)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// A null or multi-item selection returns with an empty tree and a null description. An
		/// empty array leaves the target null, so acceptance is tested against the project's top
		/// level.
		/// </summary>
		internal void Refill(IPSNode[] selectedPSNodes, out string stMissingDeviceDescription)
		{
			// Clearing comes first so that the early return below leaves an empty tree rather than
			// nodes from a previous fill.
			UnderlyingModel.ClearRootNodes();

			if (selectedPSNodes == null || selectedPSNodes.Length > 1)
			{
				stMissingDeviceDescription = null;
				return;
			}

			IPSNode selectedPSNode = selectedPSNodes.Length > 0 ? selectedPSNodes[0] : null;
			// Folders are climbed past so acceptance is judged against the nearest non-folder
			// ancestor; if every ancestor is a folder the result is null and the top level is
			// used. Example: a folder inside a device resolves to the device.
			while (selectedPSNode != null && selectedPSNode.IsFolder)
				selectedPSNode = selectedPSNode.ParentNode;

			IMetaObject selectedMetaObject = selectedPSNode != null ? ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(ProjectHandle,selectedPSNode.ObjectGuid) : null;

			InsertInsertableEntries(selectedMetaObject, out stMissingDeviceDescription);

			Sort(null, true, Comparer.Singleton);
		}

		/// <summary>
		/// Keys are compared by object GUID, so an entry reached through more than one node is
		/// returned once; the dictionary values are ignored.
		/// </summary>
		internal ICollection<IPSObjectStreamEntry> GetCheckedEntries()
		{
			var dict = new LDictionary<IPSObjectStreamEntry, object>(PSObjectStreamEntryComparer.Singleton);
			CollectCheckedEntries(dict, UnderlyingModel.Sentinel);
			return dict.Keys;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Depth-first walk that descends into every child, checked or not, so checked descendants
		/// of an unchecked node are still collected.
		/// </summary>
		private void CollectCheckedEntries(IDictionary<IPSObjectStreamEntry, object> dict, ITreeTableNode node)
		{
			for (int i = 0; i < node.ChildCount; ++i)
			{
				ImportObjectNode importObjectNode = node.GetChild(i) as ImportObjectNode;
				if (importObjectNode != null && importObjectNode.Checked)
					dict[importObjectNode.Entry] = null;
				CollectCheckedEntries(dict, importObjectNode);
			}
		}

		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Historical code")]
		private void InsertInsertableEntries(IMetaObject selectedMetaObject, out string stMissingDeviceDescription)
		{
			stMissingDeviceDescription = null;

			LList<ImportObjectNode> lRootNodes = new LList<ImportObjectNode>();

			// Check if exists an Entry array before iterating over it
			if (Entries is null) return;

			foreach (IPSObjectStreamEntry entry in Entries)
			{
				// An entry whose checks throw is left out and the loop goes on with the next
				// entry.
				try
				{
					bool bCreateNode = false;

					if (entry.IsRoot)
					{
						string stRecentMissingDeviceDescription;
						if (AcceptsParentObject(entry, selectedMetaObject, out stRecentMissingDeviceDescription))
							bCreateNode = true;
						else if (entry.Object is IFolderObject)
							bCreateNode = true;
						// The last non-null description wins. Example: two root devices whose
						// descriptions are both missing report the second one.
						if (stRecentMissingDeviceDescription != null)
							stMissingDeviceDescription = stRecentMissingDeviceDescription;
					}

					if (bCreateNode)
						lRootNodes.Add(new ImportObjectNode(selectedMetaObject, entry, this, CheckForConflicts(entry)));
				}
				catch
				{
				}
			}

			// Iterating backwards keeps RemoveAt from shifting indices that have not been visited
			// yet.
			for (int i = lRootNodes.Count - 1; i >= 0; --i)
			{
				if (lRootNodes[i].PurgeEmptyFolders())
					lRootNodes.RemoveAt(i);
			}

			// Roots are handed to the model only after pruning, so empty folders never reach the
			// view.
			foreach (ImportObjectNode rootNode in lRootNodes)
				UnderlyingModel.AddRootNode(rootNode);
		}

		/// <summary>
		/// Called from each node's constructor after its parent link is set. Children of a
		/// non-folder are always included. Children of a folder are included when any ancestor is a
		/// non-folder; otherwise, in an all-folder chain up to a root, each child must be accepted
		/// by the target or be a folder itself.
		/// </summary>
		internal override IEnumerable<IPSObjectStreamEntry> GetChildEntries(ImportObjectNode node, IMetaObject selectedMetaObject)
		{
			foreach (IPSObjectStreamEntry entry in GetAllChildEntries(node.Entry))
			{
				bool bIncludeInTree = false;

				if (!(node.Entry.Object is IFolderObject))
					bIncludeInTree = true;
				else
				{
					bool bHasNonFolderInHierarchy = false;
					// The walk starts at the parent because the node itself is already known to be
					// a folder here.
					for (ImportObjectNode parent = node.Parent as ImportObjectNode; parent != null; parent = parent.Parent as ImportObjectNode)
						if (!(parent.Entry.Object is IFolderObject))
						{
							bHasNonFolderInHierarchy = true;
							break;
						}

					if (bHasNonFolderInHierarchy)
						bIncludeInTree = true;
					else
					{
						// The missing-device description from child checks is discarded; only root
						// checks report it.
						string stRecentMissingDeviceDescription;
						if (AcceptsParentObject(entry, selectedMetaObject, out stRecentMissingDeviceDescription))
							bIncludeInTree = true;
						else if (entry.Object is IFolderObject)
							bIncludeInTree = true;
					}
				}

				if (bIncludeInTree)
					yield return entry;
			}
		}

		/// <summary>
		/// Returns at the first stage that decides. Each native XML import target checker may
		/// answer true or false, or null to pass the decision on; the selected GUID is Guid.Empty
		/// when nothing is selected.
		/// </summary>
		internal bool AcceptsParentObject(IPSObjectStreamEntry entry, IMetaObject selectedMetaObject, out string stMissingDeviceDescription)
		{
			stMissingDeviceDescription = null;
			IObject selectedObject = selectedMetaObject != null ? selectedMetaObject.Object : null;
			foreach (INativeXmlImportTargetChecker nativeXmlImportTargetChecker in APEnvironment.CreateNativeXmlImportTargetCheckers())
			{
				bool? bAccepts = nativeXmlImportTargetChecker.AcceptsParentObject(entry, ProjectHandle,
					selectedMetaObject != null ? selectedMetaObject.ObjectGuid : Guid.Empty, selectedObject);
				if (bAccepts != null)
					return bAccepts.Value;
			}

			// The first factory whose relationship check accepts the target decides. Non-device or
			// non-root entries are accepted at once; root devices are matched against the selected
			// device's insert interfaces, against the selected connector's interfaces, accepted
			// under a logical object, or otherwise matched with a null filter.
			foreach (IObjectFactory factory in GetObjectFactories(entry))
				if (((IObjectManager13)APEnvironment.ObjectMgr).ObjectRelationshipChecker.AcceptsParentObject(ProjectHandle, factory, selectedObject))
				{
					// Jetzt schauen, ob wir Geräte anhängen
					if (entry.Object is IDeviceObject && entry.IsRoot)
					{
						if (selectedObject is IDeviceObject)
							return MatchDevice((IDeviceObject)entry.Object, (IDeviceObject)selectedObject, out stMissingDeviceDescription);
						if (selectedObject is IConnector)
							return MatchConnector((IDeviceObject)entry.Object, (IConnector)selectedObject, out stMissingDeviceDescription);
						if (selectedObject is ILogicalObject)
							return true;
						return MatchFilter((IDeviceObject)entry.Object, null, out stMissingDeviceDescription);
					}
					return true;
				}

			// ist es ein Modul, so gibt es vordefinierte Beziehungsmöglichkeiten
			if (selectedObject is ISlotDeviceObject)
			{
				string[] possibleInterfacesForPlug = ((ISlotDeviceObject)selectedObject).GetPossibleInterfacesForPlug();
				return entry.Object is IDeviceObject && MatchFilter((IDeviceObject)entry.Object, possibleInterfacesForPlug, out stMissingDeviceDescription);
			}

			// Last resort: if a mergeable sub-object of the target, or a top-level object when
			// nothing is selected, can create a merger for the entry, the entry is accepted.
			Guid directSuperObjectGuid = selectedMetaObject != null ? selectedMetaObject.ObjectGuid : Guid.Empty;
			foreach (Guid subObjectGuid in GetSubObjectGuids(directSuperObjectGuid))
			{
				IMetaObjectStub subObjectStub = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(ProjectHandle, subObjectGuid);
				Debug.Assert(subObjectStub != null);

				if (typeof(IMergeableObject).IsAssignableFrom(subObjectStub.ObjectType))
				{
					IMetaObject subObject = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(subObjectStub.ProjectHandle, subObjectStub.ObjectGuid);
					Debug.Assert(subObject != null);

					if (((IMergeableObject)subObject.Object).CreateMerger(entry.Object) != null)
						return true;
				}
			}

			// Reached with a null description, since only the matching helpers set one.
			return false;
		}

		/// <summary>
		/// Lazily yields the direct sub-objects of the given object, or for Guid.Empty every
		/// project object whose parent GUID is empty.
		/// </summary>
		private IEnumerable<Guid> GetSubObjectGuids(Guid objectGuid)
		{
			if (objectGuid != Guid.Empty)
			{
				IMetaObjectStub objectStub = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(ProjectHandle, objectGuid);
				foreach (Guid subObjectGuid in objectStub.SubObjectGuids)
					yield return subObjectGuid;
				// Stops here so a selected object does not fall through to the project-wide scan
				// below.
				yield break;
			}

			foreach (Guid guid in ((IObjectManager)APEnvironment.ObjectMgr).GetAllObjects(ProjectHandle))
				if (((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(ProjectHandle, guid).ParentObjectGuid == Guid.Empty)
					yield return guid;
		}

		/// <summary>
		/// A selected device without a meta object or sub-object list rejects the entry without a
		/// description. Otherwise the current sub-object count is passed, for example 3 for a
		/// device with three children, to get the interfaces allowed for the next insert.
		/// </summary>
		private static bool MatchDevice(IDeviceObject objectToInsert, IDeviceObject selectedObject, out string stMissingDeviceDescription)
		{
			if (selectedObject == null || selectedObject.MetaObject == null || selectedObject.MetaObject.SubObjectGuids == null)
			{
				stMissingDeviceDescription = null;
				return false;
			}

			int newChildCount = selectedObject.MetaObject.SubObjectGuids.Length;
			string[] allowedInterfaces = selectedObject.GetPossibleInterfacesForInsert(newChildCount);

			return MatchFilter(objectToInsert, allowedInterfaces, out stMissingDeviceDescription);
		}

		/// <summary>
		/// Builds the filter from the connector's interface plus, for IConnector7, its additional
		/// interfaces. Example: interface A with additional B and C gives the filter {A, B, C}.
		/// </summary>
		private static bool MatchConnector(IDeviceObject objectToInsert, IConnector selectedObject, out string stMissingDeviceDescription)
		{
			if (selectedObject == null)
			{
				stMissingDeviceDescription = null;
				return false;
			}
			var connectors = new ArrayList();
			connectors.Add(selectedObject.Interface);
			if (selectedObject is IConnector7)
				connectors.AddRange(((IConnector7)selectedObject).AdditionalInterfaces);
			string[] array = new string[connectors.Count];
			connectors.CopyTo(array);
			return MatchFilter(objectToInsert, array, out stMissingDeviceDescription);
		}

		/// <summary>
		/// Without a device catalogue the result is false with no description. If the device
		/// description is installed, the catalogue's child connector filter decides. Otherwise the
		/// entry's non-master connectors are compared by interface name with the filter, a null
		/// filter matching nothing, and a failed comparison reports the device as missing.
		/// </summary>
		private static bool MatchFilter(IDeviceObject objectToInsert, string[] filter, out string stMissingDeviceDescription)
		{
			IDeviceCatalogue deviceCatalogue = APEnvironment.TryCreateFirstDeviceCatalogue();
			if (deviceCatalogue != null)
			{
				IDeviceCatalogueFilter deviceFilter = deviceCatalogue.CreateChildConnectorFilter(filter);
				IDeviceDescription device = APEnvironment.DeviceRepository.GetDevice(objectToInsert.DeviceIdentification);
				if (device != null)
				{
					stMissingDeviceDescription = null;
					return deviceFilter.Match(device);
				}
				foreach (IConnector7 connector in objectToInsert.Connectors)
					if (connector.ConnectorRole != ConnectorRole.Master)
						foreach (string s in filter ?? new string[0])
						{
							if (connector.Interface.Equals(s))
							{
								stMissingDeviceDescription = null;
								return true;
							}
							foreach (string additionalInterface in connector.AdditionalInterfaces)
								if (additionalInterface.Equals(s))
								{
									stMissingDeviceDescription = null;
									return true;
								}
						}

				// Example: a device named Coupler with version 1.2 yields "Coupler [1.2]".
				stMissingDeviceDescription = string.Format("{0} [{1}]", objectToInsert.DeviceInfo.Name, objectToInsert.DeviceIdentification.Version);
			}
			else
				stMissingDeviceDescription = null;
			return false;
		}

		/// <summary>
		/// A conflict means the primary project's object manager returns a unique name that differs
		/// from the entry's name, in the namespace of the first factory for the entry's type. The
		/// result is false without a primary project, entry or meta object, when the meta object is
		/// not a stub, when no factory exists, or when the lookup throws.
		/// </summary>
		internal static bool CheckForConflicts(IPSObjectStreamEntry importObject)
		{
			bool isConflict = false;
			if (((IEngine)APEnvironment.Engine).Projects.PrimaryProject != null && importObject != null && importObject.MetaObject != null)
			{
				IMetaObjectStub objectStub = importObject.MetaObject as IMetaObjectStub;
				if (objectStub == null)
					return false;

				try
				{
					IObjectFactory factory = ((IObjectManager)APEnvironment.ObjectMgr).ObjectFactoryManager.GetFactories(objectStub.ObjectType).FirstOrDefault();
					if (factory == null)
						return false;

					Guid importGuid = importObject.MetaObject.ObjectGuid;
					int nSelectedProjectHandle = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;
					string uniqueName = ((IObjectManager)APEnvironment.ObjectMgr).GetUniqueName(nSelectedProjectHandle, importGuid, factory.Namespace, importObject.MetaObject.Name, out Guid newGuid);
					isConflict = uniqueName != importObject.MetaObject.Name;
				}
				catch
				{
					// something removed or added meanwhile -> no processing in this case are needed
				}
			}

			return isConflict;
		}

		#endregion
	}

	/// <summary>
	/// Tree node wrapping one entry. The whole subtree is built eagerly in the constructor, and
	/// every node starts checked.
	/// </summary>
	internal class ImportObjectNode : ITreeTableNode, IComparable
	{

		#region Construction & Destruction

		internal ImportObjectNode(IMetaObject selectedMetaObject, IPSObjectStreamEntry entry, AbstractImportObjectsModel model, bool isConflicting)
			: this(selectedMetaObject, entry, null, model, isConflicting)
		{
		}

		/// <summary>
		/// The parent link is stored before children are enumerated because GetChildEntries walks
		/// this node's Parent chain.
		/// </summary>
		private ImportObjectNode(IMetaObject selectedMetaObject, IPSObjectStreamEntry entry, ImportObjectNode parentNode, AbstractImportObjectsModel model, bool isConflicting)
		{
			_entry = entry;
			_parentNode = parentNode;
			_model = model;
			Icon icon = _model.GetIcon(entry);
			if (icon == null)
				icon = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ObjectCommands.Resources.UnknownObjectType.ico");

			// The icon is converted once here and the bitmap reused by every GetValue call.
			_image = icon.ToBitmap();
			IsConflicting = isConflicting;
			// A conflicting entry whose resolution is unset defaults to Skip; a resolution already
			// chosen is kept.
			if (IsConflicting)
			{
				var hasResolve = _entry as IHasConflictResolution;
				if (hasResolve != null)
				{
					if (!hasResolve.ConflictResolution.HasValue)
						hasResolve.ConflictResolution = ConflictResolve.Skip;
				}
			}

			// Recursion builds each child with its own conflict check, so the tree is complete
			// once the root constructor returns.
			foreach (IPSObjectStreamEntry childEntry in model.GetChildEntries(this, selectedMetaObject))
				_childNodes.Add(new ImportObjectNode(selectedMetaObject, childEntry, this, model, ImportObjectsModel.CheckForConflicts(childEntry)));
		}

		#endregion

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return _childNodes.Count; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		/// <summary>
		/// Returns -1 for null or for nodes of another type.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			ImportObjectNode importObjectNode = node as ImportObjectNode;
			if (importObjectNode == null)
				return -1;
			return _childNodes.IndexOf(importObjectNode);
		}

		/// <summary>
		/// Column 0 returns a fresh snapshot holding the icon, the localized display name when the
		/// object offers one (else the meta object name) and the check state. Column 1 shows text
		/// only for conflicting root nodes with a resolution set, and otherwise the empty string.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case ImportObjectsModel.COLUMN_ITEM:
					string stText = _entry.MetaObject.Name;
					var hasDisplayName = _entry.Object as IHasLocalizedDisplayName;
					if (hasDisplayName != null)
						stText = hasDisplayName.LocalizedDisplayName;

					return new ImportObjectNodeData(_image, stText, _bChecked);
				case ImportObjectsModel.COLUMN_CONFLICT_RESOLUTION:
					if (Parent == null && IsConflicting)
					{
						var hasResolve = _entry as IHasConflictResolution;
						if (hasResolve != null)
						{
							if (hasResolve.ConflictResolution.HasValue)
							{
								return ConflictResolutionDropDownTreeTableViewEditor.GetHumanReadableConflictResolution(hasResolve.ConflictResolution);
							}
						}
					}
					return string.Empty;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get { return _childNodes.Count > 0; }

		}

		/// <summary>
		/// Only the conflict column of conflicting root nodes is editable, matching where GetValue
		/// shows a resolution.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			// Jedoch müssen wir nur was dort tun, wenn der Namen ein Konflikt darstellt.
			if (Parent == null && IsConflicting && nColumnIndex == ImportObjectsModel.COLUMN_CONFLICT_RESOLUTION)
				return true;

			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parentNode; }
		}

		/// <summary>
		/// Column 0 is read-only. Column 1 stores the value, which must unbox to ConflictResolve,
		/// only when the entry already holds a resolution, then raises a change event; other
		/// columns are ignored.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case ImportObjectsModel.COLUMN_ITEM:
					throw new InvalidOperationException("This node is read-only.");
				case ImportObjectsModel.COLUMN_CONFLICT_RESOLUTION:
					var hasResolve = _entry as IHasConflictResolution;
					if (hasResolve != null)
						if (hasResolve.ConflictResolution.HasValue)
						{
							hasResolve.ConflictResolution = (ConflictResolve)value;
							_model.RaiseChanged(new TreeTableModelEventArgs(_parentNode,-1,this));
						}
					break;
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ImportObjectNode tempNode = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = tempNode;
		}
		#endregion

		#region Internal Members
		/// <summary>
		/// Set once in the constructor and never recomputed.
		/// </summary>
		internal bool IsConflicting { get; private set; }

		/// <summary>
		/// Setting a value applies it to this node and every descendant. Checking also marks each
		/// ancestor checked without touching that ancestor's other children, while unchecking
		/// leaves ancestors as they are. Example: checking a leaf under an unchecked folder checks
		/// the folder but not its other children.
		/// </summary>
		internal bool Checked
		{
			get { return _bChecked; }
			set
			{
				// Haben wir unsere eigene IsChecked-Eigenschaft zu ändern
				SetCheckedNonRecursive(value);

				// Jetzt ändern wir alle unsere Kinder-Knoten
				for (int c = 0; c < ChildCount; ++c)
					((ImportObjectNode)GetChild(c)).Checked = value;

				// Falls wir ausgewählt sind, werden wir uns durch die Eltern-Knoten nach oben wühlen, um sie alle auszuwählen
				if (value)
					for (ImportObjectNode parentNode = _parentNode; parentNode != null; parentNode = parentNode._parentNode)
						parentNode.SetCheckedNonRecursive(true);
			}
		}

		/// <summary>
		/// Raises a change event only when the state actually changes, so repeated sets stay
		/// silent.
		/// </summary>
		private void SetCheckedNonRecursive(bool bChecked)
		{
			if (bChecked != _bChecked)
			{
				_bChecked = bChecked;
				_model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, -1, this));
			}
		}

		internal IPSObjectStreamEntry Entry
		{
			get { return _entry; }
		}

		/// <summary>
		/// When both entries have ordered sub-objects the result is -1 in either argument order;
		/// otherwise names are compared case-insensitively. Non-node arguments also give -1.
		/// </summary>
		public int CompareTo(object obj)
		{
			ImportObjectNode xNode = obj as ImportObjectNode;
			if (xNode != null)
			{
				if (Entry.MetaObject.OrderedSubObjects && xNode.Entry.MetaObject.OrderedSubObjects)
					return -1;

				return String.Compare(Entry.MetaObject.Name, xNode.Entry.MetaObject.Name, true);
			}

			return -1;
		}

		/// <summary>
		/// Post-order: children are purged first and removed when they report true, then this node
		/// reports true if it is a folder left with no children. Example: folder A holding only
		/// empty folder B drops B, then A reports true. A non-folder leaf is never purged.
		/// </summary>
		internal bool PurgeEmptyFolders()
		{
			for (int i = _childNodes.Count - 1; i >= 0; --i)
				if (_childNodes[i].PurgeEmptyFolders())
					_childNodes.RemoveAt(i);

			return _childNodes.Count == 0 && _entry.Object is IFolderObject;
		}
		#endregion

		#region Private Members

		private readonly LList<ImportObjectNode> _childNodes = new LList<ImportObjectNode>();
		private readonly IPSObjectStreamEntry _entry;
		private readonly ImportObjectNode _parentNode;
		private bool _bChecked = true;
		private readonly AbstractImportObjectsModel _model;
		private readonly Image _image;

		#endregion
	}

	/// <summary>
	/// Draws the item column as an optional check box, then the icon, then the text, all vertically
	/// centered.
	/// </summary>
	internal class ImportObjectNodeRenderer : ITreeTableViewRenderer
	{
		public ImportObjectNodeRenderer(bool showCheckboxes)
		{
			_showCheckboxes = showCheckboxes;
		}

		/// <summary>
		/// Width is icon + 4 + measured text + check box width when shown. Example: a 16-pixel
		/// icon, 60-pixel text and 13-pixel box give 93.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
			return data.Image.Width + 4 + System.Windows.Forms.TextRenderer.MeasureText(data.Text, view.Font).Width + (_showCheckboxes ? IMAGE_CHECKED.Width : 0);
		}

		/// <summary>
		/// Shifts the cell bounds right past the icon, 4-pixel gap and check box so an editor
		/// covers only the text.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
			Rectangle relRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Viewport);

			relRect.X += data.Image.Width + 4;
			relRect.Width -= (data.Image.Width + 4);

			relRect.X += _showCheckboxes ? IMAGE_CHECKED.Width : 0;
			relRect.Width -= _showCheckboxes ? IMAGE_CHECKED.Width : 0;

			return relRect;
		}

		/// <summary>
		/// Runs once: the shared format draws one line without hotkey underlines, centered
		/// vertically, ending in an ellipsis when too long, and the two box bitmaps are loaded from
		/// resources.
		/// </summary>
		static ImportObjectNodeRenderer()
		{
			STRING_FORMAT.Alignment = StringAlignment.Near;
			STRING_FORMAT.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.MeasureTrailingSpaces;
			STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			STRING_FORMAT.LineAlignment = StringAlignment.Center;
			STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
			IMAGE_CHECKED = ((IEngine)APEnvironment.Engine).ResourceManager.GetBitmap(typeof(ImportObjectNodeRenderer), "PELTELOR.ElreVia.ObjectCommands.Resources.Checked.bmp");
			IMAGE_UNCHECKED = ((IEngine)APEnvironment.Engine).ResourceManager.GetBitmap(typeof(ImportObjectNodeRenderer), "PELTELOR.ElreVia.ObjectCommands.Resources.Unchecked.bmp");
		}

		/// <summary>
		/// Cells whose value is not ImportObjectNodeData, such as the conflict column's string,
		/// draw nothing. The text begins after the icon plus a 6-pixel gap.
		/// </summary>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			if (g == null)
				throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// Wir ziehen die Zelle nur, wenn sie nicht leer ist.
			ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
			Rectangle relRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Viewport);
			if (data != null)
			{
				Rectangle boxRect;
				if (_showCheckboxes)
				{
					boxRect = new Rectangle(relRect.Left, relRect.Top + (relRect.Height - IMAGE_CHECKED.Height) / 2, IMAGE_CHECKED.Width, IMAGE_CHECKED.Height);
					g.DrawImageUnscaled(data.Checked ? IMAGE_CHECKED : IMAGE_UNCHECKED, boxRect);

					relRect.X += IMAGE_CHECKED.Width;
					relRect.Width -= IMAGE_CHECKED.Width;
				}
				boxRect = new Rectangle(relRect.Left, relRect.Top + (relRect.Height - data.Image.Height) / 2, data.Image.Width, data.Image.Height);

				g.DrawImage(data.Image, boxRect);

				relRect.X += data.Image.Width + 6;
				relRect.Width -= data.Image.Width + 6;

				// The brush is created and disposed on each draw, using the view's current
				// foreground color.
				using (Brush fontBrush = new SolidBrush(view.ForeColor))
				{
					g.DrawString(data.Text, view.Font, fontBrush, relRect, STRING_FORMAT);
				}
			}
		}

		/// <summary>
		/// Returns the empty string for cells that do not hold ImportObjectNodeData.
		/// </summary>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
			if (data == null)
				return String.Empty;

			return data.Text;
		}

		private readonly bool _showCheckboxes;

		private readonly static StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
		private static readonly Image IMAGE_CHECKED;
		private static readonly Image IMAGE_UNCHECKED;
	}

	/// <summary>
	/// Text box editor whose Tag carries the original cell data, so AcceptEdit can return new data
	/// with the edited text but the same image and check state.
	/// </summary>
	internal class ImportObjectNodeEditor : TextBoxTreeTableViewEditor
	{
		public static readonly ImportObjectNodeEditor Singleton = new ImportObjectNodeEditor();

		public override System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;

			System.Windows.Forms.Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
			control.Text = data.Text;
			control.Tag = data;

			return control;
		}

		public override object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			if (!(control.Tag is ImportObjectNodeData))
				throw new ArgumentException("Control does not have a valid tag.");

			ImportObjectNodeData data = (ImportObjectNodeData)control.Tag;
			return new ImportObjectNodeData(data.Image, control.Text, data.Checked);
		}
	}

	/// <summary>
	/// Value handed from a node to the renderer and editor; fields are written only in the
	/// constructor, so each instance is a snapshot taken by GetValue.
	/// </summary>
	internal class ImportObjectNodeData
	{
		#region Construction & Destruction

		internal ImportObjectNodeData(Image image, string stText, bool bChecked)
		{
			_image = image;
			_stText = stText;
			_bChecked = bChecked;
		}
		#endregion

		#region Internal Properties

		internal Image Image
		{
			get { return _image; }
		}

		internal string Text
		{
			get { return _stText; }
		}

		internal bool Checked
		{
			get { return _bChecked; }
		}
		#endregion

		#region Private Members
		private Image _image;
		private string _stText;
		private bool _bChecked;
		#endregion
	}

	/// <summary>
	/// Treats entries as equal when their meta objects share an object GUID; null equals only null.
	/// Used by GetCheckedEntries to drop duplicate entries.
	/// </summary>
	internal class PSObjectStreamEntryComparer : IEqualityComparer<IPSObjectStreamEntry>
	{
		internal static readonly PSObjectStreamEntryComparer Singleton = new PSObjectStreamEntryComparer();

		public bool Equals(IPSObjectStreamEntry x, IPSObjectStreamEntry y)
		{
			if (x == null)
				return y == null;

			if (y == null)
				return false;

			return x.MetaObject.ObjectGuid == y.MetaObject.ObjectGuid;
		}

		public int GetHashCode(IPSObjectStreamEntry obj)
		{
			return obj.MetaObject.ObjectGuid.GetHashCode();
		}
	}
}
