/*
 * Provides the base cells of the network editor. AbstractNWLCell carries an item id, finds the
 * editor's adapter through its control's parent, and collects key/value pairs of visible content
 * that it hands out through IUiaVisibleContentProvider. AbstractNWLBasicCell builds on it with a
 * fixed size, move and select permissions, four neighbour links and a set of modification flags,
 * all kept as plain fields with no checks between them.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Basic implementaion
    /// </summary>
    internal abstract class AbstractNWLCell : GfxCell, IUiaVisibleContentProvider
    {
        private long        _nItemId;
        private Dictionary<string, string> _visibleContent;

        /// <summary>
        /// Without an id, ItemId starts at -1; subclasses may set it later through the protected
        /// setter.
        /// </summary>
        public AbstractNWLCell()
        {
            _nItemId        = -1;
        }

        public AbstractNWLCell(long nItemId)
        {
            _nItemId = nItemId;
        }

        #region NWL

        public long ItemId
        {
            get { return _nItemId; }
            protected set { _nItemId = value; }
        }

        /// <summary>
        /// Resolves the adapter on each read. It returns null when the cell's control is not
        /// parented to an NWLEditor, and also when the editor's adapter is not an IAdapter.
        /// </summary>
        public IAdapter Adapter
        {
            get
            {
                NWLEditor editor = Control.Parent as NWLEditor;
                if(editor != null)
                    return editor.Adapter as IAdapter;
                
                return null;
            }
        }

        /// <summary>
        /// The dictionary is created on first use. A repeated key overwrites the earlier value, so
        /// each key holds only its latest value.
        /// </summary>
        protected void UpdateVisibleContent(string key, string value)
        {
            if (_visibleContent == null)
            {
                _visibleContent = new Dictionary<string, string>();
            }
            _visibleContent[key] = value;
        }

        /// <summary>
        /// Returns null until UpdateVisibleContent has run once. After that it returns the live
        /// dictionary itself, so later updates show up in a result already handed out.
        /// </summary>
        public Dictionary<string, string> GetSerializedRepresentation()
        {
            return _visibleContent;
        }
        #endregion
    }

    /// <summary>
    /// Base implementaion for cell which have single child cell
    /// </summary>
    internal abstract class AbstractNWLBasicCell : AbstractNWLCell, INeighborCells, IModificationCell
    {
        #region fields
        private GfxCell     _cellLeftNeighbor       = null;
        private GfxCell     _cellRightNeighbor      = null;
        private GfxCell     _cellUpperNeighbor      = null;
        private GfxCell     _cellLowerNeighbor      = null;

        private bool _bAdded = false;
        private bool _bDeleted = false;
        private bool _bChanged = false;
        private bool _bAccepted = false;

        private bool _bDeletedAfter = false;
        private bool _bDeletedBefore = false;
        private bool _bInserted = false;
        #endregion

        #region constructor
        public AbstractNWLBasicCell()
            : base()
        {
        }

        public AbstractNWLBasicCell(long nItemId)
            : base(nItemId)
        {
        }
        #endregion

        #region overwrites

        /// <summary>
        /// Reports the current Size as the preferred size, so layout keeps whatever size the cell
        /// already has.
        /// </summary>
        public override System.Drawing.Size PreferredSize
        {
            get { return base.Size; }
        }

        public override bool UserCanMove
        {
            get { return true; }
        }

        public override bool UserCanResize
        {
            get { return false; }
        }

        public override bool UserCanSelect
        {
            get
            {
                return true;
            }
        }
        #endregion 

        #region INeighborCells Members

        /// <summary>
        /// Neighbour links are stored one-sided: setting LeftCell here does not make this cell the
        /// other cell's RightCell, so callers link both sides themselves.
        /// </summary>
        public virtual GfxCell LeftCell
        {
            get { return _cellLeftNeighbor; }
            set { _cellLeftNeighbor = value; }
        }

        public virtual GfxCell RightCell
        {
            get { return _cellRightNeighbor; }
            set { _cellRightNeighbor = value; }
        }

        public virtual GfxCell UpperCell
        {
            get { return _cellUpperNeighbor; }
            set { _cellUpperNeighbor = value; }
        }

        public virtual GfxCell LowerCell
        {
            get { return _cellLowerNeighbor; }
            set { _cellLowerNeighbor = value; }
        }
        #endregion

        #region IModificationCell Members

        /// <summary>
        /// The seven modification flags are independent, and nothing stops a cell from being both
        /// Added and Deleted, so callers keep them consistent.
        /// </summary>
        public bool Added
        {
            get { return _bAdded; }
            set { _bAdded = value; }
        }

        public bool Deleted
        {
            get { return _bDeleted; }
            set { _bDeleted = value; }
        }

        public bool Changed
        {
            get { return _bChanged; }
            set { _bChanged = value; }
        }

        public bool Accepted
        {
            get { return _bAccepted; }
            set { _bAccepted = value; }
        }

        public bool DeletedAfter
        {
            get { return _bDeletedAfter; }
            set { _bDeletedAfter = value; }
        }

        public bool DeletedBefore
        {
            get { return _bDeletedBefore; }
            set { _bDeletedBefore = value; }
        }

        public bool Inserted
        {
            get { return _bInserted; }
            set { _bInserted = value; }
        }
        #endregion
    }
}
