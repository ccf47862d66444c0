/*
 * Hosts the editor for a data source object as a WinForms user control. It reads the object
 * through the object manager and shows it on four tabs: top-level mapping instances, mapping types
 * with their members, the provider's communication settings, and general and diagnosis values.
 * Every structural edit is an undo action passed to one undo manager. Save hands the meta object
 * back to the object manager and clears the cached reference, so the next read or modify call
 * fetches a fresh copy. Clipboard, browse, find/replace and go-to-definition all identify rows by
 * mapping id plus a position kind. When the owning application is online, a state helper watches
 * runtime variables and the pages turn read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesEditor.UtilityControls;
using PELTELOR.ElreVia.DataSourcesEditor.Browse;
using PELTELOR.ElreVia.Controls.Common;
using System.Threading;
using PELTELOR.ElreVia.Utilities;

#region EngineServiceImplementation
namespace PELTELOR.ElreVia.DataSourcesEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_data_source.htm")]
	public partial class DataSourceEditor : UserControl, IEditor, IEditorView, IEditorBasedFindReplace, IHasOnlineMode2
	{
		/// <summary>
		/// Holds a structured mapping type's id, its name before a rename and the name CheckReplace
		/// produced for it. ChangeMappingTypeName repeats the rename for every such record after
		/// its main loop.
		/// </summary>
		internal class RenameMappingType
		{
			public long Id;
			public string OldTypeName;
			public string NewTypeName;

			public RenameMappingType(long id, string stOldTypeName, string stNewTypeName)
			{
				Id = id;
				OldTypeName = stOldTypeName;
				NewTypeName = stNewTypeName;
			}
		}

		#region PrivateVariables
		/// <summary>
		/// The one undo manager for all pages. The provider settings host also opens and closes
		/// compound actions on it, so actions from the communication page share this history.
		/// </summary>
		private IUndoManager _undoMgr = APEnvironment.CreateUndoMgr();
		/// <summary>
		/// A handle of zero means no object has been set yet. GetStatusCode branches on this.
		/// </summary>
		private int _projectHandle;
		private Guid _objectGuid;
		/// <summary>
		/// The cached meta object, either the read copy or the modify copy. Save and Reload set it
		/// to null, and GetObjectToRead or GetObjectToModify fetch it again when it is next needed.
		/// </summary>
		private IMetaObject _metaObject;
		/// <summary>
		/// Passed to the frame as the context menu id when the right mouse button is released over
		/// a tree.
		/// </summary>
		private readonly static Guid GUID_EDITOBJECT = new Guid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}");
		/// <summary>
		/// The last online state the OnlineState setter accepted. AdaptOnlineMode compares its
		/// OnlineApplication with this object's application guid.
		/// </summary>
		private OnlineState _onlineState;
		/// <summary>
		/// Non-null only while AdaptOnlineMode has found the application online. IsOnline depends
		/// on it.
		/// </summary>
		private DataSourceEditor.OnlineStateHelper _onlineStateHelper;
		private bool _bRightMouseButtonDown = false;
		/// <summary>
		/// Runs CheckDataAndCodeGuid in the background after the compile-context validation in
		/// ReloadCommunicationSettings succeeds.
		/// </summary>
		private Thread _checkDataAndCodeGuidThread;
		/// <summary>
		/// True while ReloadOtherControlValues writes the update-rate text box, so the TextChanged
		/// handler does not write that value back into the object.
		/// </summary>
		private bool _bDuringReload;
		/// <summary>
		/// Created once, on the first reload that finds a data source object. It is disposed and
		/// cleared when the control's handle is destroyed.
		/// </summary>
		private DatasourcesTaskAdjuster _taskAdjuster;
		/// <summary>
		/// Replaced each time ReloadCommunicationSettings runs. Select forwards positions on the
		/// communication page to it.
		/// </summary>
		private IProviderSettingsControl _providerSettingsControl;
		/// <summary>
		/// The page last reported or selected. The getter of SelectedDataSourceEditorPageType,
		/// SelectDataSourceEditorPageType and Select write it. The MappingNode overload of
		/// FindNodeByPredicate reads it to choose the model to search.
		/// </summary>
		private DataSourceEditorPageType _pageType = DataSourceEditorPageType.TopLevelInstances;
		#endregion

		#region Ctors
		public DataSourceEditor()
		{
			// The designer fields must exist before the child controls are initialized, so
			// InitializeComponent runs first.
			InitializeComponent();

			// The top-level control is given a mapping-instances provider for the top-level list
			// and no second argument. Member editing is wired separately through the type mapping
			// control.
			_toplevelMappingInstances.Initialize(this, null, new MappingInstancesProviderToplevel(this));
			_typeMappingControl.Initialize(this);
		}
		#endregion

		/// <summary>
		/// Forwards the update to the top-level and member instance models. Both casts assume those
		/// pages are backed by MappingInstancesModel, and a null result would throw.
		/// </summary>
		internal void UpdateMappingTypesEditor()
		{
			(this.TreeTableModel(DataSourceEditorPageType.TopLevelInstances) as MappingInstancesModel).UpdateMappingTypesEditor();
			(this.TreeTableModel(DataSourceEditorPageType.MappingTypeMembers) as MappingInstancesModel).UpdateMappingTypesEditor();
		}

		internal void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
		{
			// Records whether this press was the right button; the flag is cleared again on
			// release.
			_bRightMouseButtonDown = (e.Button == MouseButtons.Right);
		}

		internal void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// Opens the frame's context menu for this editor at the cursor position, converted
				// to this control's client coordinates.
				APEnvironment.Engine.Frame.DisplayContextMenu(GUID_EDITOBJECT, null, null, this, this.PointToClient(Control.MousePosition));
			}
			_bRightMouseButtonDown = false;
		}

		/// <summary>
		/// Called when a variable list or data type is browsed or if a mapping type is cutted/inserted or by using "Duplicate Mapping Type".
		/// Changes the equal(!) mapping type trees by type name.
		/// </summary>
		public void ChangeMappingTypeNodeValue(String stMappingType, Int32 nColumnIndex, Object value)
		{
			// Reloads the editor and the type mapping control so the types tree matches the
			// current object. It then finds the first non-empty row in the types tree whose
			// mapping type name equals stMappingType and sets the given column there. Rows are
			// visited in order, and a row that cannot be fetched ends the search with no change.
			Reload();
			_typeMappingControl.Initialize(this);
			_typeMappingControl.Reload();
			TreeTableView ttv = this.TreeTableView(DataSourceEditorPageType.MappingTypes);
			for (Int32 i = 0, j = ttv.GetNodeCount(true); i < j; ++i)
			{
				TreeTableViewNode ttn = null;
				try
				{
					ttn = ttv.GetNodeAtRow(i);
				}
				catch (Exception)
				{
					// no row with this index in tree
				}
				if (ttn == null)
				{
					return;
				}
				MappingTypesNodeBase mtn = (MappingTypesNodeBase)ttv.GetModelNode(ttn);
				if (!mtn.IsEmpty && mtn.MappingType.Equals(stMappingType))
				{
					// NoDialog is set before SetValue, so the value is applied with that flag
					// already on.
					mtn.NoDialog = true;
					mtn.SetValue(nColumnIndex, value);
					return;
				}
			}
		}

		#region Internals
		/// <summary>
		/// Works only when focus is on an instance page (top-level or member) and the focused
		/// column is the mapping type, local name or remote name. It does nothing if the node's
		/// type name does not resolve to a mapping type.
		/// </summary>
		internal void GoToTypeDefinition()
		{
			IDataSourceObject dso = this.GetImplementationObject(false);

			TreeTableView focusedTVV;
			TreeTableViewNode focusedTVN;
			int iFocusedColumn = 0;
			bool bSetLength = false;
			string stMappingTypeName = String.Empty;
			ISourcePositionInfo spiCurrent = GetSourcePositionInfo(out focusedTVV, out focusedTVN, out iFocusedColumn, out bSetLength, out stMappingTypeName);

			if (spiCurrent != null && (spiCurrent.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances || spiCurrent.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypeMembers) && (spiCurrent.MappingDetails == MappingPositionInfo.MappingName || spiCurrent.MappingDetails == MappingPositionInfo.LocalName || spiCurrent.MappingDetails == MappingPositionInfo.RemoteName))
			{
				MappingNode mn = focusedTVV.GetModelNode(focusedTVN) as MappingNode;
				IMappingTypeBase mtb = dso.Mapping.GetMappingTypeByName(mn.MappingType);
				if (mtb != null)
				{
					int iLength = 0;
					spiCurrent.MappingId = mn.MappingId;

					// From the mapping type column, the jump goes to the type's own row on the
					// types page, and the selection covers the whole type name. From the local or
					// remote column, the jump goes to the member page for the same mapping id, and
					// the selection covers that name.
					if (spiCurrent.MappingDetails == MappingPositionInfo.MappingName)
					{
						// go to mapping type editor
						spiCurrent.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypes;
						spiCurrent.MappingId = mtb.Id;
						iLength = mn.MappingType.Length;
					}
					else
					{
						// go to mapping instance editor
						spiCurrent.DataSourceEditorPageType = DataSourceEditorPageType.MappingTypeMembers;
						if (spiCurrent.MappingDetails == MappingPositionInfo.LocalName)
						{
							iLength = mn.LocalName.Length;
						}
						else if (spiCurrent.MappingDetails == MappingPositionInfo.RemoteName)
						{
							iLength = mn.RemoteName.Length;
						}
					}
					// Select decodes the rebuilt position, so changing the page type above is what
					// makes Select switch pages.
					Select(spiCurrent.GetSourcePosition(), iLength);
				}
			}
		}

		// check the node state in the data source editor if it is a mapping type (or null)
		// - in the type editor we select some data type
		// - in the mapping editor we select a node with a mapping type (not a null type)
		internal Boolean IsDataSourceTypeSelected
		{
			// Returns true on an instance page when the focus is on the local or remote name. On
			// the mapping type column it returns true only if the node's type name is non-empty
			// and not scalar, so a row typed with a scalar name returns false. Every other page
			// and column returns false.
			get
			{
				TreeTableView focusedTVV;
				TreeTableViewNode focusedTVN;
				int iFocusedColumn = 0;
				bool bSetLength = false;
				string stMappingTypeName = String.Empty;
				ISourcePositionInfo spiCurrent = GetSourcePositionInfo(out focusedTVV, out focusedTVN, out iFocusedColumn, out bSetLength, out stMappingTypeName);

				if (spiCurrent != null && (spiCurrent.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances || spiCurrent.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypeMembers) && (spiCurrent.MappingDetails == MappingPositionInfo.MappingName || spiCurrent.MappingDetails == MappingPositionInfo.LocalName || spiCurrent.MappingDetails == MappingPositionInfo.RemoteName))
				{
					if (spiCurrent.MappingDetails == MappingPositionInfo.MappingName)
					{
						if (!String.IsNullOrEmpty(stMappingTypeName) && !ScalarClass.IsScalarType(stMappingTypeName))
						{
							return true;
						}
					}
					else
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// For changing the node text after browsing.
		/// </summary>
		internal void UpdateMappingTypeNodes()
		{
			// Raises a Changed event for each non-empty row of the types tree so the view reads
			// its texts again. The walk stops at the first row that cannot be fetched.
			TreeTableView ttv = this.TreeTableView(DataSourceEditorPageType.MappingTypes);
			for (Int32 i = 0, j = ttv.GetNodeCount(true); i < j; ++i)
			{
				TreeTableViewNode ttn = null;
				try
				{
					ttn = ttv.GetNodeAtRow(i);
				}
				catch (Exception)
				{
					// no row with this index in tree
				}
				if (ttn == null)
				{
					return;
				}
				MappingTypesNodeBase mtn = (MappingTypesNodeBase)ttv.GetModelNode(ttn);
				if (!mtn.IsEmpty)
				{
					ttv.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, mtn));
				}
			}
		}

		/// <summary>
		/// Both the id and the name must match. Returns null when no row in the types tree matches
		/// or a row cannot be fetched first.
		/// </summary>
		private MappingTypesNodeBase GetMappingTypeNode(Int64 mappingId, String stMappingName)
		{
			TreeTableView ttv = this.TreeTableView(DataSourceEditorPageType.MappingTypes);
			for (Int32 i = 0, j = ttv.GetNodeCount(true); i < j; ++i)
			{
				TreeTableViewNode ttn = null;
				try
				{
					ttn = ttv.GetNodeAtRow(i);
				}
				catch (Exception)
				{
					// no row with this index in tree
				}
				if (ttn == null)
				{
					return null;
				}
				MappingTypesNodeBase mtn = (MappingTypesNodeBase)ttv.GetModelNode(ttn);
				if (!mtn.IsEmpty && mtn.MappingId == mappingId && mtn.MappingType == stMappingName)
				{
					return mtn;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks every row of the top-level tree inside BeginUpdate and EndUpdate, and the finally
		/// block ends the update even on the early return below. A matching child (bUpdateChilds)
		/// has its parent rebuilt. A node whose first child has no view node, is hidden, or whose
		/// type already equals stNewTypeName is rebuilt too. With bUpdateThis, a node with the
		/// instance's id gets the new type name.
		/// </summary>
		internal void UpdateTopLevelNodes(IMappingInstanceBase mappingInstance, Boolean bUpdateThis, Boolean bUpdateChilds, String stNewTypeName)
		{
			TreeTableView ttv = this.TreeTableView(DataSourceEditorPageType.TopLevelInstances);
			try
			{
				ttv.BeginUpdate();
				for (Int32 i = 0, j = ttv.GetNodeCount(true); i < j; ++i)
				{
					TreeTableViewNode ttn = null;
					try
					{
						ttn = ttv.GetNodeAtRow(i);
					}
					catch (Exception)
					{
						// no row with this index in tree
					}
					if (ttn == null)
					{
						// A row index with no node ends the whole walk; rows after it are not
						// visited.
						return;
					}
					IMappingNode mtn = (IMappingNode)ttv.GetModelNode(ttn);
					if (!mtn.IsEmpty)
					{
						Boolean bUpdateNode = false;
						Boolean bUpdateParent = false;
						if (bUpdateChilds && mtn.MappingId == mappingInstance.Id && mtn.Parent != null)
						{
							bUpdateNode = true;
							bUpdateParent = true;
						}
						if (mtn.ChildCount > 0)
						{
							// Errors while reaching the first child are ignored, and the node is
							// then not rebuilt for that reason.
							try
							{
								ITreeTableNode childNode = mtn.GetChild(0);
								TreeTableViewNode child = ttv.GetViewNode(childNode);
								if (child == null || !child.Visible || (!String.IsNullOrEmpty(stNewTypeName) && mtn.MappingType == stNewTypeName))
								{
									// because of visibility, the child has to be created
									bUpdateNode = true;
								}
							}
							catch (Exception)
							{
							}
						}

						// redo child changes
						if (bUpdateNode)
						{
							MappingInstancesModel mim = (MappingInstancesModel)ttv.Model;
							// The building info is built from the model provider's current mapping
							// and type list, so the rebuilt children reflect the rename just made.
							VariablesTreeBuildingInfo buildingInfo = new VariablesTreeBuildingInfo(mim.Provider.Mapping, mim.Provider.AllMappingTypes);
							// bUpdateParent: update the mtn parent to ensure that the child column "mapping type" will be updated in the tree (needed if a new mapping type is selected)
							ITreeTableNode treeNode = mtn;
							// For a child row, the parent is rebuilt instead, which refreshes the
							// mapping type column of all its children.
							if (bUpdateParent && treeNode.Parent != null)
							{
								treeNode = treeNode.Parent;
							}
							((IMappingInstanceNode)treeNode).AssignByMapping(null, buildingInfo);
						}

						if (bUpdateThis && mtn.MappingId == mappingInstance.Id)
						{
							mtn.MappingType = stNewTypeName;
							((MappingInstancesModel)ttv.Model).RaiseChanged(mtn.Parent, mtn.Parent == null ? -1 : mtn.Parent.GetIndex(mtn), mtn, false);
							ttv.Model.RaiseChanged(new TreeTableModelEventArgs(mtn, -1, null));
						}
					}
				}
			}
			finally
			{
				ttv.EndUpdate();
			}
		}

		/// <summary>
		/// Returns true and the rewritten string only when stType contains stOldTypeName and is
		/// neither exactly that name nor exactly stNewTypeName. In every other case it returns
		/// false with an empty stResult. For example, stType equal to stOldTypeName is left alone
		/// even though it contains it.
		/// </summary>
		internal bool CheckReplace(String stType, String stOldTypeName, String stNewTypeName, out String stResult)
		{
			Boolean bReplaced = false;
			stResult = String.Empty;
			if (stType.Contains(stOldTypeName) && !stType.Equals(stOldTypeName) && !stType.Equals(stNewTypeName))
			{
				SimpleSearchMatcher ssm = new SimpleSearchMatcher(stOldTypeName, stNewTypeName, true, true, false);
				Int32 position = 0;
				Int32 length;
				String replacement;

				int iCount = 0;
				// The position is passed by reference, so the matcher carries the search point
				// from one match to the next, and each match is spliced into stType.
				while (ssm.NextMatch(stType, ref position, out length, out replacement))
				{
					stType = stType.Remove(position, length).Insert(position, replacement);
					bReplaced = true;
					++iCount;
					// Stops after at most 21 replacements whatever the matcher keeps reporting.
					if (iCount > 20)
					{
						// prevent endless loop
						break;
					}
				}
			}

			if (bReplaced)
			{
				stResult = stType;
			}

			return bReplaced;
		}

		/// <summary>
		/// Called if mapping type name is changed.
		/// Changes the required mapping type name and all top level instances.
		/// </summary>
		internal void ChangeMappingTypeName(Int64 id, String stOldTypeName, String stNewTypeName, Boolean bLocalNameChanged, Boolean bNameChanged, Boolean bRemoteNameChanged)
		{
			// Collects structured types whose own names were rewritten. Those renames are replayed
			// at the end so that names derived from them are updated as well.
			List<RenameMappingType> list = new List<RenameMappingType>();
			IDataSourceObject dso = this.GetImplementationObject(true);
			// Only a name change touches top-level instances; each instance typed with the old
			// name is renamed and its tree row refreshed.
			if (bNameChanged)
			{
				foreach (IMappingInstanceBase mappingInstance in dso.Mapping.ToplevelMappings.Mappings)
				{
					if (mappingInstance.MappingTypeName.Equals(stOldTypeName))
					{
						mappingInstance.MappingTypeName = stNewTypeName;
						this.UpdateTopLevelNodes(mappingInstance, true, false, stNewTypeName);
					}
				}
			}

			TreeTableView ttv = TreeTableView(DataSourceEditorPageType.MappingTypes);
			// also replace names of all structured mapping types
			foreach (IMappingTypeBase mappingType in dso.Mapping.MappingTypes)
			{
				// The tree row is looked up by the type's id and its name before any rename, so it
				// must still carry the old name at this point.
				MappingTypesNodeBase mtn = GetMappingTypeNode(mappingType.Id, mappingType.Name);
				if (mappingType is IMappingTypeStructured)
				{
					IMappingTypeStructured mts = mappingType as IMappingTypeStructured;
					// On a name change, member instances typed with the old name are renamed. The
					// structured type's own name is then rewritten where it only contains the old
					// name, and that rename is queued for replay.
					if (bNameChanged)
					{
						foreach (IMappingInstanceBase mappingInstance in mts.Mappings.Mappings)
						{
							if (mappingInstance.MappingTypeName.Equals(stOldTypeName))
							{
								mappingInstance.MappingTypeName = stNewTypeName;
								this.UpdateTopLevelNodes(mappingInstance, false, true, stNewTypeName);
							}
						}
						String resultStr;
						if (CheckReplace(mappingType.Name, stOldTypeName, stNewTypeName, out resultStr))
						{
							list.Add(new RenameMappingType(mappingType.Id, mappingType.Name, resultStr));
							mappingType.Name = resultStr;
							mtn.MappingType = resultStr;
							ttv.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, mtn));
						}
					}
					// Local and remote renames are exclusive: when bLocalNameChanged is set, the
					// remote type is not examined in this call.
					if (bLocalNameChanged)
					{
						String resultStr;
						if (CheckReplace(mappingType.LocalType, stOldTypeName, stNewTypeName, out resultStr))
						{
							mappingType.LocalType = resultStr;
							mtn.LocalName = resultStr;
							ttv.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, mtn));
						}
					}
					else if (bRemoteNameChanged)
					{
						String resultStr;
						if (CheckReplace(mappingType.RemoteType, stOldTypeName, stNewTypeName, out resultStr))
						{
							mappingType.RemoteType = resultStr;
							mtn.RemoteName = resultStr;
							ttv.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, mtn));
						}
					}
				}
			}

			// FENVAVEL-31904: the node and therefore the tree needs a refresh, not for all changes the mtn chnaged event is raised
			foreach (RenameMappingType item in list)
			{
				// Each replay is a name-only rename from the derived old name to the derived new
				// name. It continues until no further type name contains a renamed name.
				this.ChangeMappingTypeName(item.Id, item.OldTypeName, item.NewTypeName, false, true, false);
			}
		}
		#endregion Internals

		/// <summary>
		/// Returns 6 once a project handle is set, otherwise 4 if a meta object is cached,
		/// otherwise 2.
		/// </summary>
		public int GetStatusCode()
		{
			if (_projectHandle != 0)
			{
				return 6;
			}
			else if (_metaObject != null)
			{
				return 4;
			}
			else
			{
				return 2;
			}
		}

		#region Help
		/// <summary>
		/// Browses without showing the dialog and applies the given check and uncheck path lists.
		/// This overload always saves.
		/// </summary>
		public bool UpdateVariables(IProviderFactory factory, IEnumerable<string> pathListToCheck, IEnumerable<string> pathListToUncheck, bool bStructured = true)
		{
			return HelpBrowseClicked(true, factory, pathListToCheck, pathListToUncheck, true, bStructured);
		}

		/// <summary>
		/// Same as the overload above, but the caller decides whether to save.
		/// </summary>
		public bool UpdateVariables(IProviderFactory factory, IEnumerable<string> pathListToCheck, IEnumerable<string> pathListToUncheck, bool bSave, bool bStructured)
		{
			return HelpBrowseClicked(true, factory, pathListToCheck, pathListToUncheck, bSave, bStructured);
		}

		/// <summary>
		/// The interactive variant: the browse dialog is shown, and a save follows confirmation.
		/// </summary>
		private bool HelpBrowseClicked()
		{
			return HelpBrowseClicked(false, null, null, null, true, true);
		}

		/// <summary>
		/// Resolves a provider factory, which an explicit factory overrides, and browses through
		/// the provider, with progress when it supports lengthy browsing. It loads the result into
		/// a BrowseEditor and then applies the edits through DoUpdateVariablesModifications. A null
		/// browse result returns false. Any exception is shown to the user and also yields false,
		/// and the wait cursor is reset in every case.
		/// </summary>
		private bool HelpBrowseClicked(bool bUpdateVariables, IProviderFactory factoryHelp, IEnumerable<string> pathListToCheck, IEnumerable<string> pathListToUncheck, bool bSave, bool bStructured)
		{
			bool bResult = false;
			try
			{
				Cursor = Cursors.WaitCursor;
				IDataSourceObject ds = this.GetImplementationObject(false);
				
				// FENVAVEL-32922, read from config that structured data is wanted (NOTE: there is a DataSourceViewCommand to set this false and the result will be stored)
				if (!bStructured)
				{
					// Clears the structured-insert flag on the read copy of the object before the
					// browse editor is set up with it.
					ds.InsertBrowseResultStructured = false;
				}
				IProviderFactory factory = Common.FindProviderFactoryBySettings(ds.ProviderSettings);
				if (factoryHelp != null)
				{
					factory = factoryHelp;
				}
				IProvider provider = factory.Create();
				IDataModelInformation dataModelInfo;

				CredentialsProvider credentialsProvider = new CredentialsProvider(this);
				// browse with indication of progress:
				IProviderWithLengthyBrowse pwlb = provider as IProviderWithLengthyBrowse;
				if (pwlb != null)
				{
					IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation ();
					try {
						dataModelInfo = pwlb.Browse(ds.ProviderSettings, credentialsProvider, _projectHandle, _objectGuid, progressCallback);
						// An aborted lengthy browse is treated like an empty result, so nothing is
						// applied.
						if (progressCallback.Aborting)
						{
							dataModelInfo = null;
						}
					} finally {
						// Finish runs in finally, so the progress indication ends even when Browse
						// throws.
						progressCallback.Finish ();
					}
				}
				else
				{
					dataModelInfo = provider.Browse(ds.ProviderSettings, credentialsProvider, _projectHandle, _objectGuid);
				}

				if (dataModelInfo == null)
				{
					return false;
				}

				// show the result in the BrowseEditor
				
				var dlg = new BrowseEditor();
				dlg.Initialize(this, ds, dataModelInfo, provider.AdditionalBrowseInfo, _undoMgr, ds.InsertBrowseResultStructured);
				Guid guid = new Guid("{2AC2C1FE-374D-40D2-BB11-E4A97F6A8338}");
				// The dialog's size and position are restored and stored under a fixed guid, so
				// they persist across sessions.
				dlg.RestoreStateWithPosition(guid);
				if (bUpdateVariables)
				{
					((BrowseControl)dlg.BrowseControl).LoadInternal();
					dlg.UpdateVariables(pathListToCheck, pathListToUncheck);
				}
				// In update mode the expression short-circuits, so the dialog is never shown and
				// the changes are applied straight away.
				if (bUpdateVariables || (dlg.ShowDialog(this) == DialogResult.OK))
				{
					dlg.StoreState(guid);

					bResult = DoUpdateVariablesModifications(dataModelInfo, dlg, provider, bUpdateVariables, bSave);
				}
			}
			catch (Exception e)
			{
				DisplayExceptionMessageBox(e);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}

			return bResult;
		}

		/// <summary>
		/// Needs the modify copy; without one it returns false. It writes the browse selection,
		/// browse results, text-list info, referenced images and provider tasks into the object and
		/// marks it as browsed. It saves if asked, and reloads only in interactive mode. An
		/// exception is reported to the user and the method returns false.
		/// </summary>
		private Boolean DoUpdateVariablesModifications(IDataModelInformation dataModelInfo, BrowseEditor be, IProvider provider, Boolean bUpdateVariables, Boolean bSave)
		{
			if (GetObjectToModify() == null)
			{
				return false;
			}

			try
			{
				IBrowseControl browseControl = be.BrowseControl;
				IDataSourceObject dso = ObjectToModify;
				IDataSourceObject2 dso2 = dso as IDataSourceObject2;
				browseControl.FillObject(dso);
				dso.LastBrowseResult = dataModelInfo;
				dso.LastAdditionalBrowseInfoResult = provider.AdditionalBrowseInfo;
				dso.AlarmConfigTextListInfo = provider.TextListsInfo;
				dso.AlarmConfigReferencedImages = provider.ReferencedImages;
				IProvider2 provider2 = provider as IProvider2;
				// The update-by-default helper runs on the second object interface, before the
				// tasks are copied.
				APEnvironment.CreateUpdateByDefaultHelperService().SetUpdateAlwaysActive(dso2);
				if (provider2 != null && dso2 != null)
				{
					dso2.Tasks = provider2.Tasks;
				}
				dso.AfterBrowse = true;
				if (bSave)
				{
					// Save clears the cached meta object, so the Reload below fetches the object
					// again.
					Save(true);
				}
				if (!bUpdateVariables)
				{
					this.Reload();
				}
				return true;
			}
			catch (Exception e)
			{
				APEnvironment.MessageService.Error(e.Message, "Exception");
			}
			return false;
		}

		/// <summary>
		/// An AggregateException holding a single inner exception is shown as that inner exception.
		/// The details callback lists the remaining inner exceptions, or the full exception text
		/// when there are none. For example, an aggregate wrapping one exception that has no inner
		/// exception shows that exception's message, and its details show that exception's
		/// ToString.
		/// </summary>
		private static void DisplayExceptionMessageBox(Exception e)
		{
			IEnumerable<Exception> innerExceptions;
			if (e is AggregateException)
			{
				AggregateException ae = (AggregateException)e;
				if (ae.InnerExceptions.Count == 1)
				{
					e = ae.InnerExceptions[0];
					innerExceptions = new Exception[] { e.InnerException };
				}
				else
				{
					innerExceptions = ae.InnerExceptions;
				}
			}
			else
			{
				innerExceptions = new Exception[] { e.InnerException };
			}
			// Null entries are dropped, and the filter runs once here, so the details callback
			// sees a fixed array.
			innerExceptions = innerExceptions.Where(x => x != null).ToArray();
			if (innerExceptions.Any())
			{
				APEnvironment.MessageService.ErrorWithDetails(
					e.Message,
					delegate(object sender, EventArgs args)
					{
						// Joins the inner exceptions with a separator line between them.
						String stDetails = String.Join("========================================" + Environment.NewLine, innerExceptions);
						APEnvironment.MessageService.Error(stDetails, "");
					},
					EventArgs.Empty,
					"");
			}
			else
			{
				APEnvironment.MessageService.ErrorWithDetails(
					e.Message,
					delegate(object sender, EventArgs args)
					{
						APEnvironment.MessageService.Error(e.ToString(), "");
					},
					EventArgs.Empty,
					"");
			}
		}

		/// <summary>
		/// Writes the object's diff tree as text into sb, two spaces of indent per level. The root
		/// node itself is not printed.
		/// </summary>
		public void DumpDataSource(System.Text.StringBuilder sb)
		{
			IMetaObject mo = GetObjectToRead();
			if (mo != null && mo.Object is IDataSourceObject)
			{
				DataSourceDiffContentProvider contentProvider = new DataSourceDiffContentProvider(mo.Object as IDataSourceObject);
				_3S.ElreVia.ProjectCompare.IDiffGenericNode rootNode = contentProvider.GetTree();

				Int32 nIndentLevel = 0;
				DumpDiffNodes(rootNode, rootNode, sb, ref nIndentLevel);
			}
		}

		/// <summary>
		/// Enumeration diff nodes always count as having a value. A node whose only child is a leaf
		/// counts when that leaf's text is non-empty. Any other node counts when a descendant does,
		/// and a node with no children does not count.
		/// </summary>
		private Boolean HasValue(_3S.ElreVia.ProjectCompare.IDiffGenericNode node)
		{
			if (node is MappingEnumerationTypeDiffNode || node is MappingEnumerationBaseDiffNode || node is MappingEnumerationValueDiffNode)
			{
				return true;
			}
			IList<_3S.ElreVia.ProjectCompare.IDiffGenericNode> childs = node.ChildNodes;
			if (childs.Count == 1 && childs[0].ChildNodes.Count == 0)
			{
				return !String.IsNullOrEmpty(childs[0].GetString());
			}
			Boolean hasValue = false;
			foreach (_3S.ElreVia.ProjectCompare.IDiffGenericNode childNode in node.ChildNodes)
			{
				hasValue = hasValue || HasValue(childNode);
			}
			return hasValue;
		}

		/// <summary>
		/// Prints the node unless it is the root sentinel, then recurses into its children.
		/// Subtrees with no value are skipped entirely. A setting node with exactly one child is
		/// printed on one line with " Value: " and that child's text. Always returns true.
		/// </summary>
		private Boolean DumpDiffNodes(_3S.ElreVia.ProjectCompare.IDiffGenericNode sentinel, _3S.ElreVia.ProjectCompare.IDiffGenericNode node, System.Text.StringBuilder sb, ref Int32 iLevel)
		{
			Boolean bDump = HasValue(node);
			if (node != sentinel && bDump)
			{
				String stLine = node.GetString();
				// Each level adds two spaces, so a node at level 2 with text "X" is written as "
				// X".
				for (Int32 i = 0; i < iLevel; ++i)
				{
					stLine = "  " + stLine;
				}
				if (node is SettingDiffNode && node.ChildNodes.Count() == 1)
				{
					stLine = stLine + " Value: " + node.ChildNodes[0].GetString();
				}
				sb.AppendLine(stLine);
			}

			// The level is raised before the children and lowered after them, so sibling nodes
			// share one indent.
			++iLevel;
			if (bDump)
			{
				foreach (_3S.ElreVia.ProjectCompare.IDiffGenericNode cnode in node.ChildNodes)
				{
					DumpDiffNodes(sentinel, cnode, sb, ref iLevel);
				}
			}
			--iLevel;

			return true;
		}

		/// <summary>
		/// Save runs in finally, so it is attempted whether or not assigning the settings throws.
		/// </summary>
		private void HelpAssignProviderSettings(IProviderSettings settings)
		{
			try
			{
				this.ObjectToModify.ProviderSettings = settings;
			}
			finally
			{
				Save(true);
			}
		}
		#endregion

		#region ObjectAccess
		internal IDataSourceObject ObjectToRead
		{
			get
			{
				// Casts the read copy without a null check, so this assumes the object can be
				// read.
				return (IDataSourceObject)GetObjectToRead().Object;
			}
		}

		internal IDataSourceObject ObjectToModify
		{
			get
			{
				// Null when no modify copy can be obtained; GetObjectToModify turns any failure
				// into null.
				IMetaObject mo = GetObjectToModify();
				if (mo != null)
				{
					return (IDataSourceObject)mo.Object;
				}
				return null;
			}
		}
		#endregion

		#region Container Abstraction
		/// <summary>
		/// Tab 0 maps to top-level instances. Tab 1 maps to whichever of its two trees was focused
		/// last. Any other tab maps to None. The getter also stores the result in _pageType, which
		/// FindNodeByPredicate reads afterwards.
		/// </summary>
		internal DataSourceEditorPageType SelectedDataSourceEditorPageType
		{
			get
			{
				DataSourceEditorPageType dsept = DataSourceEditorPageType.None;
				if (_tab.SelectedIndex == 0)
				{
					dsept = DataSourceEditorPageType.TopLevelInstances;
				}
				else if (_tab.SelectedIndex == 1)
				{
					if (_typeMappingControl.LastFocusedEditorPage == DataSourceEditorPageType.MappingTypes)
					{
						dsept = DataSourceEditorPageType.MappingTypes;
					}
					else
					{
						dsept = DataSourceEditorPageType.MappingTypeMembers;
					}
				}
				_pageType = dsept;
				return dsept;
			}
		}

		/// <summary>
		/// The tab indices 0 to 3 follow the order in which InitializeComponent adds the tabs:
		/// instances, type mappings, communication, general. Focus moves between the two trees on
		/// tab 1 only when the other tree was focused last. A value not listed leaves the tab
		/// unchanged.
		/// </summary>
		internal void SelectDataSourceEditorPageType(DataSourceEditorPageType pageType)
		{
			_pageType = pageType;
			switch (pageType)
			{
				case DataSourceEditorPageType.TopLevelInstances:
					_tab.SelectedIndex = 0;
					break;
				case DataSourceEditorPageType.GeneralAndDiagnosis:
					_tab.SelectedIndex = 3;
					break;
				case DataSourceEditorPageType.MappingTypes:
				case DataSourceEditorPageType.MappingTypeMembers:
					if (pageType == DataSourceEditorPageType.MappingTypes)
					{
						if (_typeMappingControl.LastFocusedEditorPage != DataSourceEditorPageType.MappingTypes)
						{
							_typeMappingControl.TypesTreeTableView.Focus();
							_typeMappingControl.LastFocusedEditorPage = DataSourceEditorPageType.MappingTypes;
						}
					}
					else if (pageType == DataSourceEditorPageType.MappingTypeMembers)
					{
						if (_typeMappingControl.LastFocusedEditorPage != DataSourceEditorPageType.MappingTypeMembers)
						{
							_typeMappingControl.MappingsTreeTableView.Focus();
							_typeMappingControl.LastFocusedEditorPage = DataSourceEditorPageType.MappingTypeMembers;
						}
					}
					_tab.SelectedIndex = 1;
					break;
				case DataSourceEditorPageType.Communication:
					_tab.SelectedIndex = 2;
					break;
			}
		}

		internal TreeTableView SelectedTreeTableView
		{
			get
			{
				return TreeTableView(SelectedDataSourceEditorPageType);
			}
		}

		/// <summary>
		/// Returns null for pages without a tree (communication, general, None), so callers must
		/// handle null.
		/// </summary>
		internal TreeTableView TreeTableView(DataSourceEditorPageType type)
		{
			switch (type)
			{
				case DataSourceEditorPageType.TopLevelInstances:
					return this._toplevelMappingInstances.TreeTableView;
				case DataSourceEditorPageType.MappingTypes:
					return this._typeMappingControl.TypesTreeTableView;
				case DataSourceEditorPageType.MappingTypeMembers:
					return this._typeMappingControl.MappingsTreeTableView;
			}
			return null;
		}

		/// <summary>
		/// Returns null for the same pages as TreeTableView.
		/// </summary>
		internal AbstractTreeTableModel TreeTableModel(DataSourceEditorPageType type)
		{
			switch (type)
			{
				case DataSourceEditorPageType.TopLevelInstances:
					return this._toplevelMappingInstances.Model;
				case DataSourceEditorPageType.MappingTypes:
					return this._typeMappingControl.TypesModel;
				case DataSourceEditorPageType.MappingTypeMembers:
					return this._typeMappingControl.MappingsModel;
			}
			return null;
		}

		/// <summary>
		/// Empty placeholder rows are skipped. Each entry records the node's id, the node, and its
		/// index under the model's sentinel.
		/// </summary>
		internal MappingIdentificationAndLocation[] SelectedMappings(TreeTableView ttv)
		{
			List<MappingIdentificationAndLocation> list = new List<MappingIdentificationAndLocation>();
			foreach (TreeTableViewNode ttViewNode in ttv.SelectedNodes)
			{
				IMappingNode node = (IMappingNode)ttv.GetModelNode(ttViewNode);
				if (!node.IsEmpty)
				{
					list.Add(new MappingIdentificationAndLocation(node.MappingId,ttv.Model.Sentinel.GetIndex(node), node));
				}
			}
			return list.ToArray();
		}
		#endregion

		#region IUndoService Abstraction
		internal void BeginCompoundAction(String name)
		{
			_undoMgr.BeginCompoundAction(name);
		}

		internal void EndCompoundAction()
		{
			_undoMgr.EndCompoundAction();
		}
		#endregion IUndoService Abstraction

		#region Private Methods

		/// <summary>
		/// Selects visible nodes from the first onward inside one view update. The last visible
		/// node is left unselected because only nodes with a following visible node are selected.
		/// </summary>
		private void SelectAll()
		{
			TreeTableView ttv = SelectedTreeTableView;
			if (ttv == null)
			{
				return;
			}
			try
			{
				ttv.BeginUpdate();
				for (TreeTableViewNode node = (ttv.Nodes.Count > 0 ? ttv.Nodes[0] : null); node != null; node = node.NextVisibleNode)
				{
					if (node.NextVisibleNode != null)
					{
						node.Selected = true;
					}
				}
			}
			finally
			{
				ttv.EndUpdate();
			}
		}

		/// <summary>
		/// The label shows the provider's dynamic name when the provider supports one, otherwise
		/// the factory name. It is empty when the object no longer exists or no factory matches its
		/// settings.
		/// </summary>
		internal void AdjustProviderName()
		{
			if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _objectGuid))
			{
				IProviderFactory factory = Common.FindProviderFactoryBySettings(ObjectToRead.ProviderSettings);
				if (factory != null)
				{
					IProviderWithDynamicName pwdn = factory.Create() as IProviderWithDynamicName;
					if (pwdn != null)
					{
						_providerInfo.Text = pwdn.GetDynamicName(ObjectToRead.ProviderSettings);
					}
					else
					{
						_providerInfo.Text = factory.Name;
					}
				}
				else
				{
					_providerInfo.Text = String.Empty;
				}
			}
			else
			{
				_providerInfo.Text = String.Empty;
			}
		}

		internal void ReloadOtherControlValues()
		{
			try
			{
				// Raised before the text box is written so the TextChanged handler ignores this
				// change; finally lowers the flag even if reading throws.
				_bDuringReload = true;
				IDataSourceObject dso = GetImplementationObject(false);
				if (dso != null)
				{
					_tbUpdateRateMs.Text = dso.UpdateRate.ToString();
					if (_taskAdjuster == null)
					{
						// Uses _metaObject, which the GetImplementationObject call above has just
						// filled in.
						_taskAdjuster = new DatasourcesTaskAdjuster(_metaObject.ProjectHandle, _metaObject.ObjectGuid, _tbUpdateRateMs, _llUpdateRate);
					}
				}
			}
			finally
			{
				_bDuringReload = false;
			}
		}

		/// <summary>
		/// Suspends both child controls together; EndUpdate must follow in a finally block, as
		/// Undo, Redo and Delete do.
		/// </summary>
		private void BeginUpdate()
		{
			_toplevelMappingInstances.BeginUpdate();
			_typeMappingControl.BeginUpdate();
		}

		private void EndUpdate()
		{
			_toplevelMappingInstances.EndUpdate();
			_typeMappingControl.EndUpdate();
		}

		/// <summary>
		/// Acts only when a modify copy can be obtained, so undo and redo change the modifiable
		/// object. Both child controls stay suspended while the manager replays.
		/// </summary>
		void Undo()
		{
			if (GetObjectToModify() != null)
			{
				try
				{
					Cursor = Cursors.WaitCursor;
					BeginUpdate();
					_undoMgr.Undo();
				}
				finally
				{
					EndUpdate();
					Cursor = Cursors.Default;
				}
			}
		}

		void Redo()
		{
			if (GetObjectToModify() != null)
			{
				try
				{
					Cursor = Cursors.WaitCursor;
					BeginUpdate();
					_undoMgr.Redo();
				}
				finally
				{
					EndUpdate();
					Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Applies the action by calling its Redo and records it only afterwards. If Redo throws,
		/// nothing is added to the history. Redo's result is returned to the caller.
		/// </summary>
		internal object PerformUndoAction(AbstractUndoAction action)
		{
			object o = action.Redo();
			_undoMgr.AddAction(action);
			return o;
		}

		/// <summary>
		/// Records all non-null actions as one unnamed compound action, calling Redo on each first
		/// when bRedo is set. On any failure every non-null action is undone, including ones that
		/// never ran, errors in that rollback are ignored, and the original exception is rethrown.
		/// The compound is closed in every case.
		/// </summary>
		internal void PerformUndoActions(IUndoableAction[] actions, Boolean bRedo)
		{
			try
			{
				this._undoMgr.BeginCompoundAction(String.Empty);
				foreach (IUndoableAction action in actions)
				{
					if (action == null)
					{
						continue;
					}

					if (bRedo)
					{
						action.Redo();
					}
					this._undoMgr.AddAction(action);
				}
			}
			catch
			{
				try
				{
					// restore all actions to their initial state
					foreach (IUndoableAction action in actions)
					{
						if (action == null)
						{
							continue;
						}

						action.Undo();
					}
				}
				catch
				{ }
				throw;
			}
			finally
			{
				this._undoMgr.EndCompoundAction();
			}
		}

		#region Cut, Copy, Paste, Delete
		/// <summary>
		/// More than one selected row is enough. A single selected row counts only if it is
		/// non-empty and top-level, so one selected member row under a parent yields false.
		/// </summary>
		internal Boolean IsAtLeastOneNodeSelected
		{
			get
			{
				TreeTableView ttv = this.SelectedTreeTableView;
				if (ttv == null)
				{
					return false;
				}
				if (ttv.SelectedNodes.Count > 1)
				{
					return true;
				}
				else if (ttv.SelectedNodes.Count == 1)
				{
					IMappingNode mn = ttv.GetModelNode(ttv.SelectedNodes[0]) as IMappingNode;
					return (!mn.IsEmpty && mn.Parent == null);
				}
				return false;
			}
		}

		/// <summary>
		/// Copy runs first so the clipboard holds the rows before Delete removes them through its
		/// own undo action.
		/// </summary>
		internal void Cut()
		{
			this.Copy();
			Delete();
		}

		/// <summary>
		/// Reads the selection on the current page and builds clipboard data for it. It serializes
		/// that data with the binary archive writer using Unicode text and puts the bytes on the
		/// clipboard under the data's keyword. Errors are shown as a message, and the view update
		/// and the cursor are restored in finally.
		/// </summary>
		internal void Copy()
		{
			IDataSourceObject dso = this.GetImplementationObject(false);
			if (dso == null)
			{
				return;
			}

			DataSourceEditorPageType pageType = this.SelectedDataSourceEditorPageType;
			TreeTableView ttv = this.SelectedTreeTableView;
			try
			{
				Cursor = Cursors.WaitCursor;
				ttv.BeginUpdate();
				IClipboardData cd = null;

				MappingIdentificationAndLocation[] mi = this.SelectedMappings(ttv);
				AbstractTreeTableModel att = this.TreeTableModel(pageType);
				switch (pageType)
				{
					case DataSourceEditorPageType.TopLevelInstances:
						List<DataSourceMappingInstanceInformation> miList = new List<DataSourceMappingInstanceInformation>();
						foreach (MappingIdentificationAndLocation mil in mi)
						{
							IMappingInstanceBase mib = dso.Mapping.ToplevelMappings.GetMappingById(mil.MappingId);
							String stUpdateByDefault = null;
							Boolean bUpdateByDefault = false;
							// Each top-level entry carries update-by-default state. A checked row
							// stores its path with true, an unchecked row stores its path with
							// false, and any other state stores a null path.
							if (((MappingNode)mil.MappingNode).UpdateByDefault)
							{
								bUpdateByDefault = true;
								stUpdateByDefault = ((MappingNode)mil.MappingNode).Path;
							}
							else if (((MappingNode)mil.MappingNode).UpdateByDefaultCheckedState == System.Windows.Forms.CheckState.Unchecked)
							{
								stUpdateByDefault = ((MappingNode)mil.MappingNode).Path;
							}
							miList.Add(new DataSourceMappingInstanceInformation(mib, stUpdateByDefault, bUpdateByDefault));
						}
						cd = new ClipboardDataMappingInstance(miList, DataSourceEditorPageType.TopLevelInstances);
						break;
					case DataSourceEditorPageType.MappingTypes:
						List<DataSourceMappingTypeInformation> mtList = new List<DataSourceMappingTypeInformation>();
						foreach (MappingIdentificationAndLocation mil in mi)
						{
							mtList.Add(new DataSourceMappingTypeInformation(dso.Mapping.GetMappingTypeById(mil.MappingId)));
						}
						cd = new ClipboardDataMappingType(mtList);
						break;
					case DataSourceEditorPageType.MappingTypeMembers:
						List<DataSourceMappingInstanceInformation> list = new List<DataSourceMappingInstanceInformation>();
						foreach (MappingIdentificationAndLocation mil in mi)
						{
							IMappingInstanceBase mib = ((MappingInstancesModel)att).Provider.Mapping.GetMappingById(mil.MappingId);
							list.Add(new DataSourceMappingInstanceInformation(mib, String.Empty, false));
						}
						cd = new ClipboardDataMappingInstance(list, DataSourceEditorPageType.MappingTypeMembers);
						break;
				}
				IArchiveWriter aw = APEnvironment.CreateBinaryArchiveWriter();
				MemoryStream ms = new MemoryStream();
				aw.Initialize(ms, System.Text.Encoding.Unicode);
				aw.Save(cd);
				ms.Close();
				Byte[] buffer = ms.GetBuffer();
				// The second argument true keeps the data on the clipboard after the application
				// exits.
				Clipboard.SetDataObject(new DataObject(cd.KeyWord, buffer), true);
			}
			catch (Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message);
			}
			finally
			{
				ttv.EndUpdate();
				this.Cursor = Cursors.Default;
			}
		}

		internal Boolean CanPaste
		{
			get
			{
				try
				{
					// Any clipboard access error counts as nothing to paste.
					return this.OurClipboardFormatPresent || this.StringValueClipboardPresent;
				}
				catch
				{
					return false;
				}
			}
		}

		internal Boolean OurClipboardFormatPresent
		{
			get
			{
				try
				{

					IDataObject iData = Clipboard.GetDataObject();
					if (iData != null)
					{				
						// Native data is recognized when either keyword holds a byte array,
						// whatever the current page.
						if (iData.GetData("DataSourceDataMappingInstance") is Byte[] || iData.GetData("DataSourceDataMappingType") is Byte[])
						{
							return true;
						}
					}
					return false;
				}
				catch
				{
					return false;
				}
			}
		}

		internal Boolean StringValueClipboardPresent
		{
			get
			{
				return (Clipboard.ContainsText());
			}
		}

		/// <summary>
		/// Builds one mapping from clipboard text split on semicolons, as an undo action inserted
		/// at iInsertIndex. For instance pages the fields are local name, mapping type and remote
		/// name, so "a;T;b" maps local a with type T to remote b, and missing fields become empty.
		/// </summary>
		internal void PasteStringClipboardFormat(IDataSourceObject dso, Int32 iInsertIndex, DataSourceEditorPageType pageType)
		{
			String stClipboard = Clipboard.GetText();
			if (String.IsNullOrEmpty(stClipboard))
			{
				return;
			}
			String[] words = stClipboard.Split(new Char[] { ';' });
			AbstractTreeTableModel att = this.TreeTableModel(pageType);
			switch (pageType)
			{
				case DataSourceEditorPageType.TopLevelInstances:
				case DataSourceEditorPageType.MappingTypeMembers:
					IMappingInstanceBase mapping = null;
					MappingInstancesModel mim = (MappingInstancesModel)att;
					IMappingInstancesProvider mtc = mim.Provider;
					if (words.Length != 0)
					{
						if (pageType == DataSourceEditorPageType.TopLevelInstances)
						{
							MapCreateType mct = MapCreateType.MapToExisting;
							mapping = dso.Factory.CreateMappingInstanceToplevel(words.Length > 1 ? words[1] : "", words[0], words.Length > 2 ? words[2] : "", mct, BrowseAccess.ReadWrite, BrowseAccess.ReadWrite);
						}
						else
						{
							mapping = dso.Factory.CreateMappingInstanceMember(words.Length > 1 ? words[1] : "", words[0], words.Length > 2 ? words[2] : "", BrowseAccess.ReadWrite, BrowseAccess.ReadWrite);
						}
						PerformUndoAction(new InsertMappingInstanceUndoAction(this, mtc, mapping, iInsertIndex));
					}
					break;
				case DataSourceEditorPageType.MappingTypes:
					IMappingTypeBase mappingType = null;
					if (words.Length != 0)
					{
						// The type becomes scalar only if every field is a scalar type name. A
						// scalar type takes local and remote from the first two fields. A
						// structured type takes local, name, remote and original remote from the
						// first four, in that order.
						Boolean bScalar = true;
						foreach (String stName in words)
						{
							if (!ScalarClass.IsScalarType(stName))
							{
								bScalar = false;
							}
						}

						if (!bScalar)
						{
							mappingType = dso.Factory.CreateMappingTypeStructured(words.Length > 1 ? words[1] : "", words[0], words.Length > 2 ? words[2] : "", words.Length > 3 ? words[3] : "", MapCreateType.MapToExisting, false);
						}
						else
						{
							mappingType = dso.Factory.CreateMappingTypeScalar(words[0], words.Length > 1 ? words[1] : "");
						}
						PerformUndoAction(new InsertMappingTypeUndoAction(this, mappingType, iInsertIndex));
					}
					break;
			}
		}

		/// <summary>
		/// Returns only the suffix needed to make the name unique, or an empty string if the name
		/// is free. For example, if "_cnt" and "_cnt_1" both exist, the loop tries "_cnt_1" and
		/// then "_cnt_2" and returns "_2".
		/// </summary>
		internal String GetUniqueMappingTypeNameExtension(IDataSourceObject dso, String stMappingName)
		{
			String stNameExtension = String.Empty;
			Int32 nIndex = 1;
			String stTemp = stMappingName;
			while (dso.Mapping.GetMappingTypeByName(stTemp) != null)
			{
				// FENVAVEL-16395: _cnt => _cnt_1; _cnt_1 => _cnt_2
				stNameExtension = String.Format("_{0}", nIndex++);
				stTemp = String.Format("{0}{1}", stMappingName, stNameExtension);
			}
			return stNameExtension;
		}

		internal void PasteOurClipboardFormat(IDataSourceObject dso, Int32 iInsertIndex, DataSourceEditorPageType pageType)
		{
			AbstractTreeTableModel att = this.TreeTableModel(pageType);
			IDataObject iData = Clipboard.GetDataObject();

			String stKeyWord = String.Empty;
			switch (pageType)
			{
				case DataSourceEditorPageType.TopLevelInstances:
					stKeyWord = "DataSourceDataMappingInstance";
					break;
				case DataSourceEditorPageType.MappingTypes:
					stKeyWord = "DataSourceDataMappingType";
					break;
				case DataSourceEditorPageType.MappingTypeMembers:
					stKeyWord = "DataSourceDataMappingInstance";
					break;
			}

			// Text that is not in this editor's own format yields no buffer, and then nothing is
			// pasted.
			Byte[] buffer = iData != null ? iData.GetData(stKeyWord) as Byte[] : null;
			if (buffer != null)
			{
				MemoryStream ms = new MemoryStream(buffer);
				IArchiveReader ar = APEnvironment.CreateBinaryArchiveReader();
				ar.Initialize(ms);

				switch (pageType)
				{
					case DataSourceEditorPageType.TopLevelInstances:
					case DataSourceEditorPageType.MappingTypeMembers:
						ClipboardDataMappingInstance cdmi = ar.Load() as ClipboardDataMappingInstance;
						// Instance data is pasted only onto the page type it was copied from, so
						// top-level rows cannot be pasted among members or the reverse.
						if (cdmi != null && cdmi.StoredInfo != null && cdmi.PageType == pageType)
						{
							DataSourceMappingInstanceInformation[] storedData = new DataSourceMappingInstanceInformation[cdmi.StoredInfo.Count];
							cdmi.StoredInfo.CopyTo(storedData, 0);
							// must be stored in reverse order
							Array.Reverse(storedData);
							MappingInstancesModel mim = (MappingInstancesModel)att;
							IMappingInstancesProvider mtc = mim.Provider;
							foreach (DataSourceMappingInstanceInformation instanceInfo in storedData)
							{
								IMappingInstanceBase mapping = instanceInfo.MappingInstance;
								if (mapping != null)
								{
									if (mapping is IMappingInstanceToplevel)
									{
										// New instances are created through the factory from the
										// stored names, create type and access rights, instead of
										// inserting the deserialized objects.
										mapping = dso.Factory.CreateMappingInstanceToplevel(mapping.MappingTypeName, mapping.LocalVariableName, mapping.RemoteVariableName, ((IMappingInstanceToplevel)mapping).MapCreateType, mapping.AccessRight, mapping.MaximalAccessRight);
									}
									else
									{
										mapping = dso.Factory.CreateMappingInstanceMember(mapping.MappingTypeName, mapping.LocalVariableName, mapping.RemoteVariableName, mapping.AccessRight, mapping.MaximalAccessRight);
									}
									PerformUndoAction(new InsertMappingInstanceUndoAction(this, mtc, mapping, iInsertIndex));
								}
							}
							// restore "update by default" state within ReloadTopLevelInstances
							foreach (DataSourceMappingInstanceInformation instanceInfo in storedData)
							{
								String path = instanceInfo.UpdateByDefaultPath;
								if (!String.IsNullOrEmpty(path))
								{
									// Update-by-default entries are restored by path only after
									// all instances are inserted, so the paths can resolve.
									PerformUndoAction(new ModifyUpdateByDefaultUndoAction(this, mtc, path, instanceInfo.UpdateByDefault));
								}
							}
							// A reload action is recorded last so undo and redo rebuild the
							// top-level tree after these changes.
							PerformUndoAction(new ReloadTopLevelInstancesUndoAction(this, mtc));
						}

						break;
					case DataSourceEditorPageType.MappingTypes:
						ClipboardDataMappingType cdmt = ar.Load() as ClipboardDataMappingType;
						if (cdmt != null && cdmt.StoredInfo != null)
						{
							DataSourceMappingTypeInformation[] storedData = new DataSourceMappingTypeInformation[cdmt.StoredInfo.Count];
							cdmt.StoredInfo.CopyTo(storedData, 0);
							// must be stored in reverse order
							Array.Reverse(storedData);
							foreach (DataSourceMappingTypeInformation typeInfo in storedData)
							{
								IMappingTypeBase mapping = typeInfo.MappingType;
								// The suffix is applied to the name and to the local type in both
								// branches, so "T" pasted next to an existing "T" becomes "T_1".
								String stNameExtension = GetUniqueMappingTypeNameExtension(dso, mapping.Name);
								String stMappingName = mapping.Name + stNameExtension;
								// check if MappingTypeName already available
								if (dso.Mapping.GetMappingTypeById(typeInfo.MappingType.Id) != null)
								{
									// copy
									if (mapping is IMappingTypeStructured)
									{
										IMappingTypeStructured mtsOrg = mapping as IMappingTypeStructured;
										if (mtsOrg is IMappingTypeStructured2 && dso.Factory is IMappingFactory2)
										{
											mapping = ((IMappingFactory2)dso.Factory).CreateMappingTypeStructuredWithBaseType(stMappingName,
																mapping.LocalType + stNameExtension, mapping.RemoteType, mapping.OriginalRemoteType, ((IMappingTypeStructured)mapping).MapCreateType,
																	((IMappingTypeStructured)mapping).MappingTypeNameSet, ((IMappingTypeStructured2)mtsOrg).BaseType);
										}
										else
										{
											mapping = dso.Factory.CreateMappingTypeStructured(stMappingName,
																mapping.LocalType + stNameExtension, mapping.RemoteType, mapping.OriginalRemoteType, ((IMappingTypeStructured)mapping).MapCreateType,
																	((IMappingTypeStructured)mapping).MappingTypeNameSet);
										}
										IMappingTypeStructured mts = mapping as IMappingTypeStructured;
										foreach (IMappingInstanceBase mapInst in mtsOrg.Mappings.Mappings)
										{
											mts.Mappings.AddMapping(dso.Factory.CreateMappingInstanceMember(mapInst.MappingTypeName, mapInst.LocalVariableName, mapInst.RemoteVariableName, mapInst.AccessRight, mapInst.MaximalAccessRight));
										}
									}
									else
									{
										mapping = dso.Factory.CreateMappingTypeScalar(mapping.LocalType, mapping.RemoteType);
									}
								}
								else
								{
									// new one
									mapping.Name = stMappingName;
									mapping.LocalType = mapping.LocalType + stNameExtension;
									mapping.RemoteType = mapping.RemoteType + stNameExtension;
								}
								PerformUndoAction(new InsertMappingTypeUndoAction(this, mapping, iInsertIndex));
							}
						}
						break;
				}
			}
		}

		internal void Paste()
		{
			// Insertion index -1 means no row is focused.
			int nIndex = -1;
			int nColumn;
			IDataSourceObject dso = this.GetImplementationObject(true);
			if (dso == null)
			{
				return;
			}

			DataSourceEditorPageType pageType = this.SelectedDataSourceEditorPageType;
			TreeTableView ttv = this.SelectedTreeTableView;

			TreeTableViewNode ttViewNode = ttv.GetFocusedNode(out nColumn);
			if (ttViewNode != null)
			{
				nIndex = ttViewNode.Index;
			}

			Boolean bNativeFormat = this.OurClipboardFormatPresent;
			Boolean bStringFormat = this.StringValueClipboardPresent;
			if (bNativeFormat || bStringFormat)
			{
				try
				{
					// Native format takes precedence over text. Everything pasted forms one
					// compound undo action named "Paste", closed in finally.
					this._undoMgr.BeginCompoundAction("Paste");
					ttv.BeginUpdate();
					if (bNativeFormat)
					{
						if (nIndex == -1)
						{
							// Native paste without a focused row appends after the last row. Text
							// paste keeps -1 in that case.
							nIndex = ttv.GetNodeCount(false) - 1;
						}
						PasteOurClipboardFormat(dso, nIndex, pageType);
					}
					else if (bStringFormat)
					{
						PasteStringClipboardFormat(dso, nIndex, pageType);
					}
				}
				finally
				{
					ttv.EndUpdate();
					this._undoMgr.EndCompoundAction();
				}
			}
		}

		internal void ReloadToplevelMappingInstances()
		{
			_toplevelMappingInstances.Reload();
		}

		/// <summary>
		/// Needs the modify copy. The selected mappings of the current page are removed through one
		/// undo action. Errors are shown as a message, and both controls resume updating in
		/// finally.
		/// </summary>
		internal void Delete()
		{
			if (this.GetImplementationObject(true) == null)
			{
				return;
			}
			try
			{
				Cursor = Cursors.WaitCursor;

				BeginUpdate();

				DataSourceEditorPageType pageType = this.SelectedDataSourceEditorPageType;
				TreeTableView ttv = this.TreeTableView(pageType);
				AbstractTreeTableModel att = this.TreeTableModel(pageType);
				MappingIdentificationAndLocation[] mi = this.SelectedMappings(ttv);
				switch (pageType)
				{
					case DataSourceEditorPageType.TopLevelInstances:
						PerformUndoAction(new RemoveMappingInstancesUndoAction(this, ((MappingInstancesModel)att).Provider, mi));
						break;
					case DataSourceEditorPageType.MappingTypes:
						PerformUndoAction(new RemoveMappingTypesUndoAction(this, mi));
						break;
					case DataSourceEditorPageType.MappingTypeMembers:
						PerformUndoAction(new RemoveMappingInstancesUndoAction(this, ((MappingInstancesModel)att).Provider, mi));
						break;

				}
				// if elements are removed focus must be set
				if (ttv.Nodes.Count > 0 && ttv.SelectedNodes.Count == 0)
				{
					// focus the last element
					int nIndex = ttv.Nodes.Count - 1;
					ttv.Nodes[nIndex].Selected = true;
					ttv.Nodes[nIndex].Focus(0);
				}
			}
			catch (Exception e)
			{
				APEnvironment.Engine.MessageService.Error(e.Message);
			}
			finally
			{
				EndUpdate();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// True only on the two instance pages when the tree has more than one top-level node.
		/// </summary>
		Boolean CanSelectAll
		{
			get
			{
				DataSourceEditorPageType pageType = this.SelectedDataSourceEditorPageType;
				if (pageType == DataSourceEditorPageType.TopLevelInstances || pageType == DataSourceEditorPageType.MappingTypeMembers)
				{
					TreeTableView ttv = this.TreeTableView(pageType);
					if (ttv != null)
					{
						return (ttv.Nodes.Count > 1);
					}
				}
				return false;
			}
		}
		#endregion

		#region IHasOnlineMode2 members
		internal Boolean IsOnline
		{
			get
			{
				// Online exactly while AdaptOnlineMode keeps a helper whose state is on.
				return (_onlineStateHelper != null && _onlineStateHelper.OnlineState);
			}
		}
		#endregion
	
		#endregion Private Methods
		#region CheckState

		/// <summary>
		/// Two editors are equal when they show the same object in the same project with an equal
		/// online state. GetHashCode XORs the same three values, so it agrees with Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			DataSourceEditor other = obj as DataSourceEditor;
			return other != null && _projectHandle == other._projectHandle && _objectGuid == other._objectGuid && _onlineState.Equals(other._onlineState);
		}

		public override int GetHashCode()
		{
			return _projectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ _onlineState.GetHashCode();
		}
		#endregion CheckState

		#region IView
		#region Control
		public Control Control
		{
			get
			{
				return this;
			}
		}
		#endregion

		#region Panes
		public Control[] Panes
		{
			get
			{
				return new Control[] { this };
			}
		}
		#endregion
		#endregion

		#region IBasicView
		public string Caption
		{
			get
			{
				// FENVAVEL-21982 (some time diffs, when caption is needed immediately)
				return APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid).Name;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.ObjectMgr.GetFullName(_projectHandle, _objectGuid);
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return Icons.DataSourceSmall;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}
		#endregion

		#region ICommandExecutor
		/// <summary>
		/// Cut, paste and delete are disabled while online; copy and select-all stay available.
		/// Undo and redo follow the manager, and any other command is unavailable.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == Guids.EditCut)
			{
				return IsAtLeastOneNodeSelected && !IsOnline;
			}
			else if (commandGuid == Guids.EditCopy)
			{
				return IsAtLeastOneNodeSelected;
			}
			else if (commandGuid == Guids.EditPaste)
			{
				return CanPaste && !IsOnline;
			}
			else if (commandGuid == Guids.EditDelete)
			{
				return IsAtLeastOneNodeSelected && !IsOnline;
			}
			else if (commandGuid == Guids.EditSelectAll)
			{
				return CanSelectAll;
			}
			else if (commandGuid == Guids.EditUndo)
			{
				return _undoMgr.CanUndo;
			}
			else if (commandGuid == Guids.EditRedo)
			{
				return _undoMgr.CanRedo;
			}
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == Guids.EditCut)
			{
				this.Cut();
			}
			else if (commandGuid == Guids.EditCopy)
			{
				this.Copy();
			}
			else if (commandGuid == Guids.EditPaste)
			{
				this.Paste();
			}
			else if (commandGuid == Guids.EditDelete)
			{
				this.Delete();
			}
			else if (commandGuid == Guids.EditSelectAll)
			{
				this.SelectAll();
			}
			else if (commandGuid == Guids.EditUndo)
			{
				Undo();
			}
			else if (commandGuid == Guids.EditRedo)
			{
				Redo();
			}
		}
		#endregion

		#region IEditorView
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Document;
			}
		}

		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Document;
			}
		}

		public int ProjectHandle
		{
			get
			{
				return _projectHandle;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// Stores the identity and immediately caches the read copy.
		/// </summary>
		public void SetObject(int nProjectHandle, System.Guid objectGuid)
		{
			_projectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_metaObject = this.GetObjectToRead();
		}

		/// <summary>
		/// Uses the given meta object as the cache instead of fetching one.
		/// </summary>
		internal void SetObjectInternal(int nProjectHandle, Guid objectGuid, IMetaObject mo)
		{
			_projectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_metaObject = mo;
		}

		/// <summary>
		/// Empties the current object's mapping and adds the given object's mapping types and
		/// top-level instances, the same objects rather than copies. The browse results are copied
		/// too. It then reloads both trees and the communication page. Assumes _metaObject is
		/// already set.
		/// </summary>
		internal void SetDataSourceObject(IDataSourceObject dso)
		{
			IDataSourceObject ods = _metaObject.Object as IDataSourceObject;
			ods.LastBrowseResult = dso.LastBrowseResult;
			ods.LastAdditionalBrowseInfoResult = dso.LastAdditionalBrowseInfoResult;
			ods.Mapping.Clear();
			foreach (IMappingTypeBase mtb in dso.Mapping.MappingTypes)
			{
				ods.Mapping.AddMappingType(mtb);
			}
			foreach (IMappingInstanceBase mib in dso.Mapping.ToplevelMappings.Mappings)
			{
				ods.Mapping.ToplevelMappings.AddMapping(mib);
			}
			_toplevelMappingInstances.Reload();
			_typeMappingControl.Reload();
			this.ReloadCommunicationSettings();
		}

		/// <summary>
		/// Drops the cache and reads the object again. The instance control's load handler runs
		/// first if its model does not exist yet. The order matters: ReloadOtherControlValues needs
		/// _metaObject, which GetObjectToRead has just filled.
		/// </summary>
		public void Reload()
		{
			if (_metaObject != null)
			{
				_metaObject = null;
			}

			GetObjectToRead();

			if (this._toplevelMappingInstances.Model == null)
			{
				this._toplevelMappingInstances.MappingInstancesControl_Load(null, null);
			}

			this._toplevelMappingInstances.Reload();
			this._typeMappingControl.Reload();
			this.ReloadCommunicationSettings();
			this.AdjustProviderName();
			this.ReloadOtherControlValues();
		}

		/// <summary>
		/// Asks the user for update after wrong code- or datetypeGuid
		/// </summary>
		private void AskForUpdate()
		{
			// Does nothing without a matching factory. After a Yes to the prompt it browses
			// without a credentials provider and stores the browse results, and the provider's
			// tasks when supported, on the modify copy; it does not save.
			IProviderFactory factory = Common.FindProviderFactoryBySettings(ObjectToRead.ProviderSettings);
			if (factory != null)
			{
				IProvider provider = factory.Create();
				IProvider2 provider2 = provider as IProvider2;
				string message = Strings.CodeOrDataGuidUpdateMessage;
				PromptChoice buttons = PromptChoice.YesNo;
				PromptResult answer = APEnvironment.Engine.MessageService.Prompt(message, buttons, PromptResult.Yes);
				if (answer != PromptResult.Yes)
				{
					return;
				}
				IDataSourceObject dso = ObjectToModify;
				IDataSourceObject2 dso2 = dso as IDataSourceObject2;
				IDataModelInformation dataModelInfo = null;
				IEnumerable<IAdditionalBrowseInfo> additonalBrowseInfo = null;
				try
				{
					Cursor = Cursors.WaitCursor;
					dataModelInfo = provider.Browse(dso.ProviderSettings, null, _metaObject.ProjectHandle, _metaObject.ObjectGuid);
					var toplevelVariables = dataModelInfo.ToplevelVariables;
					additonalBrowseInfo = provider.AdditionalBrowseInfo;
					if (provider2 != null && dso2 != null)
					{
						dso2.Tasks = provider2.Tasks;
					}
					dso.LastBrowseResult = dataModelInfo;
					dso.LastAdditionalBrowseInfoResult = additonalBrowseInfo;
				}
				finally
				{
					Cursor = Cursors.Default;
				}

			}
		}

		/// <summary>
		/// Lets AskForUpdate be marshalled to the primary thread from the validation thread.
		/// </summary>
		private delegate void VoidDelegate();

		/// <summary>
		/// Error messages compared verbatim against the provider's validation errors.
		/// </summary>
		internal readonly string WRONGCODEORDATAGUID = "WrongCodeOrDataGuid";
		internal readonly string APPLICATIONNOTFOUND = "ApplicationNotFound";

		/// <summary>
		/// Runs on the background thread started by ReloadCommunicationSettings. It validates the
		/// settings with the first-time validation type and, for each reported wrong code or data
		/// guid error, invokes AskForUpdate on the primary thread.
		/// </summary>
		private void CheckDataAndCodeGuid(object providerObject)
		{
			IProviderSettings settings = ObjectToRead.ProviderSettings;
			IEnumerable<IProviderSettingError> settingsErrors;
			if (!((providerObject as IProvider) as IProviderValidateSettings).Validate(settings, _metaObject.ProjectHandle, _metaObject.ObjectGuid, ProviderValidationType.FirstTime, out settingsErrors))
			{
				foreach (IProviderSettingError settingsError in settingsErrors)
				{
					if (settingsError.Message.Equals(WRONGCODEORDATAGUID))
					{
						APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(AskForUpdate), null, true);
					}
				}
			}
		}

		/// <summary>
		/// Validates the settings in compile context. A failure prompts for an update unless one of
		/// the errors reports that the application was not found; a success starts the first-time
		/// check in the background. In both cases the communication tab is refilled with a new,
		/// DPI-adapted settings control hosted by this editor.
		/// </summary>
		private void ReloadCommunicationSettings()
		{
			IProviderSettings settings = ObjectToRead.ProviderSettings;
			IProviderFactory factory = Common.FindProviderFactoryBySettings(settings);
			if (factory != null)
			{
				IProvider provider = factory.Create();
				if (provider is IProviderValidateSettings)
				{
					IEnumerable<IProviderSettingError> settingsErrors;
					if (!(provider as IProviderValidateSettings).Validate(settings, _metaObject.ProjectHandle, _metaObject.ObjectGuid, ProviderValidationType.CompileContext, out settingsErrors))
					{
						Boolean bAskForUpdate = true;
						foreach (IProviderSettingError settingsError in settingsErrors)
						{
							if (settingsError.Message.Equals(APPLICATIONNOTFOUND))
							{
								// no error with application guid
								bAskForUpdate = false;
							}
						}
						if (bAskForUpdate)
						{
							APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(AskForUpdate), null, true);
						}
					}
					else
					{
						_checkDataAndCodeGuidThread = new Thread(CheckDataAndCodeGuid);
						_checkDataAndCodeGuidThread.Start(provider);
					}
				}
				_providerSettingsControl = provider.CreateSettingsControl();
				APEnvironment.DpiAdapter.AdaptControl(_providerSettingsControl.Control);
				_providerSettingsControl.Initialize(new EditorProviderSettingsControlHost(this));
				_providerSettingsControl.Reload();
				_providerSettingsControl.Control.Dock = DockStyle.Fill;
				// The tab's Tag keeps the current settings control, and the old control is removed
				// from the tab before the new one is added.
				this._tabCommunication.Tag = _providerSettingsControl;
				this._tabCommunication.Controls.Clear();
				this._tabCommunication.Controls.Add(_providerSettingsControl.Control);
			}
		}

		/// <summary>
		/// Acts only when the cached object is the modify copy. Unused update-by-default entries
		/// are pruned when the object supports it, the object is handed to the object manager with
		/// the commit flag, and the cache is cleared.
		/// </summary>
		public void Save(bool bCommit)
		{
			if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
			{
				IDataSourceObject3 dataSourceObject3 = _metaObject.Object as IDataSourceObject3;
				if (dataSourceObject3 != null)
				{
					dataSourceObject3.RemoveUnusedUpdateByDefaultEntries();
				}

				APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);

				_metaObject = null;
			}
		}

		/// <summary>
		/// Fetches the read copy only when nothing is cached; a cached modify copy is returned as
		/// it is.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			if (_metaObject == null)
			{
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid);
			}

			return _metaObject;
		}

		/// <summary>
		/// Reuses the cache if it is already modifiable, otherwise replaces it with a modify copy.
		/// Any exception yields null and leaves the cache unchanged.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					return _metaObject;
				}
				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_projectHandle, _objectGuid);
				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Picks the read or modify copy and returns its data source object, or null when none is
		/// available.
		/// </summary>
		public IDataSourceObject GetImplementationObject(bool bToModify)
		{
			IMetaObject mo = null;
			if (bToModify)
			{
				mo = GetObjectToModify();
			}
			else
			{
				mo = GetObjectToRead();
			}
			if (mo != null)
			{
				return (IDataSourceObject)mo.Object;
			}
			return null;
		}
		#endregion

		#region IEditor based FindReplaceService
		IEditor IEditorView.Editor
		{
			get
			{
				return this;
			}
		}

		public void Mark(long nPosition, Int32 nLength, Object tag)
		{
		}

		public void UnmarkAll(Object tag)
		{
		}

		/// <summary>
		/// Gets the position of the mapping node.
		/// </summary>
		/// <param name="posInfo">The MappingPositionInfo is needed to know the column index.</param>
		/// <returns>The column index of the mapping nodes.</returns>
		private Int32 GetColumnPosition(MappingPositionInfo posInfo, DataSourceEditorPageType pageType)
		{
			// Converts a position kind into a tree column index; kinds not listed give column 0.
			// On the member page, positive indices are shifted down by 2. For example, instance
			// column 5 becomes member column 3, and SetColumnPosition maps 3 back to 5.
			Int32 iResult = 0;
			if (pageType == DataSourceEditorPageType.MappingTypes)
			{
				switch (posInfo)
				{
					case MappingPositionInfo.LocalName:
						iResult = (int)MappingTypesModel.Column.LocalName;
						break;
					case MappingPositionInfo.CreateType:
						iResult = (int)MappingTypesModel.Column.MapCreateType;
						break;
					case MappingPositionInfo.MappingName:
						iResult = (int)MappingTypesModel.Column.Name;
						break;
					case MappingPositionInfo.RemoteName:
						iResult = (int)MappingTypesModel.Column.RemoteName;
						break;
					default:
						iResult = 0;
						break;
				}
			}
			else
			{
				switch (posInfo)
				{
					case MappingPositionInfo.LocalName:
						iResult = (int)MappingInstancesModel.Column.LocalName;
						break;
					case MappingPositionInfo.AccessRight:
						iResult = (int)MappingInstancesModel.Column.AccessRight;
						break;
					case MappingPositionInfo.UpdateByDefault:
						iResult = (int)MappingInstancesModel.Column.UpdateByDefault;
						break;
					case MappingPositionInfo.CreateType:
						iResult = (int)MappingInstancesModel.Column.MapCreateType;
						break;
					case MappingPositionInfo.MappingName:
						iResult = (int)MappingInstancesModel.Column.MappingType;
						break;
					case MappingPositionInfo.RemoteName:
						iResult = (int)MappingInstancesModel.Column.RemoteName;
						break;
					default:
						iResult = 0;
						break;
				}
				if (pageType == DataSourceEditorPageType.MappingTypeMembers && iResult > 0)
				{
					// skip Lock column and Access rights
					iResult = iResult - 2;
				}
			}

			return iResult;
		}

		/// <summary>
		/// Sets the position of the mapping node
		/// </summary>
		private MappingPositionInfo SetColumnPosition(int iColumn, DataSourceEditorPageType pageType)
		{
			// The inverse of GetColumnPosition. A column with no position kind throws
			// ArgumentException, and GetSourcePositionInfo passes that to its callers.
			MappingPositionInfo mpi = MappingPositionInfo.LocalName;
			if (pageType == DataSourceEditorPageType.MappingTypes)
			{
				switch ((MappingTypesModel.Column)iColumn)
				{
					case MappingTypesModel.Column.LocalName:
						mpi = MappingPositionInfo.LocalName;
						break;
					case MappingTypesModel.Column.MapCreateType:
						mpi = MappingPositionInfo.CreateType;
						break;
					case MappingTypesModel.Column.Name:
						mpi = MappingPositionInfo.MappingName;
						break;
					case MappingTypesModel.Column.RemoteName:
						mpi = MappingPositionInfo.RemoteName;
						break;
					default:
						throw new ArgumentException("The mapping type editor has not this column");
				}
			}
			else
			{
				MappingInstancesModel.Column col = (MappingInstancesModel.Column)iColumn;
				if (pageType == DataSourceEditorPageType.MappingTypeMembers && iColumn > 1)
				{
					// skip Lock column and Access rights
					col = (MappingInstancesModel.Column)(iColumn + 2);
				}
				switch ((MappingInstancesModel.Column)col)
				{
					case MappingInstancesModel.Column.LocalName:
						mpi = MappingPositionInfo.LocalName;
						break;
					case MappingInstancesModel.Column.AccessRight:
						mpi = MappingPositionInfo.AccessRight;
						break;
					case MappingInstancesModel.Column.UpdateByDefault:
						mpi = MappingPositionInfo.UpdateByDefault;
						break;
					case MappingInstancesModel.Column.MapCreateType:
						mpi = MappingPositionInfo.CreateType;
						break;
					case MappingInstancesModel.Column.MappingType:
						mpi = MappingPositionInfo.MappingName;
						break;
					case MappingInstancesModel.Column.RemoteName:
						mpi = MappingPositionInfo.RemoteName;
						break;
					default:
						throw new ArgumentException("The mapping instances editor has not this column");
				}
			}

			return mpi;
		}

		/// <summary>
		/// A position packs a long offset, which identifies the page, mapping and position kind,
		/// with a short offset, which is the character index inside the cell. Select switches to
		/// that page, finds the mapping's node and focuses the matching column. With a length it
		/// selects that text range; without one it only scrolls the column into view.
		/// </summary>
		public void Select(long nPosition, int nLength)
		{
			long longOffset;
			Int16 shortOffset;
			PositionHelper.SplitPosition(nPosition, out longOffset, out shortOffset);
			IDataSourceObject dso = this.GetImplementationObject(false);
			DataSourcesObject.ISourcePositionInfo spi = dso.SourcePositionHelper.GetPositionInfo(longOffset);

			this.SelectDataSourceEditorPageType(spi.DataSourceEditorPageType);

			// Communication positions are forwarded to the settings control if it handles
			// positions, and ignored otherwise.
			if (spi.DataSourceEditorPageType == DataSourceEditorPageType.Communication)
			{
				(this._providerSettingsControl as IProviderSettingsControlWithPositionHandling)?.Select(nPosition, nLength);
				return;
			}

			TreeTableView ttv = TreeTableView(spi.DataSourceEditorPageType);
			if (ttv == null)
			{
				// no treetable in page
				return;
			}
			// first deselect all nodes
			ttv.DeselectAll();

			// _pageType is set explicitly because FindNodeBySourcePosition searches the model for
			// that page.
			if (this._pageType != spi.DataSourceEditorPageType)
			{
				this._pageType = spi.DataSourceEditorPageType;
			}

			// search node with this postion
			ITreeTableNode node = FindNodeBySourcePosition(spi);
			if (node != null)
			{
				TreeTableViewNode viewNode = ttv.GetViewNode(node);
				if (viewNode != null)
				{
					int columnIndex = GetColumnPosition(spi.MappingDetails, spi.DataSourceEditorPageType);
					int iColumnOffset = shortOffset;
					viewNode.Selected = true;
					viewNode.Focus(columnIndex, true);

					if (nLength > 0)
					{
						// select the text in this node
						ttv.SetEditPositionOffset(viewNode, columnIndex, ControlPositionHelper.CombinePosition(iColumnOffset, nLength), false);
					}
					else
					{
						viewNode.EnsureVisible(columnIndex);
					}
				}
			}
		}

		/// <summary>
		/// Own method for calls within one function instead of multiple calls of GetSourcePosition, GetEditPositionOffset and others.
		/// </summary>
		/// <returns>A DataSourcesObject.ISourcePositionInfo object</returns>
		private DataSourcesObject.ISourcePositionInfo GetSourcePositionInfo(out TreeTableView ttv, out TreeTableViewNode ttn, out Int32 iColumn, out Boolean bSetLength, out String stMappingTypeName)
		{
			// Describes the focused cell of the current page as a position. It returns null only
			// when the page has no tree. A negative focused column counts as column 0. bSetLength
			// becomes true only when the focused node is a mapping or mapping type node, and only
			// then are the id, position kind and type name set.
			IDataSourceObject dso = this.GetImplementationObject(false);
			ISourcePositionInfo spiCurrent = dso.SourcePositionHelper.CreateNewPositionInfo();
			DataSourceEditorPageType dsept = this.SelectedDataSourceEditorPageType;
			spiCurrent.DataSourceEditorPageType = dsept;
			bSetLength = false;
			ttv = this.SelectedTreeTableView;
			ttn = null;
			iColumn = -1;
			stMappingTypeName = String.Empty;
			if (ttv == null)
			{
				// no treetable in page
				return null;
			}
			else
			{
				ttn = ttv.GetFocusedNode(out iColumn);
				if (ttn != null)
				{
					if (iColumn < 0)
					{
						iColumn = 0;
					}
					switch (dsept)
					{
						case DataSourceEditorPageType.TopLevelInstances:
						case DataSourceEditorPageType.MappingTypeMembers:
							MappingNode node = ttv.GetModelNode(ttn) as MappingNode;
							if (node != null)
							{
								spiCurrent.MappingId = node.MappingId;
								spiCurrent.MappingDetails = SetColumnPosition(iColumn, dsept);
								stMappingTypeName = node.MappingType;
								bSetLength = true;
							}
							break;
						case DataSourceEditorPageType.MappingTypes:
							IMappingTypeNode mtn = ttv.GetModelNode(ttn) as IMappingTypeNode;
							if (mtn != null)
							{
								spiCurrent.MappingId = mtn.MappingId;
								spiCurrent.MappingDetails = SetColumnPosition(iColumn, dsept);
								stMappingTypeName = mtn.MappingType;
								bSetLength = true;
							}
							break;
					}
				}
			}

			return spiCurrent;
		}

		/// <summary>
		/// Reports -1 and length 0 when there is no tree. With a focused mapping cell, the editor's
		/// edit offset supplies the character offset, which is packed into the position, and the
		/// selection length.
		/// </summary>
		public void GetSelection(out Int64 nPosition, out Int32 nLength)
		{
			nPosition = -1;
			nLength = 0;

			TreeTableView ttv;
			TreeTableViewNode ttn;
			Int32 iColumn = 0;
			Boolean bSetLength;
			String stMappingTypeName;

			DataSourcesObject.ISourcePositionInfo spi = this.GetSourcePositionInfo(out ttv, out ttn, out iColumn, out bSetLength, out stMappingTypeName);
			if (spi != null)
			{
				nPosition = spi.GetSourcePosition();
			}

			if (bSetLength && ttv != null && ttn != null)
			{
				Int64 lOffset = ttv.GetEditPositionOffset(ttn, iColumn);
				Int32 iColumnOffset = 0;
				ControlPositionHelper.SplitPosition(lOffset, out iColumnOffset, out nLength);
				nPosition = PositionHelper.CombinePosition(nPosition, (short)iColumnOffset);
			}
		}

		/// <summary>
		/// Treats every pair of positions as equal.
		/// </summary>
		public int ComparePositions(long nPosition1, long nPosition2)
		{
			return 0;
		}

		#region UndoableEdit
		/// <summary>
		/// Decodes the position and edits a clone of the addressed instance or type. It splices the
		/// replacement into the local name, mapping type name or remote name at the character
		/// offset and writes the result into the tree node. The change is applied through a modify
		/// undo action. For example, local name "abcVar" with offset 3, length 3 and replacement
		/// "Value" becomes "abcValue". Returns false when the mapping or its node is not found.
		/// </summary>
		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			long longOffset;
			Int16 shortOffset;
			PositionHelper.SplitPosition(nPosition, out longOffset, out shortOffset);
			IDataSourceObject dso = this.GetImplementationObject(false);
			DataSourcesObject.ISourcePositionInfo spi = dso.SourcePositionHelper.GetPositionInfo(longOffset);

			AbstractUndoAction action = null;
			DataSourceEditorPageType dsept = this.SelectedDataSourceEditorPageType;

			if (spi.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances || spi.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypeMembers)
			{
				// search for the mapping instance
				IMappingInstanceBase mapInst = null;
				if (spi.DataSourceEditorPageType == DataSourceEditorPageType.TopLevelInstances)
				{
					mapInst = dso.Mapping.ToplevelMappings.GetMappingById(spi.MappingId);
				}
				else
				{
					// Member instances are found by id across all mapping types, not only the
					// top-level list.
					mapInst = Common.FindMappingTypeMember(dso.Mapping, spi.MappingId);
				}

				if (mapInst != null)
				{
					// The live model object stays untouched here; the undo action carries the
					// change.
					mapInst = ((ICloneable)mapInst).Clone() as IMappingInstanceBase;

					String stTemp = String.Empty;
					// get string to modify
					switch (spi.MappingDetails)
					{
						case MappingPositionInfo.LocalName:
							stTemp = mapInst.LocalVariableName;
							break;
						case MappingPositionInfo.MappingName:
							stTemp = mapInst.MappingTypeName;
							break;
						case MappingPositionInfo.RemoteName:
							stTemp = mapInst.RemoteVariableName;
							break;
					}

					stTemp = stTemp.Remove(shortOffset, nLength);
					stTemp = stTemp.Insert(shortOffset, stReplacement);

					// set the string to the mapping instance
					switch (spi.MappingDetails)
					{
						case MappingPositionInfo.LocalName:
							mapInst.LocalVariableName = stTemp;
							break;
						case MappingPositionInfo.MappingName:
							mapInst.MappingTypeName = stTemp;
							break;
						case MappingPositionInfo.RemoteName:
							mapInst.RemoteVariableName = stTemp;
							break;
					}

					AbstractTreeTableModel treeTableModel = this.TreeTableModel(dsept);
					IMappingInstancesProvider mtc = ((MappingInstancesModel)treeTableModel).Provider;


					IMappingInstanceNode mappingNodeBase = this.FindNodeBySourcePosition(spi) as IMappingInstanceNode;
					// needed to get the node tree completely, because it is important for some of the mapping instance columns
					if (mappingNodeBase != null)
					{
						VariablesTreeBuildingInfo info = new VariablesTreeBuildingInfo(mtc.Mapping, mtc.AllMappingTypes);
						mappingNodeBase.AssignByMapping(mapInst, info);

						action = new ModifyMappingInstanceUndoAction(this, mtc, mappingNodeBase);
					}
				}
			}
			else if (spi.DataSourceEditorPageType == DataSourceEditorPageType.MappingTypes)
			{
				// search for the mapping type
				IMappingTypeBase mapType = dso.Mapping.GetMappingTypeById(spi.MappingId);

				if (mapType != null)
				{
					mapType = ((ICloneable)mapType).Clone() as IMappingTypeBase;

					String stTemp = String.Empty;
					// get string to modify
					switch (spi.MappingDetails)
					{
						case MappingPositionInfo.LocalName:
							stTemp = mapType.LocalType;
							break;
						case MappingPositionInfo.MappingName:
							stTemp = mapType.Name;
							break;
						case MappingPositionInfo.RemoteName:
							stTemp = mapType.RemoteType;
							break;
					}

					stTemp = stTemp.Remove(shortOffset, nLength);
					stTemp = stTemp.Insert(shortOffset, stReplacement);

					// set the string to the mapping type
					switch (spi.MappingDetails)
					{
						case MappingPositionInfo.LocalName:
							mapType.LocalType = stTemp;
							break;
						case MappingPositionInfo.MappingName:
							mapType.Name = stTemp;
							break;
						case MappingPositionInfo.RemoteName:
							mapType.RemoteType = stTemp;
							break;
					}

					AbstractTreeTableModel treeTableModel = this.TreeTableModel(dsept);


					IMappingTypeNode mappingNodeBase = this.FindNodeBySourcePosition(spi) as IMappingTypeNode;
					if (mappingNodeBase != null)
					{
						mappingNodeBase.AssignByMapping(mapType);
						action = new ModifyMappingTypeUndoAction(this, mappingNodeBase, true);
					}
				}
			}
			if (action != null)
			{
				PerformUndoAction(action);
				return true;
			}
			return false;
		}
		#endregion
		#endregion

		#region IHasOnlineMode2 members
		protected override void OnHandleCreated(System.EventArgs e)
		{
			// The download subscription lives as long as the window handle. OnHandleDestroyed
			// removes it with an equal delegate, which matches by target and method.
			base.OnHandleCreated(e);
			APEnvironment.OnlineMgr.AfterApplicationDownload += new AfterApplicationDownloadEventHandler(OnAfterApplicationDownload);
		}

		protected override void OnHandleDestroyed(System.EventArgs e)
		{
			base.OnHandleDestroyed(e);
			// The task adjuster is released with the handle, and ReloadOtherControlValues creates
			// a new one on the next reload.
			if (_taskAdjuster != null)
			{
				_taskAdjuster.Dispose();
			}
			_taskAdjuster = null;
			APEnvironment.OnlineMgr.AfterApplicationDownload -= new AfterApplicationDownloadEventHandler(OnAfterApplicationDownload);

		}

		private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
		{
			// Re-checks the online state after any application download.
			this.AdaptOnlineMode(true);
		}

		private Guid GetOnlineAppGuid()
		{
			return Common.GetApplicationGuid(this.ProjectHandle, this.ObjectGuid);
		}

		public OnlineState OnlineState
		{
			get
			{
				return _onlineState;
			}
			set
			{
				// A state naming another application is ignored silently. An empty application
				// guid is accepted and ends online mode in AdaptOnlineMode.
				if (value.OnlineApplication == Guid.Empty || this.GetOnlineAppGuid() == value.OnlineApplication)
				{

					_onlineState = value;
					this.AdaptOnlineMode(false);

					APEnvironment.Engine.Frame.UpdateCaption(this);
				}
			}
		}

		/// <summary>
		/// Online mode starts only when this object has an application guid, the accepted state
		/// targets that application and the application is online. The helper then watches this
		/// data source's runtime entry. Otherwise the helper is turned off and the labels are
		/// cleared. In both cases the editability of the tabs, the browse button and the three tree
		/// models is set from the result. Exceptions are swallowed.
		/// </summary>
		private void AdaptOnlineMode(bool bReconnect)
		{
			try
			{
				ApplicationState applicationState = default(ApplicationState);
				Guid appGuid = GetOnlineAppGuid();
				if (appGuid != Guid.Empty && _onlineState.OnlineApplication == appGuid && Common.IsApplicationOnline(appGuid, ref applicationState))
				{
					// get all meta objects of this application and find the datasource object with its selected one
					IMetaObjectStub moApp = APEnvironment.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, this.ObjectGuid);
					// The data sources are the siblings under the parent of this object.
					IMetaObjectStub moDsRoot = APEnvironment.ObjectMgr.GetMetaObjectStub(this.ProjectHandle, moApp.ParentObjectGuid);
					List<IMetaObjectStub> moDsList = new List<IMetaObjectStub>();
					foreach (Guid guid in moDsRoot.SubObjectGuids)
					{
						IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(moDsRoot.ProjectHandle, guid);
						if (typeof(IDataSourceObject).IsAssignableFrom(mo.ObjectType))
						{
							moDsList.Add(mo);
						}
					}
					// must be sorted for get same index as the engine
					moDsList.Sort((IMetaObjectStub left, IMetaObjectStub right) =>
						{
							return String.Compare(left.Name, right.Name, true);
						});

					// Sibling data sources are sorted by name, ignoring case, and this object's
					// position in that order is the index. For example, siblings "b", "A", "c"
					// sort to A, b, c, so "b" gets index 1.
					int iSubObjectIndex = 0;
					foreach (IMetaObjectStub mo in moDsList)
					{
						if (mo.ObjectGuid == this.ObjectGuid)
						{
							break;
						}
						++iSubObjectIndex;
					}
					this._onlineStateHelper = new OnlineStateHelper(this, appGuid, iSubObjectIndex, _stateLabel, _errorLabel);
					this._onlineStateHelper.OnlineState = true;
				}
				else
				{
					if (_onlineStateHelper != null)
					{
						this._onlineStateHelper.OnlineState = false;
					}
					this._onlineStateHelper = null;

					// remove state and error texts
					this._stateLabel.Text = "";
					this._errorLabel.Text = "";
				}

				// adapt the controls
				Boolean bIsOnline = this.IsOnline;
				foreach (TabPage page in _tab.TabPages)
				{
					if (page == this._tabGeneral || page == this._tabCommunication)
					{
						page.Enabled = !bIsOnline;
					}
				}
				this.browse11ToolStripMenuItem.Enabled = !bIsOnline;

				MappingInstancesModel mpim = this.TreeTableModel(DataSourceEditorPageType.TopLevelInstances) as MappingInstancesModel;
				if (mpim != null)
				{
					mpim.ReadOnly = bIsOnline;
				}
				MappingTypesModel mtm = this.TreeTableModel(DataSourceEditorPageType.MappingTypes) as MappingTypesModel;
				if (mtm != null)
				{
					mtm.ReadOnly = bIsOnline;
				}
				MappingInstancesModel mphm = this.TreeTableModel(DataSourceEditorPageType.MappingTypeMembers) as MappingInstancesModel;
				if (mphm != null)
				{
					mphm.ReadOnly = bIsOnline;
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region IBrowseDataSourceClient region
		/// <summary>
		/// Looks up the node for a position by mapping id among the top-level rows of the page's
		/// model. If a member is not found, its owning type is focused in the types tree so the
		/// members tree shows that type's members, and the search runs again. Returns null if
		/// nothing is found.
		/// </summary>
		private ITreeTableNode FindNodeBySourcePosition(DataSourcesObject.ISourcePositionInfo spi)
		{
			DataSourceEditorPageType dsept = spi.DataSourceEditorPageType;
			switch (dsept)
			{
				case DataSourceEditorPageType.TopLevelInstances:
				case DataSourceEditorPageType.MappingTypeMembers:
					ITreeTableNode node = this.FindNodeByPredicate((MappingNode currentNode) =>
					{
						return currentNode.MappingId == spi.MappingId;
					});
					if (node != null)
					{
						return node;
					}
					else if (dsept == DataSourceEditorPageType.MappingTypeMembers)
					{
						// mapping type may available but not at top level, so search in mapping types
						IDataSourceObject dso = this.GetImplementationObject(false);
						IMappingTypeBase mapType = Common.FindMappingTypeOfMemberId(dso.Mapping, spi.MappingId);
						ITreeTableNode nodetype = null;
						if (mapType != null)
						{
							nodetype = this.FindNodeByPredicate((IMappingTypeNode currentNode) =>
							{
								return mapType.Id == currentNode.MappingId;
							});
						}
						if (nodetype != null)
						{
							TreeTableView ttv = this.TreeTableView(DataSourceEditorPageType.MappingTypes);
							// deselect all selected nodes, because only one can be expanded and some tree-supervising is done when one node is selected
							ttv.DeselectAll();
							TreeTableViewNode ttvn = ttv.GetViewNode(nodetype);
							if (ttvn != null)
							{
								ttvn.Focus(0, true);
								ttvn.Selected = true;
							}
						}

						// again in mapping types
						node = this.FindNodeByPredicate((MappingNode currentNode) =>
						{
							return currentNode.MappingId == spi.MappingId;
						});
						if (node != null)
						{
							return node;
						}
					}
					break;
				case DataSourceEditorPageType.MappingTypes:
					ITreeTableNode node2 = this.FindNodeByPredicate((IMappingTypeNode currentNode) =>
					{
						return spi.MappingId == currentNode.MappingId;
					});
					if (node2 != null)
					{
						return node2;
					}

					break;
			}

			return null;
		}

		/// <summary>
		/// Checks only the direct children of the sentinel in the model for _pageType and returns
		/// the first match, so nested rows are never found.
		/// </summary>
		private ITreeTableNode FindNodeByPredicate(Predicate<MappingNode> predicate)
		{
			AbstractTreeTableModel treeTableModel = this.TreeTableModel(this._pageType);
			for (Int32 index = 0; index < treeTableModel.Sentinel.ChildCount; ++index)
			{
				MappingNode child = treeTableModel.Sentinel.GetChild(index) as MappingNode;
				if (child != null)
				{
					if (predicate(child))
					{
						return child;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Always searches the mapping types model, whatever page is current.
		/// </summary>
		private ITreeTableNode FindNodeByPredicate(Predicate<IMappingTypeNode> predicate)
		{
			AbstractTreeTableModel treeTableModel = this.TreeTableModel(DataSourceEditorPageType.MappingTypes);
			for (Int32 index = 0; index < treeTableModel.Sentinel.ChildCount; ++index)
			{
				IMappingTypeNode child = treeTableModel.Sentinel.GetChild(index) as IMappingTypeNode;
				if (child != null)
				{
					if (predicate(child))
					{
						return child;
					}
				}
			}
			return null;
		}
		#endregion IBrowseDataSourceClient region

		#region toolStrip1 region
		private void browse11ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The toolbar button runs the interactive browse, which shows the dialog and saves on
			// confirmation.
			this.HelpBrowseClicked();
		}
		#endregion toolStrip1 region


		public bool NotifyOnly()
		{
			return true;
		}
		/// <summary>
		/// Proposes this object's application as the online target only when the object belongs to
		/// the primary project and the application is online; otherwise it proposes an empty state.
		/// With no primary project the handle check fails against -1. Always returns true, and
		/// throws on null uiServices.
		/// </summary>
		public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
		{
			if (uiServices == null)
			{
				throw new ArgumentNullException("uiServices");
			}
			
			int primaryProject = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
			ApplicationState applicationState = default(ApplicationState);
			Guid appGuid = GetOnlineAppGuid();
			if (appGuid != Guid.Empty && 
				this.ProjectHandle == primaryProject &&
				Common.IsApplicationOnline(appGuid, ref applicationState))
			{
				onlineState = new OnlineState() { OnlineApplication = appGuid, InstancePath = null };
			}
			else
			{
				onlineState = new OnlineState() { OnlineApplication = Guid.Empty, InstancePath = null };
			}
			return true;
		}

		/// <summary>
		/// Outside a reload, a valid text is written straight to the modify copy without an undo
		/// action. Text that does not parse as an unsigned 32-bit number, such as "", "-5" or
		/// "abc", only shows an error and leaves the stored rate unchanged. For example, "100"
		/// stores 100 and clears the error.
		/// </summary>
		private void _tbUpdateRateMs_TextChanged(object sender, EventArgs e)
		{
			if (!_bDuringReload)
			{
				IDataSourceObject dso = GetImplementationObject(true);
				if (dso == null)
				{
					return;
				}
				uint buffer = 0;
				try
				{
					buffer = UInt32.Parse(_tbUpdateRateMs.Text);
					_errorProviderUpdateRate.SetError(_tbUpdateRateMs, null);
					dso.UpdateRate = buffer;
				}
				catch
				{
					_errorProviderUpdateRate.SetError(_tbUpdateRateMs, Strings.InvalidUpdateRateValue);
				}
			}
		}
	}
}
#endregion

#region DataSourceEditorDisplay
namespace PELTELOR.ElreVia.DataSourcesEditor {
	partial class DataSourceEditor {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The container disposes the components registered with it, such as the update-rate
			// error provider.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceEditor));
			this._tabGeneral = new System.Windows.Forms.TabPage();
			this._panelGeneralAndDiagnosis = new System.Windows.Forms.Panel();
			this._gbUpdateConfiguration = new System.Windows.Forms.GroupBox();
			this._llUpdateRate = new System.Windows.Forms.LinkLabel();
			this._tbUpdateRateMs = new System.Windows.Forms.TextBox();
			this._lbUpdaterate = new System.Windows.Forms.Label();
			this._gbGeneralAndDiagnosis = new System.Windows.Forms.GroupBox();
			this._errorLabel = new System.Windows.Forms.Label();
			this._stateLabel = new System.Windows.Forms.Label();
			this._lbErrorInformation = new System.Windows.Forms.Label();
			this._lbConnectionState = new System.Windows.Forms.Label();
			this._tabCommunication = new System.Windows.Forms.TabPage();
			this.label1 = new System.Windows.Forms.Label();
			this._tabTypeMappings = new System.Windows.Forms.TabPage();
			this._typeMappingControl = new PELTELOR.ElreVia.DataSourcesEditor.TypeMappingControl();
			this._tabInstances = new System.Windows.Forms.TabPage();
			this._toplevelMappingInstances = new PELTELOR.ElreVia.DataSourcesEditor.MappingInstancesControl();
			this.menuStrip1 = new System.Windows.Forms.ToolStrip();
			this.browse11ToolStripMenuItem = new System.Windows.Forms.ToolStripDropDownButton();
			this._tab = new System.Windows.Forms.TabControl();
			this._mainSplitContainer = new System.Windows.Forms.SplitContainer();
			this._providerInfo = new System.Windows.Forms.Label();
			this._errorProviderUpdateRate = new System.Windows.Forms.ErrorProvider(this.components);
			this._tabGeneral.SuspendLayout();
			this._panelGeneralAndDiagnosis.SuspendLayout();
			this._gbUpdateConfiguration.SuspendLayout();
			this._gbGeneralAndDiagnosis.SuspendLayout();
			this._tabCommunication.SuspendLayout();
			this._tabTypeMappings.SuspendLayout();
			this._tabInstances.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this._tab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._mainSplitContainer)).BeginInit();
			this._mainSplitContainer.Panel1.SuspendLayout();
			this._mainSplitContainer.Panel2.SuspendLayout();
			this._mainSplitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProviderUpdateRate)).BeginInit();
			this.SuspendLayout();
			// 
			// _tabGeneral
			// 
			this._tabGeneral.Controls.Add(this._panelGeneralAndDiagnosis);
			resources.ApplyResources(this._tabGeneral, "_tabGeneral");
			this._tabGeneral.Name = "_tabGeneral";
			this._tabGeneral.UseVisualStyleBackColor = true;
			// 
			// _panelGeneralAndDiagnosis
			// 
			this._panelGeneralAndDiagnosis.Controls.Add(this._gbUpdateConfiguration);
			this._panelGeneralAndDiagnosis.Controls.Add(this._gbGeneralAndDiagnosis);
			resources.ApplyResources(this._panelGeneralAndDiagnosis, "_panelGeneralAndDiagnosis");
			this._panelGeneralAndDiagnosis.Name = "_panelGeneralAndDiagnosis";
			// 
			// _gbUpdateConfiguration
			// 
			this._gbUpdateConfiguration.Controls.Add(this._llUpdateRate);
			this._gbUpdateConfiguration.Controls.Add(this._tbUpdateRateMs);
			this._gbUpdateConfiguration.Controls.Add(this._lbUpdaterate);
			resources.ApplyResources(this._gbUpdateConfiguration, "_gbUpdateConfiguration");
			this._gbUpdateConfiguration.Name = "_gbUpdateConfiguration";
			this._gbUpdateConfiguration.TabStop = false;
			// 
			// _llUpdateRate
			// 
			resources.ApplyResources(this._llUpdateRate, "_llUpdateRate");
			this._llUpdateRate.Name = "_llUpdateRate";
			this._llUpdateRate.TabStop = true;
			// 
			// _tbUpdateRateMs
			// 
			resources.ApplyResources(this._tbUpdateRateMs, "_tbUpdateRateMs");
			this._tbUpdateRateMs.Name = "_tbUpdateRateMs";
			this._tbUpdateRateMs.TextChanged += new System.EventHandler(this._tbUpdateRateMs_TextChanged);
			// 
			// _lbUpdaterate
			// 
			resources.ApplyResources(this._lbUpdaterate, "_lbUpdaterate");
			this._lbUpdaterate.Name = "_lbUpdaterate";
			// 
			// _gbGeneralAndDiagnosis
			// 
			this._gbGeneralAndDiagnosis.Controls.Add(this._errorLabel);
			this._gbGeneralAndDiagnosis.Controls.Add(this._stateLabel);
			this._gbGeneralAndDiagnosis.Controls.Add(this._lbErrorInformation);
			this._gbGeneralAndDiagnosis.Controls.Add(this._lbConnectionState);
			resources.ApplyResources(this._gbGeneralAndDiagnosis, "_gbGeneralAndDiagnosis");
			this._gbGeneralAndDiagnosis.Name = "_gbGeneralAndDiagnosis";
			this._gbGeneralAndDiagnosis.TabStop = false;
			// 
			// _errorLabel
			// 
			resources.ApplyResources(this._errorLabel, "_errorLabel");
			this._errorLabel.BackColor = System.Drawing.SystemColors.Info;
			this._errorLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._errorLabel.ForeColor = System.Drawing.Color.Blue;
			this._errorLabel.Name = "_errorLabel";
			// 
			// _stateLabel
			// 
			resources.ApplyResources(this._stateLabel, "_stateLabel");
			this._stateLabel.BackColor = System.Drawing.SystemColors.Info;
			this._stateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._stateLabel.ForeColor = System.Drawing.Color.Blue;
			this._stateLabel.Name = "_stateLabel";
			// 
			// _lbErrorInformation
			// 
			resources.ApplyResources(this._lbErrorInformation, "_lbErrorInformation");
			this._lbErrorInformation.Name = "_lbErrorInformation";
			// 
			// _lbConnectionState
			// 
			resources.ApplyResources(this._lbConnectionState, "_lbConnectionState");
			this._lbConnectionState.Name = "_lbConnectionState";
			// 
			// _tabCommunication
			// 
			resources.ApplyResources(this._tabCommunication, "_tabCommunication");
			this._tabCommunication.Controls.Add(this.label1);
			this._tabCommunication.Name = "_tabCommunication";
			this._tabCommunication.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.ForeColor = System.Drawing.Color.DarkRed;
			this.label1.Name = "label1";
			// 
			// _tabTypeMappings
			// 
			this._tabTypeMappings.Controls.Add(this._typeMappingControl);
			resources.ApplyResources(this._tabTypeMappings, "_tabTypeMappings");
			this._tabTypeMappings.Name = "_tabTypeMappings";
			this._tabTypeMappings.UseVisualStyleBackColor = true;
			// 
			// _typeMappingControl
			// 
			resources.ApplyResources(this._typeMappingControl, "_typeMappingControl");
			this._typeMappingControl.Name = "_typeMappingControl";
			// 
			// _tabInstances
			// 
			this._tabInstances.Controls.Add(this._toplevelMappingInstances);
			this._tabInstances.Controls.Add(this.menuStrip1);
			resources.ApplyResources(this._tabInstances, "_tabInstances");
			this._tabInstances.Name = "_tabInstances";
			this._tabInstances.UseVisualStyleBackColor = true;
			// 
			// _toplevelMappingInstances
			// 
			resources.ApplyResources(this._toplevelMappingInstances, "_toplevelMappingInstances");
			this._toplevelMappingInstances.Name = "_toplevelMappingInstances";
			this._toplevelMappingInstances.ShowCreateOrMap = true;
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.browse11ToolStripMenuItem});
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Name = "menuStrip1";
			this.browse11ToolStripMenuItem.Image = global::PELTELOR.ElreVia.DataSourcesEditor.Strings.UpdateDatasourceVariables;
			this.browse11ToolStripMenuItem.Name = "browse11ToolStripMenuItem";
			this.browse11ToolStripMenuItem.ShowDropDownArrow = false;
			resources.ApplyResources(this.browse11ToolStripMenuItem, "browse11ToolStripMenuItem");
			this.browse11ToolStripMenuItem.Click += new System.EventHandler(this.browse11ToolStripMenuItem_Click);
			// 
			// _tab
			// 
			this._tab.Controls.Add(this._tabInstances);
			this._tab.Controls.Add(this._tabTypeMappings);
			this._tab.Controls.Add(this._tabCommunication);
			this._tab.Controls.Add(this._tabGeneral);
			resources.ApplyResources(this._tab, "_tab");
			this._tab.Name = "_tab";
			this._tab.SelectedIndex = 0;
			// 
			// _mainSplitContainer
			// 
			resources.ApplyResources(this._mainSplitContainer, "_mainSplitContainer");
			this._mainSplitContainer.Name = "_mainSplitContainer";
			// 
			// _mainSplitContainer.Panel1
			// 
			this._mainSplitContainer.Panel1.Controls.Add(this._tab);
			// 
			// _mainSplitContainer.Panel2
			// 
			this._mainSplitContainer.Panel2.Controls.Add(this._providerInfo);
			// 
			// _providerInfo
			// 
			resources.ApplyResources(this._providerInfo, "_providerInfo");
			this._providerInfo.Name = "_providerInfo";
			// 
			// _errorProviderUpdateRate
			// 
			this._errorProviderUpdateRate.ContainerControl = this;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._mainSplitContainer);
			this.Name = "DataSourceEditor";
			this._tabGeneral.ResumeLayout(false);
			this._panelGeneralAndDiagnosis.ResumeLayout(false);
			this._gbUpdateConfiguration.ResumeLayout(false);
			this._gbUpdateConfiguration.PerformLayout();
			this._gbGeneralAndDiagnosis.ResumeLayout(false);
			this._gbGeneralAndDiagnosis.PerformLayout();
			this._tabCommunication.ResumeLayout(false);
			this._tabCommunication.PerformLayout();
			this._tabTypeMappings.ResumeLayout(false);
			this._tabInstances.ResumeLayout(false);
			this._tabInstances.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this._tab.ResumeLayout(false);
			this._mainSplitContainer.Panel1.ResumeLayout(false);
			this._mainSplitContainer.Panel2.ResumeLayout(false);
			this._mainSplitContainer.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._mainSplitContainer)).EndInit();
			this._mainSplitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._errorProviderUpdateRate)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TabPage _tabGeneral;
		private System.Windows.Forms.TabPage _tabCommunication;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TabPage _tabTypeMappings;
		private TypeMappingControl _typeMappingControl;
		private System.Windows.Forms.TabPage _tabInstances;
		private MappingInstancesControl _toplevelMappingInstances;
		/// <summary>
		/// The tabs are added in the order instances, type mappings, communication, general, which
		/// gives the indices 0 to 3 that SelectDataSourceEditorPageType uses.
		/// </summary>
		private System.Windows.Forms.TabControl _tab;
		private System.Windows.Forms.SplitContainer _mainSplitContainer;
		/// <summary>
		/// The text is set by AdjustProviderName.
		/// </summary>
		private System.Windows.Forms.Label _providerInfo;
		private System.Windows.Forms.ToolStrip menuStrip1;
		/// <summary>
		/// Disabled while online by AdaptOnlineMode.
		/// </summary>
		private System.Windows.Forms.ToolStripDropDownButton browse11ToolStripMenuItem;
		private System.Windows.Forms.Panel _panelGeneralAndDiagnosis;
		private System.Windows.Forms.GroupBox _gbGeneralAndDiagnosis;
		private System.Windows.Forms.Label _lbConnectionState;
		private System.Windows.Forms.Label _lbErrorInformation;
		/// <summary>
		/// Written by OnlineStateHelper while online and cleared by AdaptOnlineMode when online
		/// mode ends.
		/// </summary>
		private System.Windows.Forms.Label _errorLabel;
		private System.Windows.Forms.Label _stateLabel;
		private System.Windows.Forms.GroupBox _gbUpdateConfiguration;
		/// <summary>
		/// Edited values are parsed by _tbUpdateRateMs_TextChanged.
		/// </summary>
		private System.Windows.Forms.TextBox _tbUpdateRateMs;
		private System.Windows.Forms.Label _lbUpdaterate;
		/// <summary>
		/// Shows the parse error next to the update-rate box.
		/// </summary>
		private System.Windows.Forms.ErrorProvider _errorProviderUpdateRate;
		private System.Windows.Forms.LinkLabel _llUpdateRate;
	}
}
#endregion
