/*
 * Provides the UI pieces of the safety application editor. A factory creates the editor for
 * SafetyApplicationObject instances. Two tree-table models display compared objects and devices as
 * flat lists of leaf rows. Each model's Refill clears the table, numbers the rows from 1 in array
 * order and links every node back to the model. For object rows, a custom renderer outlines each
 * cell in a colour chosen by that column's change flag, read through GetColumnValueByIndex. The
 * two comparers give the type-ranked order in which objects and devices can be sorted before they
 * are handed to Refill.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using static _3S.ElreVia.SafetyEditor.APEnvironment;

namespace PELTELOR.ElreVia.Safety.Application
{
	/// <summary>
    /// Editorfactory for creation of Safety Application Editor
	/// </summary>
	[StorageVersion("3.4.4.70"), TypeGuid("{791D8D75-0A3E-4b24-A765-D5A65B3D04CC}")]
    public class SafetyApplicationEditorFactory : IModelessEditorViewFactory
    {
        //Construction
        public SafetyApplicationEditorFactory()
        {
        }

        /// <summary>
        /// Each call returns a new editor instance, so no editor state is shared between opened
        /// views.
        /// </summary>
        public IEditorView Create()
        {
            IEditorView safetyApplicationEditor = new SafetyApplicationEditor();

            return safetyApplicationEditor;
        }

        public string Name {
            // Display name and description come from the localized StringsSafety resources.
            get { return StringsSafety.AppEditorFactoryName; }
        }

        public string Description {
            get { return StringsSafety.AppEditorFactoryDescription; }
        }

        public Icon SmallIcon {
            // Both icons come from the shared safety icon set exposed through
            // APEnvironment.SafetyColors.
            get { return _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Icons.SafetyIconApplication; }
        }

        public Icon LargeIcon {
            get { return _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Icons.SafetyIconApplicationLarge; }
        }

        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // Accepts the object type itself or any subclass of SafetyApplicationObject, but only
            // when no embedded object types are requested; a null array and an empty array are
            // treated alike.
            return typeof(SafetyApplicationObject).IsAssignableFrom(objectType) &&
                   (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }
	}

    /// <summary>
    /// Table for SafetyEditor.Application Objects in Online compare
    /// </summary>
    public class SafetyAppObjectTableModel : AbstractTreeTableModel
    {
        //Construction
        public SafetyAppObjectTableModel()
        {
            // Index of the last of the eight columns added below, for example 0 for the line
            // column up to 7 for the base CRC. Every renderer uses it to reject higher column
            // indexes.
            int nLastColumn;
            nLastColumn = 7;
            // Column order must match the indexes used by SafetyAppObjectTableNode.GetValue and
            // GetColumnValueByIndex. The second Version and ContentCRC headers (indexes 6 and 7)
            // show the base values VersionBase and ContentCrcBase.
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnLine, HorizontalAlignment.Left, new SafetyAppLabelTreeTableViewRenderer(nLastColumn), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnType, HorizontalAlignment.Left, new SafetyAppLabelTreeTableViewRenderer(nLastColumn), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnName, HorizontalAlignment.Left, new SafetyAppLabelTreeTableViewRenderer(nLastColumn), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnDomain, HorizontalAlignment.Left, new SafetyAppLabelTreeTableViewRenderer(nLastColumn), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnVersion, HorizontalAlignment.Left, new SafetyAppLabelTreeTableViewRenderer(nLastColumn), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnContentCRC, HorizontalAlignment.Left, new SafetyAppLabelTreeTableViewRenderer(nLastColumn), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnVersion, HorizontalAlignment.Left, new SafetyAppLabelTreeTableViewRenderer(nLastColumn), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnContentCRC, HorizontalAlignment.Left, new SafetyAppLabelTreeTableViewRenderer(nLastColumn), new TextBoxTreeTableViewEditor(), false);
        }

        public void Refill(SafetyAppObjectTableNode[] objectList)
        {
            // Clearing first makes Refill replace the table contents instead of appending, so it
            // can be called again after every new comparison.
            this.UnderlyingModel.ClearRootNodes();
            // Rows keep the order of the incoming array; an empty array leaves an empty table.
            for (int i=0; i<objectList.Length; ++i)
            {
                objectList[i].Line = i+1;
                this.UnderlyingModel.AddRootNode(objectList[i]);
                // The back-reference lets a node reach the model that currently shows it; it is
                // overwritten on each Refill.
                objectList[i].Model = this;
            }
        }
    }


    /// <summary>
    /// Table for SafetyEditor.Application Devices in Online compare
    /// </summary>
    public class SafetyAppDeviceTableModel : AbstractTreeTableModel
    {
        //Construction
        public SafetyAppDeviceTableModel()
        {
            // Device rows use the plain label renderer, so no change outlines are drawn here. The
            // five columns match the indexes 0 to 4 handled by SafetyAppDeviceTableNode.GetValue
            // and SetValue.
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnLine, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnType, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnName, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnIdent, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
            this.UnderlyingModel.AddColumn(StringsSafety.AppTableColumnCreator, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(true), new TextBoxTreeTableViewEditor(), false);
        }

        public void Refill(SafetyAppDeviceTableNode[] deviceList)
        {
            // Same refill rule as the object table: clear, number rows from 1 in array order, then
            // set the model back-reference.
            this.UnderlyingModel.ClearRootNodes();
            for (int i=0; i<deviceList.Length; ++i)
            {
                deviceList[i].Line = i+1;
                this.UnderlyingModel.AddRootNode(deviceList[i]);
                deviceList[i].Model = this;
            }
        }
    }


    /// <summary>
    /// Node for SafetyEditor.Application Objects in Online compare
    /// </summary>
    public class SafetyAppObjectTableNode : GenericObject2, ITreeTableNode
    {
        /// <summary>
        /// Row number assigned by SafetyAppObjectTableModel.Refill; shown in column 0.
        /// </summary>
        private long _lLine;
        /// <summary>
        /// Comparison entry that supplies every displayed value and the change flags used by the
        /// renderer.
        /// </summary>
        private SafetyEditor.PinUtil.IObjectCompareEntry _entry;
        private SafetyAppObjectTableModel _model = null;
        /// <summary>
        /// Held and exposed through MetaObjectStub only; nothing else in this class reads it.
        /// </summary>
        private IMetaObjectStub _metaStub = null;

        //Construction - empty
		public SafetyAppObjectTableNode()
		{
		}
		
        //Construction
        internal SafetyAppObjectTableNode(SafetyEditor.PinUtil.IObjectCompareEntry entry)
        {
            // The entry is stored as given, and all text properties and change flags are read from
            // it later on demand.
            this._entry = entry;
        }

        //Copy Construction
        public SafetyAppObjectTableNode(SafetyAppObjectTableNode copyFrom)
        {
            // Copies the four references, so the copy points to the same entry, model and meta
            // stub as the source.
            this._model = copyFrom._model;
            this._lLine = copyFrom._lLine;
            this._metaStub = copyFrom._metaStub;
            this._entry = copyFrom._entry;
        }


        //Accessor methods

        internal SafetyEditor.PinUtil.IObjectCompareEntry CompareEntry
        {
            get { return _entry; }
        }


        public IMetaObjectStub MetaObjectStub
        {
            get { return _metaStub; }
            set { _metaStub = value; }
        }

        public SafetyAppObjectTableModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public long Line
        {
            get { return _lLine; }
            set { _lLine = value; }
        }

        internal SafetyEditor.PinUtil.UIntWithChangeFlags UcfLine
        {
            get
            {
                SafetyEditor.PinUtil.UIntWithChangeFlags ucf;
                // Wraps the row number in a change-flag value so the line column can be outlined
                // like the data columns.
                ucf = new SafetyEditor.PinUtil.UIntWithChangeFlags((uint)this._lLine);
                // The line cell takes over the change flag of the name, so a renamed, added or
                // deleted object is marked in its line column as well.
                ucf.Changed = _entry.Name.Changed;
                return ucf;
            }
        }

        public string ObjectName
        {
            get { return _entry.Name.ToString(); }
        }

        public string Domain
        {
            get { return _entry.Domain.ToString(); }
        }

        public string Type
        {
            get { return _entry.Type.ToString(); }
        }

        public string Version
        {
            // A missing version or CRC is shown as an empty string instead of throwing, because
            // these entry values can be null.
            get { return (_entry.Version == null) ? string.Empty : _entry.Version.ToString(); }
        }

        public string ContentCRC
        {
            get { return (_entry.ContentCrc == null) ? string.Empty : _entry.ContentCrc.ToString(); }
        }

        public string VersionBase
        {
            // The base values are plain strings on the entry and are likewise mapped from null to
            // empty.
            get { return (_entry.VersionBase == null) ? string.Empty : _entry.VersionBase; }
        }

        public string ContentCRCBase
        {
            get { return (_entry.ContentCrcBase == null) ? string.Empty : _entry.ContentCrcBase; }
        }


        //Interne Methode

        internal SafetyEditor.PinUtil.AbstractDataWithChangeFlags GetColumnValueByIndex(int nIndex)
        {
            // Returns the change-aware value behind each column, using the same indexes as
            // GetValue. The renderer reads the Changed flag of this value to pick the outline
            // colour.
            SafetyEditor.PinUtil.AbstractDataWithChangeFlags valueByColumnIndex;
            switch (nIndex)
            {
            case 0: valueByColumnIndex = this.UcfLine; break;
            case 1: valueByColumnIndex = _entry.Type; break;
            case 2: valueByColumnIndex = _entry.Name; break;
            case 3: valueByColumnIndex = _entry.Domain; break;
            // Version and ContentCrc are returned as they are and can be null; the renderer then
            // draws no outline for that cell.
            case 4: valueByColumnIndex = _entry.Version; break;
            case 5: valueByColumnIndex = _entry.ContentCrc; break;
            // The base strings are wrapped in new StringWithChangeFlags objects created on each
            // call, so their flags are whatever that constructor sets.
            case 6: valueByColumnIndex = new SafetyEditor.PinUtil.StringWithChangeFlags(_entry.VersionBase); break;
            case 7: valueByColumnIndex = new SafetyEditor.PinUtil.StringWithChangeFlags(_entry.ContentCrcBase); break;
            // Any index outside 0 to 7 yields null, which the renderer treats as no change data.
            default: valueByColumnIndex = null; break;
            }

            return valueByColumnIndex;
        }



        //ITreeTableNode : Members

        public int ChildCount
        {
            // Rows are flat leaves: no children, no parent, and the child operations below reject
            // every call.
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new System.NotSupportedException(StringsSafety.InternalErrorOccured);
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            object valueByColumnIndex;
            switch (nColumnIndex)
            {
            // Column 0 shows the 1-based line number as text; the other columns return the string
            // properties above, with empty strings for missing values.
            case 0: valueByColumnIndex = _lLine.ToString(); break;
            case 1: valueByColumnIndex = this.Type; break;
            case 2: valueByColumnIndex = this.ObjectName; break;
            case 3: valueByColumnIndex = this.Domain; break;
            case 4: valueByColumnIndex = this.Version; break;
            case 5: valueByColumnIndex = this.ContentCRC; break;
            case 6: valueByColumnIndex = this.VersionBase; break;
            case 7: valueByColumnIndex = this.ContentCRCBase; break;
            default: valueByColumnIndex = null; break;
            }

            return valueByColumnIndex;
        }

        public bool HasChildren
        {
            get { return false; }
        }
        
        /// <summary>
        /// All object cells are read-only, which matches SetValue always throwing
        /// NotSupportedException.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.NotSupportedException(StringsSafety.InternalErrorOccured);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.NotSupportedException(StringsSafety.InternalErrorOccured);
        }
    }


    /// <summary>
    /// Node for SafetyEditor.Application Devices in Online compare
    /// </summary>
	[TypeGuid("{F180052B-19AC-4a68-B6A7-3415C0CD718A}"), StorageVersion("3.4.4.70")]
    public class SafetyAppDeviceTableNode : GenericObject2, ITreeTableNode
    {
        /// <summary>
        /// Row number assigned by SafetyAppDeviceTableModel.Refill.
        /// </summary>
        private long _nLine;
        private SafetyAppDeviceTableModel _model = null;
        /// <summary>
        /// The text fields start as empty strings, but the constructor and the setters can replace
        /// them with null.
        /// </summary>
        private string _stType = string.Empty;
        private string _stName = string.Empty;
        private string _stIdent = string.Empty;
        private string _stCreator = string.Empty;

        //Construction
        public SafetyAppDeviceTableNode(string stType, string stName, string stIdent, string stCreator)
		{
            this._stType = stType;
            this._stName = stName;
            this._stIdent = stIdent;
            this._stCreator = stCreator;
		}


        //Accessor methods

        public long Line
        {
            get { return _nLine; }
            set { _nLine = value; }
        }

        public SafetyAppDeviceTableModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public string Type
        {
            get { return _stType; }
            set { _stType = value; }
        }

        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        public string Ident
        {
            get { return _stIdent; }
            set { _stIdent = value; }
        }

        public string Creator
        {
            get { return _stCreator; }
            set { _stCreator = value; }
        }


        //ITreeTableNode : Members

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new System.NotSupportedException(StringsSafety.InternalErrorOccured);
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            object valueByColumnIndex;
            switch (nColumnIndex)
            {
            // Column 0 is returned as text, while SetValue expects a boxed long for the same
            // column.
            case 0: valueByColumnIndex = _nLine.ToString(); break;
            case 1: valueByColumnIndex = _stType; break;
            case 2: valueByColumnIndex = _stName; break;
            case 3: valueByColumnIndex = _stIdent; break;
            case 4: valueByColumnIndex = _stCreator; break;
            default: valueByColumnIndex = null; break;
            }

            return valueByColumnIndex;
        }

        public bool HasChildren
        {
            get { return false; }
        }
        
        /// <summary>
        /// Every cell reports read-only, even though SetValue below accepts writes to all five
        /// columns.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
            // Each cast requires the matching runtime type: column 0 needs a boxed long, so a
            // boxed int throws InvalidCastException, and columns 1 to 4 need strings or null.
            case 0: _nLine = (long)value; break;
            case 1: _stType = (string)value; break;
            case 2: _stName = (string)value; break;
            case 3: _stIdent = (string)value; break;
            case 4: _stCreator = (string)value; break;
            // Indexes outside 0 to 4 throw ArgumentException instead of being ignored.
            default: throw new System.ArgumentException(StringsSafety.InternalErrorOccured);
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.NotSupportedException(StringsSafety.InternalErrorOccured);
        }
    }


    /// <summary>
    /// Label renderer for the object table that draws the normal cell text and then outlines the
    /// cell when its compared value has a change flag.
    /// </summary>
    public class SafetyAppLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        //Private Attributreposition
        private int _nLastColumn;

        
        //Construction
        internal SafetyAppLabelTreeTableViewRenderer(int nLastColumn) : base(true)
        {
            // Highest column index this renderer accepts; the object table passes 7.
            _nLastColumn = nLastColumn;
        }


        //ITreeTableViewRenderer : Members

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Column indexes above the configured last column are rejected before anything is
            // drawn.
            if (nColumnIndex > _nLastColumn)
            {
                throw new System.ArgumentException("nColumnIndex");
            }

            // The base label is drawn first so the coloured outline lands on top of it.
            base.DrawCell(node, nColumnIndex, g);

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new System.ArgumentException(StringsSafety.InternalErrorOccured);
            }

            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.LabelArea);
            // Shrinking the rectangle by 2 pixels keeps the thick outline inside the label area
            // instead of spilling onto neighbouring cells.
            rect.Width = rect.Width - 2;
            rect.Height = rect.Height - 2;

            // The cast assumes the model node is a SafetyAppObjectTableNode, so this renderer only
            // works with the object table model.
            SafetyAppObjectTableNode appNode = (SafetyAppObjectTableNode)view.GetModelNode(node);
            SafetyEditor.PinUtil.AbstractDataWithChangeFlags changeData = appNode.GetColumnValueByIndex(nColumnIndex);

            if (changeData != null)
            {
                // Transparent serves as the no-outline marker. For example, a cell flagged Added
                // gets SafetyColorEditAdded, and a cell with any flag other than Changed, Added or
                // Deleted stays Transparent and is not outlined.
                Color drawCellBorderColor = Color.Transparent;
                if (_3S.ElreVia.SafetyEditor.PinUtil.ChangeFlags.Changed == changeData.Changed)
                {
                    drawCellBorderColor = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorEditChanged;
                }
                if (_3S.ElreVia.SafetyEditor.PinUtil.ChangeFlags.Added == changeData.Changed)
                {
                    drawCellBorderColor = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorEditAdded;
                }
                if (_3S.ElreVia.SafetyEditor.PinUtil.ChangeFlags.Deleted == changeData.Changed)
                {
                    drawCellBorderColor = _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Colors.SafetyColorEditDeleted;
                }

                if (drawCellBorderColor != Color.Transparent)
                {
                    // The pen comes from the shared PaintObjects helper, which supplies the thick
                    // pen for the chosen colour.
                    Pen pen = PaintObjects.GetThickPen(drawCellBorderColor);
                    g.DrawRectangle(pen, rect);
                }
            }
        }

        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // Der Editierbereich ist genau so wie der Label-Bereich:
            Rectangle rcEditableArea = node.GetBounds(nColumnIndex, CellBoundsPortion.LabelArea);
            return rcEditableArea;
        }
    }


    /// <summary>
    /// Enables the order of the ObjectTableNodes for the in the program image
    /// </summary>
    public class ObjectTableNodeComparer : System.Collections.Generic.IComparer<SafetyAppObjectTableNode>
    {
        public ObjectTableNodeComparer()
        {
        }

        /// <summary>
        /// Ranks object types into groups, where a lower rank sorts first. PRG and FB share rank 2,
        /// and PAR falls into the same rank 6 as every unknown type. Matching is case-sensitive, so
        /// "app" is ranked 6, not 0.
        /// </summary>
        private int RateType(SafetyAppObjectTableNode node)
        {
            int nRating;
            switch (node.Type)
            {
            case "APP":		nRating = 0; break;
            case "TASK":	nRating = 1; break;
            case "PRG":
            case "FB":		nRating = 2; break;
            case "GVL":		nRating = 3; break;
            case "MAP":		nRating = 4; break;
            case "CNF":		nRating = 5; break;
            case "PAR":		// falls through
            default:		nRating = 6; break;
            }

            return nRating;
        }

        public int Compare(SafetyAppObjectTableNode x, SafetyAppObjectTableNode y)
        {
            int nCompareResult;
            // RateType is evaluated again for each comparison. A lower rank always wins regardless
            // of domain or name: a TASK node (rank 1) sorts before a GVL node (rank 3).
            if (RateType(x) < RateType(y))
            {
                nCompareResult = -1;
            }
            else if (RateType(x) > RateType(y))
            {
                nCompareResult = 1;
            }
            else
            {
                // Within one rank, nodes are ordered by domain and then by object name, both
                // case-insensitive. For example, two FB nodes in domain "A" named "Pump" and
                // "motor" compare as "motor" < "pump", so "motor" comes first.
                nCompareResult = string.Compare(x.Domain, y.Domain, true);
                if (nCompareResult != 0)
                {
                    return nCompareResult;
                }

                nCompareResult = string.Compare(x.ObjectName, y.ObjectName, true);
                if (nCompareResult != 0)
                {
                    return nCompareResult;
                }

                // Equal rank, domain and name give 0, so the relative order of such nodes depends
                // on the sort algorithm used by the caller.
                nCompareResult = 0;
            }

            return nCompareResult;
        }
    }


    /// <summary>
    /// Enables the order of the DeviceTableNodes for the in the program image
    /// </summary>
    public class DeviceTableNodeComparer : System.Collections.Generic.IComparer<SafetyAppDeviceTableNode>
    {
        public DeviceTableNodeComparer()
        {
        }

        /// <summary>
        /// Ranks device types: SAFEPLC 0, SAFEDEV 1, STDDEF 2, and XVARDEF and all other types 3.
        /// Matching is case-sensitive.
        /// </summary>
        private int RateType(SafetyAppDeviceTableNode node)
        {
            int nRating;
            switch (node.Type)
            {
            case "SAFEPLC": nRating = 0; break;
            case "SAFEDEV": nRating = 1; break;
            case "STDDEF": nRating = 2; break;
            case "XVARDEF": // falls through
            default:		nRating = 3; break;
            }

            return nRating;
        }

        public int Compare(SafetyAppDeviceTableNode x, SafetyAppDeviceTableNode y)
        {
            int nCompareResult;
            if (RateType(x) < RateType(y))
            {
                nCompareResult = -1;
            }
            else if (RateType(x) > RateType(y))
            {
                nCompareResult = 1;
            }
            else
            {
                // Within one rank only the name is compared, case-insensitively. Ident and Creator
                // are not consulted, so two same-rank devices named "Door" and "door" compare as
                // equal.
                nCompareResult = string.Compare(x.Name, y.Name, true);
                if (nCompareResult != 0)
                {
                    return nCompareResult;
                }

                nCompareResult = 0;
            }

            return nCompareResult;
        }
    }
}
