/*
 * Restores and applies selection and focus in the graphical network editor, switches the display
 * mode between ladder, FBD and IL, and handles the view properties, print painter choice,
 * clipboard archiving, position ordering and bookmark marks on network cells. The _bUpdate flag
 * links these steps. The View setter raises it after changing mode, RestoreSelection rebuilds the
 * content first when it is raised, and ApplySelect only stores its request in the deferred fields
 * while it is raised. Selection always starts by clearing the control's selection and focus, then
 * walks the top-level cells and searches inside them with FindCell.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Text;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Core.Session;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.Core;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// NWL-Editor.
    /// </summary>
    public partial class NWLEditor : System.Windows.Forms.UserControl, IHasToolBoxItems2, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection
        , ISafetyNWLEditor2
    {
        #region IEdit members
        /// <summary>
        /// Rebuilds a saved selection from the arguments starting at iStart. Every network cell
        /// whose Tag id is listed is selected, but elements are searched, selected and focused only
        /// inside the network whose id equals the focused network id, so listed elements in other
        /// networks are not restored.
        /// </summary>
        private void RestoreSelection(int iStart, string[] arguments)
        {
            ArgumentsInfo info = new ArgumentsInfo(iStart, arguments);

            // get network that should be focused
            long idFocusedNetwork = info.FocusedNetwork;

            // get focused element
            long idFocusedElement = info.IdPositionFocusedElement.Id;

            // get networks to select
            long[] arrSelectedNetworks = info.SelectedNetworks;

            // get elements to select
            long[] arrSelectedElements = new long[info.IdPositionsSelectedElements.Length];
            // Only the ids are kept from the id/position pairs; the positions play no part in
            // finding cells.
            for (int i = 0; i < arrSelectedElements.Length; i++)
            {
                arrSelectedElements[i] = info.IdPositionsSelectedElements[i].Id;
            }

            // A pending update rebuilds the cells first, so the lookups below run against the
            // current model; the flag is cleared so the rebuild is not repeated.
            if (_bUpdate)
            {
                UpdateEditorContent(-1, -1, 0);
                _bUpdate = false;
            }
            // Clearing selection and focus first makes the result depend only on the restored
            // arguments, not on what was selected before.
            _gfxEdControl.DeselectAll();
            _gfxEdControl.FocusedCell = null;

            GfxCellCollection cells = _gfxEdControl.Cells;
            GfxCell focusCell = null;
            GfxCell focusParentCell = null;

            // iterate through all networks
            for (int i = 0; i < cells.Count; i++)
            {
                // is it a networkCell?
                if (cells[i] is NWLNetworkCell)
                {
                    // select network?
                    long idCurrentNetwork = (long)((NWLNetworkCell)cells[i]).Tag;
                    // Each network id is compared against every listed id; a duplicate in the list
                    // only sets Selected again.
                    for (int j = 0; j < arrSelectedNetworks.Length; j++)
                    {
                        if (arrSelectedNetworks[j] == idCurrentNetwork)
                        {
                            ((NWLNetworkCell)cells[i]).Selected = true;
                        }
                    }

                    // focused network ?
                    if (idCurrentNetwork == idFocusedNetwork)
                    {
                        // focused cell found?
                        if (focusCell == null)
                        {
                            // Only the first hit is kept, because focusCell is checked for null
                            // before searching; the parent is recorded only when a cell was found,
                            // and both are needed to scroll.
                            focusCell = FindCell(idFocusedElement, ((NWLNetworkCell)cells[i]));
                            if (focusCell != null)
                            {
                                focusParentCell = (NWLNetworkCell)cells[i];
                            }
                        }

                        // select elements
                        for (int j = 0; j < arrSelectedElements.Length; j++)
                        {
                            // FindCell is called on this network cell, so matching elements are
                            // looked up only inside this network.
                            GfxCell cell = FindCell(arrSelectedElements[j], ((NWLNetworkCell)cells[i]));
                            if (cell != null)
                            {
                                cell.Selected = true;
                            }
                        }

                    }
                }
            }

            // set focus
            if (focusCell != null && focusParentCell != null)
            {
                // Focus is set before scrolling so the control owns keyboard input once the cell
                // is in view.
                _gfxEdControl.FocusedCell = focusCell;
                this.Focus();

                // Scrolling first to a 50-unit-wide strip at the network's left edge, then to the
                // cell, brings the network start into view before the element itself.
                Rectangle parentRect = focusParentCell.AbsoluteBounds;
                parentRect.Width = 50;
                _gfxEdControl.EnsureVisible(parentRect);
                // Update processes pending painting before the second EnsureVisible, so it works
                // on the bounds after the first scroll.
                _gfxEdControl.Update();

                Rectangle rect = focusCell.AbsoluteBounds;
                _gfxEdControl.EnsureVisible(rect);
            }
        }

        /// <summary>
        /// Public entry point; it always passes true, so a found text cell always enters edit mode
        /// with the given range.
        /// </summary>
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public void Select(long nPosition, int nLength)
        {
            ApplySelect(nPosition, nLength, true);
        }

        /// <summary>
        /// nPosition packs an element position and a text offset. A negative nLength only selects
        /// and focuses the element and starts no text editing. With bAlwaysBeginEdit false, a
        /// request that covers the whole text only focuses the cell.
        /// </summary>
        internal void ApplySelect(long nPosition, int nLength, bool bAlwaysBeginEdit = false)
        {
            // While an update is pending, the request is stored in the deferred fields and nothing
            // is deselected or focused.
            if (_bUpdate)
            {
                this._nPositionDeferred = nPosition;
                this._nLengthDeferred = nLength;
                return;
            }

            // Both are filled by SplitPosition from the high and low parts of nPosition.
            short nTextPosition;
            long nElementPosition;

            // nPosition is the high word of the element and the low word is the text position
            PositionHelper.SplitPosition(nPosition, out nElementPosition, out nTextPosition);

            GfxCell focusedCell = null;

            // reset all selected cells
            _gfxEdControl.DeselectAll();
            _gfxEdControl.FocusedCell = null;

            GfxCellCollection cells = _gfxEdControl.Cells;
            // The first top-level cell that contains the element wins and the loop breaks; later
            // cells are not searched.
            for (int i = 0; i < cells.Count; i++)
            {
                if (focusedCell == null)
                {
                    focusedCell = FindCell(nElementPosition, cells[i]);
                    if (focusedCell != null)
                    {
                        // Selection, focus and scrolling happen only when the containing top-level
                        // cell is a network cell. If the element is found elsewhere, focusedCell
                        // is still set, so the text-editing step below can still run on it.
                        if (cells[i] is NWLNetworkCell)
                        {
                            focusedCell.Selected = true;
                            _gfxEdControl.FocusedCell = focusedCell;
                            this.Focus();

                            // The cell bounds are converted to control coordinates and clipped to
                            // the client area. If the clipped rectangle differs from the cell, for
                            // example when a cell is half cut off at the bottom edge, the view
                            // scrolls; a fully visible cell causes no scrolling.
                            Rectangle focusRect = _gfxEdControl.RectangleToControl(focusedCell.AbsoluteBounds);
                            Rectangle visibleRect = _gfxEdControl.ClientRectangle;
                            visibleRect.Intersect(focusRect);
                            if (visibleRect != focusRect)
                            {
                                Rectangle parentRect = cells[i].AbsoluteBounds;
                                parentRect.Width = 50;
                                _gfxEdControl.EnsureVisible(parentRect);
                                _gfxEdControl.Update();

                                Rectangle rect = focusedCell.AbsoluteBounds;
                                _gfxEdControl.EnsureVisible(rect);
                                _gfxEdControl.Update();
                            }
                        }
                        break;
                    }
                }
            }
            // A negative length stops here, so the element is selected but no text editing starts.
            if (focusedCell != null && nLength >= 0)
            {
                NWLTextCell textcell = focusedCell as NWLTextCell;
                if (textcell != null)
                {
                    // IL lines always enter edit mode at the given position and length.
                    if (textcell.IsILLine)
                    {
                        textcell.BeginEdit(nTextPosition, nLength);
                    }
                    else
                    {
                        // With bAlwaysBeginEdit false, a length equal to the whole text only
                        // focuses the cell. For a 4-character text, nLength 4 calls Focus and
                        // nLength 2 calls BeginEdit; nTextPosition is not compared.
                        int length = textcell.TextLength;
                        if (bAlwaysBeginEdit)
                        {
                            textcell.BeginEdit(nTextPosition, nLength);
                        }
                        else
                        {
                            if (length == nLength)
                            {
                                textcell.Focus();
                            }
                            else
                            {
                                textcell.BeginEdit(nTextPosition, nLength);
                            }
                        }
                    }
                }
            }
        }
        #endregion

 
        #region IView members
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public System.Windows.Forms.Control[] Panes
        {
            // Each call returns a new one-element array holding the graphics control.
            get { return new System.Windows.Forms.Control[] { _gfxEdControl }; }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Large icon of the view
        /// </summary>
        public Icon LargeIcon
        {
            // The small icon is reused as the large icon.
            get { return this.SmallIcon; }
        }

        /// <summary>
        /// Caption of the view
        /// </summary>
        public string Caption
        {
            get
            {
                // When no object can be read, the caption is an empty string.
                IMetaObject obj = GetObjectToRead();
                return (obj != null) ? obj.Name : string.Empty;
            }
        }

        /// <summary>
        /// Description of the view
        /// </summary>
        public string Description
        {
            // Description is the same text as Caption.
            get { return this.Caption; }
        }

        /// <summary>
        /// Initial dockingposition of the view
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Document;
            }
        }

        /// <summary>
        /// Passes through the control's focused cell, which can be null after a deselect.
        /// </summary>
        internal GfxCell FocusedCell
        {
            get { return _gfxEdControl.FocusedCell; }
        }
        
        #endregion // Implements IView

        /// <summary>
        /// Throws on either argument being null. Targets that implement IFlags2 copy through
        /// CopyFrom; any other target receives exactly the six flags assigned below.
        /// </summary>
        internal 
        void CopyFlags(IFlags destination, IFlags source)
        {
            if (destination == null) { throw new ArgumentNullException("destination"); }
            if (source == null) { throw new ArgumentNullException("source"); }
            IFlags2 dest2 = destination as IFlags2;
            if (dest2 != null)
            {
                dest2.CopyFrom(source);
            }
            else
            {
                destination.Negation = source.Negation;
                destination.Rtrig = source.Rtrig;
                destination.Ftrig = source.Ftrig;
                destination.Set = source.Set;
                destination.Jump = source.Jump;
                destination.Return = source.Return;
            }
        }

        #region INWLEditor members
        /// <summary>
        /// Default view behaviour
        /// </summary>
        public NWLDisplayMode View
        {
            get
            {
                // The getter also writes the mode into _dmView. "Ld" maps to ladder, "Il" to IL
                // and any other string to FBD; without an implementation object the cached value
                // is returned.
                INWLImplementationObject impObj = this.GetImplementationObject(false);
                if (impObj == null)
                {
                    return _dmView;
                }
                if (impObj.DefaultViewMode == "Ld")
                {
                    _dmView = NWLDisplayMode.LadderView;
                }
                else if (impObj.DefaultViewMode == "Il")
                {
                    _dmView = NWLDisplayMode.ILView;
                }
                else
                {
                    _dmView = NWLDisplayMode.FbdView;
                }
                return _dmView;
            }
            set
            {
                // In the safety editor, setting the view is ignored.
                if (Ad.IsSafetyEditor)
                {
                    return;
                }

                // Setting the current mode is a no-op, so no conversion or refresh happens.
                if (_dmView != value)
                {
                    // The previous mode decides which direction of IL conversion is needed below.
                    NWLDisplayMode originalView = _dmView;

                    // impObj could be null!
                    INWLImplementationObject impObj = this.GetImplementationObject(true);


                    // The field changes even when no implementation object exists; the mode string
                    // is stored only when one exists.
                    _dmView = value;
                    if (impObj != null)
                    {
                        switch (_dmView)
                        {
                            case NWLDisplayMode.LadderView:
                                impObj.DefaultViewMode = "Ld";
                                break;
                            case NWLDisplayMode.ILView:
                                impObj.DefaultViewMode = "Il";
                                break;
                            case NWLDisplayMode.FbdView:
                            default:
                                impObj.DefaultViewMode = "Fbd";
                                break;
                        }
                    }

                    #region convert IL to ladder or visa versa
                    // Collects 1-based numbers of the networks that could not be converted,
                    // comma-separated; failures at indexes 0 and 2 give "1, 3".
                    string strErrorNetworks = null;
                    if (originalView == NWLDisplayMode.ILView && value != NWLDisplayMode.ILView)
                    {
                        if (impObj != null)
                        {
                            INetwork[] networks = impObj.NetworkList;
                            for (int i = 0; i < networks.Length; i++)
                            {
                                // Networks that do not implement INetworkWithIL are skipped
                                // unchanged.
                                INetworkWithIL nwil = networks[i] as INetworkWithIL;
                                if (nwil != null)
                                {
                                    // If IL is still active after ActivateFBD, the network counts
                                    // as a failure; otherwise it is written back at its index with
                                    // ReplaceNetwork.
                                    nwil.ActivateFBD(this.ObjectGuid);
                                    if (nwil.ILActive)
                                    {
                                        if (strErrorNetworks == null)
                                        {
                                            strErrorNetworks = (i + 1).ToString();
                                        }
                                        else
                                        {
                                            strErrorNetworks += ", " + (i + 1).ToString();
                                        }
                                    }
                                    else
                                    {
                                        impObj.ReplaceNetwork(i, networks[i]);
                                    }
                                }
                            }
                            if (strErrorNetworks != null)
                            {
                                // One message lists every failed network after the loop, not one
                                // message per network.
                                APEnvironment.Engine.MessageService.Information(Safety.Strings.NWLErrCouldNotConvertFromIL + "\n" + strErrorNetworks);
                            }
                            // Here and in the IL branch the rebuild flag is raised only when an
                            // implementation object exists.
                            _bUpdate = true;
                        }
                    }
                    else if (originalView != NWLDisplayMode.ILView && value == NWLDisplayMode.ILView)
                    {
                        if (impObj != null)
                        {
                            INetwork[] networks = impObj.NetworkList;
                            for (int i = 0; i < networks.Length; i++)
                            {
                                INetworkWithIL nwil = networks[i] as INetworkWithIL;
                                if (nwil != null)
                                {
                                    // Mirror of the branch above: a network that is not IL-active
                                    // after ActivateIL counts as a failure.
                                    nwil.ActivateIL(this.ObjectGuid);
                                    if (!nwil.ILActive)
                                    {
                                        if (strErrorNetworks == null)
                                        {
                                            strErrorNetworks = (i + 1).ToString();
                                        }
                                        else
                                        {
                                            strErrorNetworks += ", " + (i + 1).ToString();
                                        }
                                    }
                                    else
                                    {
                                        impObj.ReplaceNetwork(i, networks[i]);
                                    }
                                }
                            }
                            if (strErrorNetworks != null)
                            {
                                APEnvironment.Engine.MessageService.Information(Safety.Strings.NWLErrCouldNotConvertToIL + "\n" + strErrorNetworks);
                            }
                            _bUpdate = true;
                        }
                    }
                    else
                    {
                        // Ladder and FBD switch without network conversion; only a rebuild is
                        // requested.
                        _bUpdate = true;
                    }
                    #endregion convert IL to ladder or visa versa

                    // The visible network range is reset and viewport, view mode and toolbox are
                    // marked as changed. The update handler is then called directly, so the new
                    // mode is applied within this setter.
                    this._nVisibleNetworkFirst = -1;
                    this._nVisibleNetworkLast = -1;
                    _bViewportChanged = true;
                    _bViewModeChanged = true;
                    _bUpdateToolBox = true;
                    OnUpdateTick(null, null);
                }
            }
        }

        /// <summary>
        /// given a position in the editor this method creates a print painter that paints
        /// an element with the given position.
        /// </summary>
        /// <param name="nPosition"></param>
        /// <param name="nLength"></param>
        /// <returns></returns>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            // The implementation object may be null and is passed on as is. PrintFitMethod 1
            // selects scaling; 0 and every other value select poster printing.
            INWLImplementationObject impObj = GetImplementationObject(false);
            IPrintPainterEx printPainter;
            switch (Options.Singleton.PrintFitMethod)
            {
                case 0:
                    printPainter = new NWLPosterPrintPainter(impObj, this);
                    break;
                case 1:
                    printPainter = new NWLScalingPrintPainter(impObj, this);
                        break;
                default:
                    printPainter = new NWLPosterPrintPainter(impObj, this);
                    break;
            }
            return printPainter;
        }

        private void PutObjectToClipboard(object obj, string stFormat)
        {
            // Serialises the object with the binary archive writer (Unicode encoding) into a
            // memory stream and puts the bytes on the clipboard under stFormat. The object must be
            // IArchivable; this is only checked by Debug.Assert.
            IArchiveWriter ppWriter = APEnvironment.CreateBinaryArchiveWriter();
            Debug.Assert(ppWriter != null);

            ChunkedMemoryStream pStream = new ChunkedMemoryStream();
            ppWriter.Initialize(pStream, Encoding.Unicode);
            IArchivable pArchivable = obj as IArchivable;
            Debug.Assert(pArchivable != null);
            ppWriter.Save(pArchivable);
            pStream.Close();
            byte[] array = pStream.ToArray();

            DataObject dataObject = new DataObject(stFormat, array);
            // Passing true keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(dataObject, true);
        }

        /// <summary>
        /// Counterpart of PutObjectToClipboard: returns null when the clipboard has no byte array
        /// in stFormat, otherwise the object loaded by the binary archive reader.
        /// </summary>
        private object GetObjectFromClipboard(string stFormat)
        {
            IDataObject dataObject = Clipboard.GetDataObject();
            byte[] arr = dataObject.GetData(stFormat) as byte[];
            object ret;
            if (arr == null)
            {
                ret = null;
            }
            else
            {
                // The stream covers the whole byte array from offset 0.
                ChunkedMemoryStream stream = new ChunkedMemoryStream(arr, 0, arr.Length);
                IArchiveReader pReader = APEnvironment.CreateBinaryArchiveReader();
                Debug.Assert(pReader != null);
                pReader.Initialize(stream);
                ret = pReader.Load();
            }
            return ret;
        }
        #endregion // Implements INWLEditor

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.AnyDocking;
            }
        }

        /// <summary>
        /// Turns a position into an ordering key: the 1-based index of the network whose id
        /// matches, shifted left 16 bits, plus the text offset. The third network with text offset
        /// 5 gives (3 &lt;&lt; 16) + 5 = 196613. Without a match the index stays -1; without an
        /// implementation object the position is returned unchanged.
        /// </summary>
        private long GetPositionSequenceCount(long nPosition)
        {
            INWLImplementationObject impObj = GetImplementationObject(false);
            if (impObj != null)
            {
                int nCount = 0;
                int nSubPos = -1;
                short nTextPosition;
                long nElementPosition;

                // nPosition is the high word of the element and the low word is the text position
                PositionHelper.SplitPosition(nPosition, out nElementPosition, out nTextPosition);

                // The element part is reduced to its item id before being compared with the
                // network ids.
                nElementPosition = NWLElementPosition.GetItemId(nElementPosition);
                // goto current network
                INetwork[] arrNetworks = impObj.NetworkList;
                for (int i = 0; i < arrNetworks.Length; i++)
                {
                    INetwork nwlNetwork = arrNetworks[i];
                    // Counting before the comparison makes the first network 1, not 0.
                    nCount++;
                    if (((INWLItem)nwlNetwork).Id == nElementPosition)
                    {
                        nSubPos = nCount;
                        break;
                    }
                }

                // set low word of nSeqCount to the catenation of nSubPos (high 16 bits) and nTextPos (low 16 bits)
                nPosition = ((long)nSubPos << 16) + nTextPosition;
            }
            return nPosition;

        }

        /// <summary>
        /// Orders two positions by their position texts. If both contain "Network " followed by a
        /// number that ends at the next space or at the end, different numbers compare numerically,
        /// so "Network 9" sorts before "Network 10". Equal numbers, parse failures or missing
        /// keywords fall back to an invariant-culture string comparison.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            INWLImplementationObject impObj = GetImplementationObject(false);
            string sZ1 = (impObj != null) ? impObj.GetPositionText(nPosition1) : null;
            string sZ2 = (impObj != null) ? impObj.GetPositionText(nPosition2) : null;
            string sKeyword = "Network ";
            int nKeyWordLength = sKeyword.Length;
            int nE1, nE2, nZ1 = -1, nZ2 = -1;

            if (sZ1 != null)
                nZ1 = sZ1.IndexOf(sKeyword);
            if (sZ2 != null)
                nZ2 = sZ2.IndexOf(sKeyword);

            if (nZ1 != -1 && nZ2 != -1)
            {
                // The number ends at the first space after the keyword, or at the end of the text
                // when there is no space.
                nE1 = sZ1.IndexOf(" ", nZ1 + nKeyWordLength);
                nE2 = sZ2.IndexOf(" ", nZ2 + nKeyWordLength);
                if (nE1 == -1)
                    nE1 = sZ1.Length;
                if (nE2 == -1)
                    nE2 = sZ2.Length;
                if (nE1 <= sZ1.Length && nE2 <= sZ2.Length)
                {
                    int n1, n2;
                    if (int.TryParse(sZ1.Substring(nZ1 + nKeyWordLength, nE1 - nZ1 - nKeyWordLength), out n1) &&
                        int.TryParse(sZ2.Substring(nZ2 + nKeyWordLength, nE2 - nZ2 - nKeyWordLength), out n2) &&
                        n1 != n2)
                    {
                        return (n1 < n2) ? -1 : 1;
                    }
                }
            }
            // string.Compare orders a null text before any non-null text, so positions without
            // text sort first.
            return string.Compare(sZ1, sZ2, StringComparison.InvariantCulture);
        }
        #region INotifyOnVisibilityChanged Members

        /// <summary>
        /// Reports the _bShowOnlineView flag.
        /// </summary>
        public bool IsOnline
        {
            get { return _bShowOnlineView; }
        }


        #endregion
        /// <summary>
        /// Acts only on bookmarks of this object. The first top-level cell whose Tag is a long
        /// equal to the bookmark position gets HasBookmark set to bValue, and the search stops.
        /// </summary>
        private void ChangeBookmark(BookmarkEventArgs e, bool bValue)
        {
            if (e.Bookmark.ObjectGuid == this.ObjectGuid)
            {
                foreach (GfxCell cell in _gfxEdControl.Cells)
                {
                    if (cell.Tag is long && (long)cell.Tag == e.Bookmark.Position)
                    {
                        NWLNetworkCell nwlNwCell = cell as NWLNetworkCell;
                        nwlNwCell.HasBookmark = bValue;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the matching network cell as bookmarked.
        /// </summary>
        private void OnBookmarkSet(object sender, BookmarkEventArgs e)
        {
            ChangeBookmark(e, true);
        }

        /// <summary>
        /// Removes the bookmark mark from the matching network cell.
        /// </summary>
        private void OnBookmarkCleared(object sender, BookmarkEventArgs e)
        {
            ChangeBookmark(e, false);
        }
    }
}
