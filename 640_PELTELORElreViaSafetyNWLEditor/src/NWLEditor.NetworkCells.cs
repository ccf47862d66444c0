/*
 * Rebuilds the graphical cells of a network editor from an implementation object's network list.
 * Each network gets a cell stacked below the previous one and drawn by a NetworkPainter; if
 * painting throws, an error text is shown in its place. When a network is commented out or back
 * in, the variable declarations are kept in step: visitors collect the names the network uses,
 * matching table entries are cloned with a flipped OutCommented flag and committed, and names with
 * no entry may be auto-declared. Painting reads and updates shared fields such as _startPointSel,
 * _ovTable, _monitor and _nCurrentlyPaintedNetwork. A plain Modification flag class and a
 * BranchParentFinder visitor sit alongside the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Views;

namespace PELTELOR.ElreVia.SafetyNWLEditor;

public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasToolBoxItems, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, ISafetyNWLEditor2, ISafetyNWLEditor, IEditorView, IView, IEditor, IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode
{
	public static readonly string CSTCATEGORY_SAFETYEDITOR = "SafetyEditor";

	/// <summary>
	/// Static, so it is shared by every editor instance; Initialize sets it to 2 when the OEM value
	/// is 1 and to 0 for any other value.
	/// </summary>
	internal static int PaintExpandedDropTargetWidth = 0;

	internal static bool ShowVarGlobalComment = false;

	private static readonly bool s_bShowCellRects = false;

	/// <summary>
	/// All cell changes happen between BeginUpdate and EndUpdate. iNetwork of -1 means the whole
	/// list, and nwop tells what changed; num tracks the vertical offset as cells are stacked.
	/// </summary>
	public void UpdateEditorContent(INWLImplementationObject nwlImplObject, object inwlOldImplObject, GfxEdControl gfxEdControl, int iNetwork, NetworkOperation nwop, int xWindowWidth, int xNetworkWidth, Graphics gMeasure, bool bPrint, bool bMarkEverythingAsChanged)
	{
		Debug.Assert(nwlImplObject != null);
		INetwork[] networkList = nwlImplObject.NetworkList;
		Debug.Assert(networkList != null);
		INetwork[] array = null;
		if (inwlOldImplObject != null)
		{
			array = ((INWLImplementationObject)inwlOldImplObject).NetworkList;
		}
		string fileType = null;
		AdIdentifyObject.GetObjectType(((IEmbeddedObject)nwlImplObject).OwnerObject, out fileType, out var isMethod, out var _, out var _);
		gfxEdControl.BeginUpdate();
		// Shortcut for removing a network past the end of the new list: surplus trailing cells are
		// trimmed and nothing is repainted. Example: 3 networks left, iNetwork 3, 4 cells, so one
		// cell is removed.
		if (iNetwork != -1 && iNetwork >= networkList.Length && nwop == NetworkOperation.Remove)
		{
			while (gfxEdControl.Cells.Count > networkList.Length)
			{
				gfxEdControl.Cells.RemoveAt(gfxEdControl.Cells.Count - 1);
			}
			gfxEdControl.EndUpdate();
			return;
		}
		// Running y offset: each painted network's height is added, so the next cell and the
		// trailing online cell start below it.
		int num = 0;
		// Starts at 1 and is replaced after each network by the painter's PageBreakIndex, carrying
		// page-break state into the next network.
		int nCurrentlyPaintedNetwork = 1;
		MetricsHelper mhMetrics = new MetricsHelper(gMeasure, Attrs.Label);
		int standardHeight = mhMetrics.StandardHeight;
		_adapter.SafetySpecificUpdate(gfxEdControl, networkList, array, xNetworkWidth, standardHeight, bMarkEverythingAsChanged);
		EventsHandlerHelper cellEvents = new EventsHandlerHelper(OnTextChanged, OnCellDoubleClick);
		TextContextFactory tcf = new TextContextFactory(Adapter, ProjectHandle, ObjectGuid);
		_adapter.PickBreakpoints(_onlineState);
		// The safety editor keeps its cells here. Otherwise a full rebuild (iNetwork -1, Modify or
		// Add) clears every cell and, when not printing, also clears monitoring and the converter
		// table.
		if (Ad.IsSafetyEditor)
		{
			_adapter.ReconnectMonitoringEvent(false);
		}
		else if (iNetwork == -1 || nwop == NetworkOperation.Modify || nwop == NetworkOperation.Add)
		{
			gfxEdControl.Cells.Clear();
			if (!bPrint)
			{
				_monitor.UninstallAll();
				ConverterTable.Singleton.Clear();
			}
		}
		for (int i = 0; i < networkList.Length; i++)
		{
			INetwork network = networkList[i];
			NWLNetworkCell nWLNetworkCell = null;
			// A null result, or a cell that is not an NWLNetworkCell, skips this network; num is
			// passed by ref to the factory.
			nWLNetworkCell = _adapter.CreateNetworkCell(gfxEdControl, networkList, array, i, iNetwork, nwop, standardHeight, xNetworkWidth, ref num) as NWLNetworkCell;
			if (nWLNetworkCell == null)
			{
				continue;
			}
			// A bookmark counts only at position (network id, 0), which is the network's start.
			if (APEnvironment.BookmarkMgr.GetBookmark(ProjectHandle, ObjectGuid, PositionHelper.CombinePosition(network.Id, (short)0)) != null)
			{
				nWLNetworkCell.HasBookmark = true;
			}
			_nCurrentlyPaintedNetwork = nWLNetworkCell.Number;
			NWLCurrentSelection nWLCurrentSelection = null;
			// Outside printing, the overlay table is cleared for each network, and the stored
			// start-point selection goes only to the painter of the network at the same index.
			if (_ovTable != null && !bPrint)
			{
				_ovTable.Clear();
				if (_startPointSel != null && _startPointSel.IndexCurrentNetwork == i)
				{
					nWLCurrentSelection = _startPointSel;
				}
			}
			// Line breaks are on only for FBD with the FBD option set, or LD with the LD option
			// set.
			NetworkPainter networkPainter = new NetworkPainter(_adapter, nWLNetworkCell, ProjectHandle, ObjectGuid, network, View, nWLCurrentSelection, mhMetrics, cellEvents, tcf, _monitor, _ovTable, _bFlowControlEnabled, xWindowWidth, bPrint, bReadOnly: false, (_dmView == NWLDisplayMode.FBD && Options.Singleton.NetworkLinebreaksFBD) || (_dmView == NWLDisplayMode.LD && Options.Singleton.NetworkLinebreaksLD), fileType, nCurrentlyPaintedNetwork, _pinGroupsOfObject);
			networkPainter.OnlineState = OnlineState;
			networkPainter.InOnlineView = _bShowOnlineView;
			try
			{
				networkPainter.Paint();
			}
			catch (Exception ex)
			{
				nWLNetworkCell.Cells.Clear();
				int num2 = mhMetrics.NetworkLabelWidth + 16 + mhMetrics.StandardHeight / 2;
				NWLTextCell item = new NWLTextCell
				{
					Text = PELTELOR.ElreVia.Safety.Strings.NWLErrNetworkPaintError,
					Tag = NWLElementPosition.Combine(network.Id, 0L),
					Attributes = Attrs.CriticalError,
					Editable = false,
					Alignment = StringAlignment.Near,
					MultiLine = true,
					Location = new Point(num2, mhMetrics.StandardHeight),
					Size = new Size(xWindowWidth - num2 - mhMetrics.StandardHeight, mhMetrics.StandardHeight * 2)
				};
				nWLNetworkCell.Cells.Add(item);
				NWLTextCell nWLTextCell = new NWLTextCell();
				nWLTextCell.Text = ex.Message + "\r\n" + PELTELOR.ElreVia.Safety.Strings.StackTrace + "\r\n" + ex.StackTrace;
				nWLTextCell.Tag = NWLElementPosition.Combine(network.Id, 0L);
				nWLTextCell.Attributes = Attrs.Inactive;
				nWLTextCell.Editable = true;
				nWLTextCell.Alignment = StringAlignment.Near;
				nWLTextCell.MultiLine = true;
				nWLTextCell.Location = new Point(num2, mhMetrics.StandardHeight * 4);
				Size size = mhMetrics.GetSize(nWLTextCell);
				size.Height = mhMetrics.StandardHeight * 3;
				nWLTextCell.Size = size;
				nWLNetworkCell.Cells.Add(nWLTextCell);
			}
			nCurrentlyPaintedNetwork = networkPainter.PageBreakIndex;
			// If the painter could not mark the start point in its network, the stored selection
			// is dropped, so later repaints no longer try it.
			if (nWLCurrentSelection != null && !networkPainter.MarkStartPointSuccessful && !bPrint)
			{
				_startPointSel = null;
			}
			if (OnlineState.InstancePath != null && !bPrint)
			{
				_monitor.InvokePending();
				_adapter.ShowBreakpoint(network);
			}
			num += nWLNetworkCell.Height;
		}
		NWLNetworkCell nWLNetworkCell2 = null;
		GfxCellCollection cells = _gfxEdControl.Cells;
		// Links the editor's _gfxEdControl cells to their neighbours. The first cell is its own
		// upper neighbour, the cell at index networkList.Length-1 is its own lower neighbour, and
		// each cell is its own left neighbour. Each cell is linked to the one before it; for index
		// 0 that is itself.
		for (int j = 0; j < cells.Count; j++)
		{
			NWLNetworkCell nWLNetworkCell3 = cells[j] as NWLNetworkCell;
			if (nWLNetworkCell3 != null)
			{
				if (j == 0)
				{
					nWLNetworkCell3.UpperCell = nWLNetworkCell3;
					nWLNetworkCell2 = nWLNetworkCell3;
				}
				if (j == networkList.Length - 1)
				{
					nWLNetworkCell3.LowerCell = nWLNetworkCell3;
				}
				BoxTreePainter.SetMutualVerticalNeighborLinks(nWLNetworkCell3, nWLNetworkCell2);
				nWLNetworkCell3.LeftCell = nWLNetworkCell3;
				nWLNetworkCell2 = nWLNetworkCell3;
			}
		}
		// -1 marks that no network is being painted any more.
		_nCurrentlyPaintedNetwork = -1;
		if (!bPrint && OnlineState.InstancePath != null)
		{
			// Online with an instance path: Modify or Add appends a cell with id and number -1,
			// two standard heights tall at y = num, to show the implicit return. Move instead
			// repositions the existing cell at index networkList.Length.
			if (nwop == NetworkOperation.Modify || nwop == NetworkOperation.Add)
			{
				NWLNetworkCell nWLNetworkCell4 = new NWLNetworkCell(-1L);
				nWLNetworkCell4.Bounds = new Rectangle(0, num, xNetworkWidth, standardHeight * 2);
				nWLNetworkCell4.Number = -1;
				nWLNetworkCell4.Attributes = Attrs.Network;
				gfxEdControl.Cells.Add(nWLNetworkCell4);
				_adapter.ShowImplicitReturnPosition(nWLNetworkCell4);
				_adapter.ShowCurrentStatement();
			}
			else if (nwop == NetworkOperation.Move)
			{
				if (gfxEdControl.Cells[networkList.Length] is NWLNetworkCell nWLNetworkCell5)
				{
					nWLNetworkCell5.Location = new Point(0, num);
				}
				_adapter.ShowCurrentStatement();
			}
		}
		gfxEdControl.EndUpdate();
	}

	public IUndoManager UndoManager => _undoMgr;

	/// <summary>
	/// Returns a new tree operand whose expression is preset to NWLOptions.EmptyOperand.
	/// </summary>
	public static IBoxTreeOperand GetBoxTreeOperand()
	{
		IBoxTreeOperand boxTreeOperand = APEnvironment.CreateBoxTreeOperand();
		boxTreeOperand.Operand.OperandExpr = NWLOptions.EmptyOperand;
		return boxTreeOperand;
	}

	/// <summary>
	/// Same preset as GetBoxTreeOperand, applied through the IOperand view of the new safety
	/// operand.
	/// </summary>
	public static ISafetyOperand GetOperand()
	{
		ISafetyOperand safetyOperand = APEnvironment.CreateOperand();
		((IOperand)safetyOperand).OperandExpr = NWLOptions.EmptyOperand;
		return safetyOperand;
	}

	/// <summary>
	/// Does nothing before the window handle exists. A null e gives no error flag and no old
	/// object; otherwise a full refresh runs as Modify for network -1.
	/// </summary>
	public void UpdateEditorContent(EmbeddedObjectChangedEventArgs e)
	{
		if (IsHandleCreated)
		{
			bool flag = e?.ErrorOccured ?? false;
			ISafetyNWLImplementationObject implObjDisplay = (ISafetyNWLImplementationObject)((e != null) ? e.OldEmbeddedObject : null);
			UpdateEditorContentCommon(-1, -1L, NetworkOperation.Modify, implObjDisplay, flag);
		}
	}

	public void Initialize(ISafetyPOUEditorExtension pouEditor)
	{
		if (pouEditor == null)
		{
			throw new ArgumentNullException("pouEditor");
		}
		_pouEditor = pouEditor;
	}

	/// <summary>
	/// The one-argument overload throws on a null editor before the provider is stored. The OEM
	/// value is cast to int, and the static drop width changes only when the key exists.
	/// </summary>
	public void Initialize(ISafetyPOUEditorExtension pouEditor, ISafetyNWLImplementationObjectProvider implObjectProvider)
	{
		Initialize(pouEditor);
		_pouEditor = pouEditor;
		_implObjectProvider = implObjectProvider;
		if (APEnvironment.Engine.OEMCustomization.HasValue(CSTCATEGORY_SAFETYEDITOR, "SafetyExpandDropFields"))
		{
			int num = (int)APEnvironment.Engine.OEMCustomization.GetValue(CSTCATEGORY_SAFETYEDITOR, "SafetyExpandDropFields");
			if (num == 1)
			{
				PaintExpandedDropTargetWidth = 2;
			}
			else
			{
				PaintExpandedDropTargetWidth = 0;
			}
		}
	}

	/// <summary>
	/// Clearing _bUpdate is the only effect here.
	/// </summary>
	public void PreventUpdate()
	{
		_bUpdate = false;
	}

	/// <summary>
	/// Reads OutCommented to pick a direction, so the network's new state must be set first; a
	/// network with no tree at index 0 is left as is.
	/// </summary>
	internal void ToggleDeclarationOutCommentState(ISafetyNWLImplementationObject implObjDisplay, INetwork currentNetwork)
	{
		IBoxTree tree = currentNetwork.GetTree(0);
		if (tree != null)
		{
			if (currentNetwork.OutCommented)
			{
				ProcessVarDeclNetworkCommentedOut(implObjDisplay, currentNetwork, tree);
			}
			else
			{
				ProcessVarDeclNetworkCommentedIn(tree);
			}
		}
	}

	/// <summary>
	/// Returns null only when modifying and no object is open for modify; an object that is not a
	/// safety POU with a var-decl interface throws ArgumentException.
	/// </summary>
	private ISafetyVarDeclObject GetVarDeclObject(bool bToModify)
	{
		IMetaObject metaObject = null;
		metaObject = ((!bToModify) ? GetObjectToRead() : GetObjectToModify());
		if (bToModify && (metaObject == null || !metaObject.IsToModify))
		{
			return null;
		}
		if (metaObject.Object is ISafetyPOUObject safetyPOUObject && safetyPOUObject.Interface is ISafetyVarDeclObject result)
		{
			return result;
		}
		throw new ArgumentException("Wrong type.");
	}

	/// <summary>
	/// Throws SafetyException when the object to modify is not a safety POU; otherwise commits the
	/// change under the ISafetyVarDeclObject type.
	/// </summary>
	private void CommitChangeVarDecl()
	{
		IMetaObject metaObject = null;
		metaObject = GetObjectToModify();
		if (!(metaObject.Object is ISafetyPOUObject safetyPOUObject) || safetyPOUObject == null)
		{
			throw new SafetyException(StringsSafety.InternalErrorOccured);
		}
		safetyPOUObject.CommitObjectChange(typeof(ISafetyVarDeclObject));
	}

	/// <summary>
	/// Collects the names the network uses, then has BoxTreeDeclTester visit each other active
	/// network that has a tree. The scan stops once the set is empty, and the method returns if
	/// nothing is left.
	/// </summary>
	private void ProcessVarDeclNetworkCommentedOut(ISafetyNWLImplementationObject implObjDisplay, INetwork currentNetwork, IBoxTree curNetTree)
	{
		HashSet<string> names = new HashSet<string>();
		BoxTreeDeclCollector visitor = new BoxTreeDeclCollector(names);
		curNetTree.Visit(visitor);
		INetwork[] networkList = ((INWLImplementationObject)implObjDisplay).NetworkList;
		foreach (INetwork iNetwork in networkList)
		{
			IBoxTree tree = iNetwork.GetTree(0);
			if (currentNetwork.Id != iNetwork.Id && !iNetwork.OutCommented && tree != null)
			{
				BoxTreeDeclTester visitor2 = new BoxTreeDeclTester(names);
				tree.Visit(visitor2);
			}
			if (names.Count < 1)
			{
				break;
			}
		}
		if (names.Count <= 0)
		{
			return;
		}
		ISafetyVarDeclObject varDeclObject = GetVarDeclObject(bToModify: false);
		bool flag = false;
		// Matching active entries are replaced with clones flagged OutCommented, and a commit
		// happens only if one changed. Example: names {a,b}, entries a (active), b (already out)
		// and c; only a is replaced.
		for (int j = 0; j < varDeclObject.TableEntries.Count; j++)
		{
			ISafetyDeclarationTableEntry safetyDeclarationTableEntry = varDeclObject.TableEntries[j];
			if (!safetyDeclarationTableEntry.OutCommented && names.Contains(safetyDeclarationTableEntry.Name))
			{
				ISafetyDeclarationTableEntry safetyDeclarationTableEntry2 = null;
				if (safetyDeclarationTableEntry is ICloneable cloneable)
				{
					safetyDeclarationTableEntry2 = cloneable.Clone() as ISafetyDeclarationTableEntry;
				}
				safetyDeclarationTableEntry2.OutCommented = true;
				varDeclObject.ReplaceEntry(j, safetyDeclarationTableEntry2);
				flag = true;
			}
		}
		if (flag)
		{
			CommitChangeVarDecl();
		}
	}

	/// <summary>
	/// A name with an active entry is dropped, as it is already declared. Out-commented matches are
	/// cloned and reactivated, and their names are recorded in hashSet; the scan ends early once
	/// names is empty.
	/// </summary>
	private void ProcessVarDeclNetworkCommentedIn(IBoxTree curNetTree)
	{
		HashSet<string> names = new HashSet<string>();
		BoxTreeDeclCollector visitor = new BoxTreeDeclCollector(names);
		curNetTree.Visit(visitor);
		ISafetyVarDeclObject varDeclObject = GetVarDeclObject(bToModify: false);
		bool flag = false;
		HashSet<string> hashSet = new HashSet<string>();
		for (int i = 0; i < varDeclObject.TableEntries.Count; i++)
		{
			ISafetyDeclarationTableEntry safetyDeclarationTableEntry = varDeclObject.TableEntries[i];
			if (names.Contains(safetyDeclarationTableEntry.Name))
			{
				if (!safetyDeclarationTableEntry.OutCommented)
				{
					names.Remove(safetyDeclarationTableEntry.Name);
					continue;
				}
				ISafetyDeclarationTableEntry safetyDeclarationTableEntry2 = null;
				if (safetyDeclarationTableEntry is ICloneable cloneable)
				{
					safetyDeclarationTableEntry2 = cloneable.Clone() as ISafetyDeclarationTableEntry;
				}
				safetyDeclarationTableEntry2.OutCommented = false;
				varDeclObject.ReplaceEntry(i, safetyDeclarationTableEntry2);
				flag = true;
				if (!hashSet.Contains(safetyDeclarationTableEntry.Name))
				{
					hashSet.Add(safetyDeclarationTableEntry.Name);
				}
			}
			if (names.Count < 1)
			{
				break;
			}
		}
		if (flag)
		{
			CommitChangeVarDecl();
		}
		// Leaves names with no entry found. Example: {x,y,z} with x active, y out-commented and z
		// missing: x is dropped, y restored and removed here, and only z goes to auto-declare.
		names.ExceptWith(hashSet);
		if (names.Count > 0 && SmartCodingOptionsHelper.EnableAutoDeclare)
		{
			try
			{
				// The flag stays true while auto-declare runs and is reset in finally, even if a
				// call throws. Each name's type comes from BoxTreeTypeGuesser over this network's
				// tree.
				_bDuringAutoDeclare = true;
				IAutoDeclareService autoDeclareService = _adapter.CreateAutoDeclareService();
				if (autoDeclareService != null)
				{
					foreach (string item in names)
					{
						BoxTreeTypeGuesser visitor2 = new BoxTreeTypeGuesser(item);
						curNetTree.Visit(visitor2);
						Adapter.InvokeAutoDeclare(autoDeclareService, "", false, visitor2.GuessedType, item);
					}
				}
			}
			finally
			{
				_bDuringAutoDeclare = false;
			}
		}
	}

	public Point LastHitPoint
	{
		get
		{
			return _pLastHit;
		}
		set
		{
			_pLastHit = value;
		}
	}

	/// <summary>
	/// Sets the last hit point back to the origin (0,0).
	/// </summary>
	public void ResetLastHitPoint()
	{
		_pLastHit.X = 0;
		_pLastHit.Y = 0;
	}

	public int ExpandDropTargeWidth => _iExpandDropTargetWidth;

	/// <summary>
	/// The getter always returns null and the setter ignores its value.
	/// </summary>
	public STSnippetsHelper STSnippetsHelper
	{
		get
		{
			return null;
		}
		set
		{
		}
	}

	/// <summary>
	/// Lazily yields one zero-length range per selected network, starting at position (network id,
	/// 0).
	/// </summary>
	public IEnumerable<SourceRange> SelectionRanges
	{
		get
		{
			long[] idsOfSelectedNetworks = GetIdsOfSelectedNetworks();
			long[] array = idsOfSelectedNetworks;
			foreach (long num in array)
			{
				long startPosToSelect = PositionHelper.CombinePosition(num, (short)0);
				SourceRange sourceRange = new SourceRange(startPosToSelect, 0);
				yield return sourceRange;
			}
		}
	}
}

/// <summary>
/// Plain settable flags with no logic or links between them.
/// </summary>
public class Modification : IModification2, IModification
{
	public bool Inserted { get; set; }

	public bool ChangedContents { get; set; }

	public bool Added { get; set; }

	public bool Deleted { get; set; }

	public bool Changed { get; set; }

	public bool Accepted { get; set; }

	public bool DeletedAfter { get; set; }

	public bool DeletedBefore { get; set; }
}

/// <summary>
/// Visitor that records the node whose input is a demux. Later finds overwrite earlier ones, and
/// operands, muxes and terminators are not descended into.
/// </summary>
public class BranchParentFinder : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
{
	private IBoxTree _ibtParent = null;

	private int _nIndexInParent = -1;

	public IBoxTree Parent => _ibtParent;

	public int IndexInParent => _nIndexInParent;

	public void VisitOperand(IBoxTreeOperand ibto)
	{
	}

	/// <summary>
	/// Inputs before the first demux are searched recursively; at the demux, the box and its input
	/// index are recorded and the scan stops.
	/// </summary>
	public void VisitBox(IBoxTreeBox ibtb)
	{
		IBoxTree[] inputItemList = ibtb.InputItemList;
		for (int i = 0; i < inputItemList.Length; i++)
		{
			if (inputItemList[i] is IBoxTreeDemux)
			{
				_ibtParent = ibtb;
				_nIndexInParent = i;
				break;
			}
			inputItemList[i].Visit(this);
		}
	}

	/// <summary>
	/// Records the assignment but leaves IndexInParent unchanged.
	/// </summary>
	public void VisitAssign(IBoxTreeAssign ibta)
	{
		if (ibta.RValue is IBoxTreeDemux)
		{
			_ibtParent = ibta;
		}
		else
		{
			ibta.RValue.Visit(this);
		}
	}

	public void VisitDemux(IBoxTreeDemux ibtdm)
	{
		if (ibtdm.Input == null)
		{
			return;
		}
		if (ibtdm.Input is IBoxTreeDemux)
		{
			_ibtParent = ibtdm;
		}
		else
		{
			ibtdm.Input.Visit(this);
		}
	}

	public void VisitMux(IBoxTreeMux ibtm)
	{
	}

	/// <summary>
	/// Resets the index to -1 on a demux input, yet still descends into that input.
	/// </summary>
	public void Visit(IBoxTreeParallel ibtp)
	{
		if (ibtp.Input != null)
		{
			if (ibtp.Input is IBoxTreeDemux)
			{
				_ibtParent = ibtp;
				_nIndexInParent = -1;
			}
			ibtp.Input.Visit(this);
		}
	}

	public void Visit(IBoxTreeTerminator ibtt)
	{
	}
}
