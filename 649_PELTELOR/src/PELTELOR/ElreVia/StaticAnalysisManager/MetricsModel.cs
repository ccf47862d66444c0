#region using directive

using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    public class MetricsResultNode : ITreeTableNode
    {
        #region fields

        MetricsModel _model;
        
        /// <summary>
        /// key guid of metriux  value metrix result
        /// </summary>
        Dictionary<Guid, IMetricResult> _htResults;

        /// <summary>
        /// icon for pou type
        /// </summary>
        Icon _icon;

        /// <summary>
        /// signature of the program unit
        /// </summary>
        ISignature _sign;

        /// <summary>
        /// name of the signature
        /// </summary>
        private string _stSignatureName = string.Empty;
        #endregion

        /// <summary>
        /// fills the graphical output
        /// </summary>
        /// <param name="g"></param>
        /// <param name="outRect"></param>
        /// <param name="font"></param>
        /// <param name="brushNormal"></param>
        /// <param name="brushExcess"></param>
        /// <param name="pen"></param>
        /// <param name="alcolumnwidths"></param>
        /// <param name="iColumnFirst"></param>
        /// <param name="iColumnLast"></param>
        /// <returns> height of printed item or -1 (!= null)if out of printrect</returns>
        public int Print(Graphics g, Rectangle outRect, Font font, Brush brushNormal, Brush brushExcess,
            Pen pen, List<int> alColumnWidths, int iColumnFirst, int iColumnLast)
        {
            // Measures a sample with tall and descending glyphs to get a full line height. The
            // extra 3 + 3 + 6 px is padding; a 15 px line, for example, gives a 27 px row.
            int nTextHeight1 = g.MeasureString("AjgXÜ", font, 10000).ToSize().Height;
            int nTextHeight = nTextHeight1;
            nTextHeight += 3 + 3 + 6;

            // Returns -1 when even one row does not fit, so the caller can move to a new page.
            if (nTextHeight > outRect.Height)
            {
                return -1;
            }

            // store name
            int nX = outRect.X;
            Rectangle rect = new Rectangle(nX, outRect.Y, alColumnWidths[0], outRect.Height);
            // s_StringFormat is a static instance shared by all nodes, so its alignment is set
            // before every DrawString: near for the name, far for values.
            s_StringFormat.Alignment = StringAlignment.Near;
            g.DrawString(GetStringValue(0), font, brushNormal, rect, s_StringFormat);
            nX += alColumnWidths[0];

            // Column 0 is always printed first, so the range must start at 1 or later. Each
            // printed column needs a stored result for this signature, because GetResult returns
            // null otherwise.
            for (int iColumn = iColumnFirst; iColumn <= iColumnLast; iColumn++)
            {
                int iColumnWidth = alColumnWidths[iColumn];
                rect = new Rectangle(nX, outRect.Y, iColumnWidth, outRect.Height);
                Brush brush = null;

                IMetricResult result = GetResult(iColumn);
                if (result.OutOfLimit == false)
                    brush = brushNormal;
                else
                    brush = brushExcess;

                s_StringFormat.Alignment = StringAlignment.Far;
                g.DrawString(GetStringValue(iColumn), font, brush, rect, s_StringFormat);

                nX += iColumnWidth;
            }

            #region border
            // The pen belongs to the caller, so its dash style is set back to Solid after drawing.
            // The dotted separator sits 6 px above the row bottom.
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            g.DrawLine(pen, outRect.X, outRect.Y + nTextHeight - 6, outRect.X + outRect.Width, outRect.Y + nTextHeight - 6);

            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            #endregion

            return nTextHeight;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="model"></param>
        /// <param name="sign"></param>
        /// <param name="htResults"></param>
        /// <param name="stSignatureName"></param>
        public MetricsResultNode(MetricsModel model, ISignature sign,
                                 Dictionary<Guid, IMetricResult> htResults, string stSignatureName)
        {
            _model = model;
            _htResults = htResults;
            _stSignatureName = stSignatureName;
            _sign = sign;
            _icon = Common.GetIcon(sign);
        }

        /// <summary>
        /// returns the result for the given metric guid
        /// </summary>
        /// <param name="guidMetric"></param>
        /// <returns></returns>
        public IMetricResult GetResult(Guid guidMetric)
        {
            return _model.GetResult(_sign, guidMetric);
        }

        /// <summary>
        /// Maps the column to a metric through the column tag, so it depends on the column order in
        /// MetricsModel.
        /// </summary>
        public IMetricResult GetResult(int iColumn)
        {
            return _model.GetResult(_sign, iColumn);
        }
        #region ITreeTableNode Members

        /// <summary>
        /// returns false (no children present)
        /// </summary>
        public bool HasChildren
        {
            // Nodes are flat leaves under the root, so the child members below return empty
            // values.
            get { return false; }
        }

        /// <summary>
        /// returns 0 (no children)
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }
        /// <summary>
        /// returns the string representation of the column element  
        /// the signature name or the stored MetricsModel data
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public string GetStringValue(int nColumnIndex)
        {
            // Column 0 is the signature name plus the type suffix, for example a name followed by
            // " (FB)". Other columns show the metric result text.
            if (nColumnIndex == 0)
            {
                return _stSignatureName + POUTypeString;
            }

            return GetResult(nColumnIndex).Value;
        }
        
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                // Column 0 returns icon and label data for the icon label renderer. A new bitmap
                // is made from the icon on every call.
                Bitmap icon = null;
                if (_icon != null)
                    icon = Bitmap.FromHicon(_icon.Handle);

                string stTooltip = _stSignatureName + POUTypeString;
                // The library path is added to the tooltip only when it is non-empty.
                if (!String.IsNullOrEmpty(_sign.LibraryPath))
                    stTooltip += " - " + _sign.LibraryPath;

                IconLabelTreeTableViewCellData data = new IconLabelTreeTableViewCellData(icon, stTooltip);
                return data;
            }
            else
            {
                return GetResult(nColumnIndex).Value;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // The node is read-only: IsEditable is false for every column, and any write throws.
            throw (new ArgumentOutOfRangeException("nColumnIndex"));
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// returns true if the value of the column is in limit
        /// </summary>
        /// <param name="iColumn"></param>
        /// <returns></returns>
        public bool CheckLimits(int iColumn)
        {
            // Uses the same OutOfLimit test that Print uses to choose the excess brush.
            IMetricResult result = GetResult(iColumn);
            return (result.OutOfLimit == false);
        }

        #region properties
       
        /// <summary>
        /// gets the name of the signature
        /// </summary>
        public string SignatureName
        {
            get { return _stSignatureName; }
        }
       
        /// <summary>
        /// gets the signature
        /// </summary>
        public ISignature Signature
        {
            get { return _sign; }
        }
      
        /// <summary>
        /// gets the POU Type
        /// </summary>
        public string POUTypeString
        {
            get
            {
                // Types not listed here get no suffix.
                Operator pouType = _sign.POUType;
                switch (pouType)
                {
                    case Operator.FunctionBlock:
                        return " (FB)";
                    case Operator.Method:
                        return " (FUN)";
                    case Operator.PrgDecl:
                        return " (PRG)";
                }
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// output data format
        /// </summary>
        private static StringFormat s_StringFormat = new StringFormat();
    }

    /// <summary>
    /// MetricsModel provides a defined interface to the model for a 
    /// specific controller (i.e. a tree table view in this case).
    /// </summary>
    [AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/sa_view_standard_metrics.htm")]
    public class MetricsModel : AbstractTreeTableModel, IPrintableObject 
    {
        #region fields
        
        /// <summary>
        /// reference to the tree table view
        /// </summary>
        TreeTableView _treeTableView;

         /// <summary>
        /// remind sorting direction
        /// </summary>
        private bool _bLastSortedAscending;

        /// <summary>
        /// needed to get qualified POU name
        /// </summary>
        private IScope _scope;
        #endregion

        /// <summary>
        /// the metrics result for the signatures
        /// key is Signature
        /// value is hashtable with given metrics
        /// </summary>
        private Dictionary<ISignature, Dictionary<Guid, IMetricResult>> _htMetricsResult;

        #region IPrintableObject
        /// <summary>
        /// print the contoller
        /// </summary>
        public void Print()
        {            
            IPrintEngine printEngine = APEnvironment.CreatePrintEngine();
            // Printing fails with an exception when no print engine is available.
            if (printEngine == null)
                throw new ArgumentNullException("PrintEngine");
            printEngine.Print(this);
        }
        
        /// <summary>
        /// create the print painter
        /// </summary>
        /// <param name="bSelectionOnly">bool value for "print only selected"</param>
        /// <returns>the printpainter</returns>
        public IPrintPainter CreatePrintPainter(bool bSelectionOnly)
        {
            // Black is the normal brush and red the excess brush, matching the arguments of
            // MetricsResultNode.Print.
            return new MetricsTablePainter(this, _treeTableView.Font, new SolidBrush(Color.Black),
                new SolidBrush(Color.Red), bSelectionOnly);
        }
        
        /// <summary>
        /// returns title 
        /// </summary>
        public string Caption
        {
            get { return PELTELOR.ElreVia.StaticAnalysisManager.Strings.SoftwareMetrics; }
        }

        /// <summary>
        /// returns true if selection is allow
        /// </summary>
        /// <returns></returns>
        public bool AllowSelection()
        {
            return true;
        }
        #endregion
      
        /// <summary>
        /// temporary holds the last sorted metrix guid
        /// </summary>
        private Guid _guidLastSortedMetrix = Guid.Empty;
        
        public MetricsModel(TreeTableView treeTableView, Dictionary<ISignature, Dictionary<Guid, IMetricResult>> htMetricsResult, 
            IScope scope)
        {
            _treeTableView = treeTableView;
            _htMetricsResult = htMetricsResult;
            _scope = scope;

            //init the tablemodel with POU colum
            UnderlyingModel.AddColumn(Strings.ProgramUnit, HorizontalAlignment.Left, 
                IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // Every column tag must be a Guid, because GetMetricGuid unboxes it. Column 0 gets
            // Guid.Empty, so Sort(Guid.Empty) and GetColumn(Guid.Empty) refer to the signature
            // column.
            GetColumn(0).Tag = Guid.Empty;

            // add metric columns
            for (int i = 0; i < Common.SAM.Metrics.Count; i++)
            {
                IStandardMetric metric = Common.SAM.Metrics[i];
                if (metric.Active)
                {
                    int index = UnderlyingModel.AddColumn(metric.ColumnHeader, HorizontalAlignment.Right,
                            new ColoredLabelTreeTableViewRenderer(this), TextBoxTreeTableViewEditor.TextBox, false);
                    GetColumn(index).Tag = metric.MetricGuid;
                }
            }

            ImageList smallIcons = new ImageList();
            // Image order matters: Sort uses index 0 for ascending and index 1 for descending.
            smallIcons.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
                "PELTELOR.ElreVia.StaticAnalysisManager.Resources.Ascending.ico"));
            smallIcons.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
                "PELTELOR.ElreVia.StaticAnalysisManager.Resources.Descending.ico"));

            _treeTableView.SmallImageList = smallIcons;
        }
        

        public void Clear()
        {
            UnderlyingModel.ClearRootNodes();
        }

        /// <summary>
        /// result the guid of a metric by the given column index
        /// </summary>
        /// <param name="iColumn"></param>
        /// <returns></returns>
        private Guid GetMetricGuid(int iColumn)
        {
            Guid guidMetric = (Guid)GetColumn(iColumn).Tag;
            return guidMetric;
        }
        
        /// <summary>
        /// result the MetricResult for given signature and metric guid
        /// </summary>
        /// <param name="sign"></param>
        /// <param name="guidMetric"></param>
        /// <returns></returns>
        public IMetricResult GetResult(ISignature sign, Guid guidMetric)
        {
            // Returns null when either the signature or the metric has no stored result.
            if (_htMetricsResult.ContainsKey(sign))
            {
                Dictionary<Guid, IMetricResult> htResult = _htMetricsResult[sign];
                if (htResult.ContainsKey(guidMetric))
                    return htResult[guidMetric];
            }
            return null;
        }
        
        /// <summary>
        /// result the MetricResult for given signature and column
        /// </summary>
        /// <param name="sign"></param>
        /// <param name="iColumn"></param>
        /// <returns></returns>
        public IMetricResult GetResult(ISignature sign, int iColumn)
        {
            if (_htMetricsResult.ContainsKey(sign))
            {
                Dictionary<Guid, IMetricResult> htResult = _htMetricsResult[sign];
                Guid guidMetric = GetMetricGuid(iColumn);
                if (htResult.ContainsKey(guidMetric))
                    return htResult[guidMetric];
            }
            return null;
        }

        /// <summary>
        /// fill the controller with stored result
        /// </summary>
        /// <param name="guidSortedMetrix">sort controller by given metrix</param>
        public void Refill(Guid guidSortedMetrix)
        {
            try
            {
                // Suspends layout while nodes are rebuilt; the matching ResumeLayout is in the
                // finally block.
                _treeTableView.SuspendLayout();
                
                // Clears the old nodes first; without this, each refill would add the signatures
                // again.
                Clear();
                // fill tree table view
                if (_htMetricsResult != null && _htMetricsResult.Keys.Count > 0)
                {
                    foreach (ISignature sign in _htMetricsResult.Keys)
                    {
                        MetricsResultNode node =
                                new MetricsResultNode(this, sign, _htMetricsResult[sign], Common.GetQualifiedSignatureName(sign, _scope));
                        UnderlyingModel.AddRootNode(node);
                    }
                }
                
                // apply sorting if possible   
                bool bSorted = false;
                if (guidSortedMetrix != Guid.Empty)
                {
                    // Starts at 1 because column 0 carries Guid.Empty and has no metric. GetMetric
                    // returns null when no active metric carries the column's guid.
                    for (int i = 1; i < _treeTableView.Columns.Count; i++)
                    {
                        IStandardMetric metric = this.GetMetric(i);
                        if (guidSortedMetrix == metric.MetricGuid)
                        {
                            // Setting the last sorted guid before calling Sort makes Sort invert
                            // the current _bLastSortedAscending instead of starting ascending. The
                            // caller therefore controls the resulting direction through
                            // LastSortedAscending.
                            _guidLastSortedMetrix = guidSortedMetrix;
                            Sort(guidSortedMetrix);
                            bSorted = true;
                            break;
                        }
                    }
                }
                // no sort is necessary -> reset the sorting to the signature row
                if (!bSorted)
                {
                    _guidLastSortedMetrix = Guid.Empty;
                    _bLastSortedAscending = true;
                    // Because _guidLastSortedMetrix was just set to Guid.Empty, Sort sees the same
                    // guid and inverts the direction. So this reset sorts the signature column
                    // with bAscending false and shows image index 1 on column 0.
                    Sort(Guid.Empty);
                }
            }
            catch
            {
            }
            finally
            {
                _treeTableView.ResumeLayout();
            }
        }
        public void Export(StringBuilder sb, string stDelimiter, bool bWithMinMax)
        {
            // add min:/max: 
            if (bWithMinMax)
            {
                // add min row
                string stMinLine = "Min.:" + stDelimiter;
                string stMaxLine = "Max.:" + stDelimiter;
                foreach (IStandardMetric metric in Common.SAM.Metrics)
                {
                    if (metric.Active)
                    {
                        stMinLine += metric.LowerLimit;
                        stMinLine += stDelimiter;

                        stMaxLine += metric.UpperLimit;
                        stMaxLine += stDelimiter;
                    }
                }
                // remove trailing semicolon
                stMinLine = stMinLine.TrimEnd(stDelimiter.ToCharArray());
                sb.AppendLine(stMinLine);
            
                // add max row
                stMaxLine = stMaxLine.TrimEnd(stDelimiter.ToCharArray());
                sb.AppendLine(stMaxLine);
            
                // add empty line
                sb.AppendLine(String.Empty);
            }

            // add column headers -> ignore signature column

            // add semicolon
            string stColumnHeader = stDelimiter;
            // runs over Common.SAM.Metrics to preserves the column order
            foreach (IStandardMetric metric in Common.SAM.Metrics)
            {
                if (metric.Active)
                {
                    stColumnHeader += metric.Name;
                    stColumnHeader += stDelimiter;
                }
            }
            // remove trailing semicolon
            stColumnHeader = stColumnHeader.TrimEnd(stDelimiter.ToCharArray());
            sb.AppendLine(stColumnHeader);

            // add the root nodes -> the unit signatures
            for (int iIndex = 0; iIndex < UnderlyingModel.Sentinel.ChildCount; iIndex++)
            {
                MetricsResultNode node = UnderlyingModel.Sentinel.GetChild(iIndex) as MetricsResultNode;

                // The export uses the bare signature name, without the POU type suffix shown in
                // the table. Rows follow the current node order, so the export reflects the active
                // sort.
                string stLine = node.SignatureName + stDelimiter;
                // Values come from the view columns, while the header comes from the active
                // metrics in Common.SAM.Metrics. The two line up only while the active set still
                // matches the columns the constructor created.
                for (int iColumn = 1; iColumn < _treeTableView.Columns.Count; iColumn++)
                {
                    string stValue = (string)node.GetValue(iColumn);
                    
                    stLine += stValue;

                    // The delimiter is written only between columns, so this line needs no
                    // trailing trim.
                    if (iColumn < _treeTableView.Columns.Count - 1)
                        stLine += stDelimiter;
                }
                sb.AppendLine(stLine);
            }
        }

        /// <summary>
        /// gets the guid of the last/tempory sorted metrix
        /// </summary>
        public Guid GuidLastSortedMetrix
        {
            get { return _guidLastSortedMetrix; }
        }

        /// <summary>
        /// gets or sets the last sorting direction
        /// </summary>
        public bool LastSortedAscending
        {
            get { return _bLastSortedAscending; }
            set { _bLastSortedAscending = value; }
        }
      
        /// <summary>
        /// sorts the nodes by given metric
        /// </summary>
        /// <param name="guidMetric"></param>
        /// <remarks>if necessary the data nodes are sorted ascending or desceding</remarks>
        public void Sort(Guid guidMetric)
        {
            // guess the sort direction
            bool bAscending = _bLastSortedAscending;

            // A new metric always starts ascending. Sorting the same guid again toggles the
            // direction, so two clicks on one header give ascending, then descending.
            if (_guidLastSortedMetrix != guidMetric)
            {
                // if new sort metric -> sort ascending
                bAscending = true;
            }
            else
            {
                // inverse sort direction
                bAscending = !_bLastSortedAscending;
            }
            
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, false,
                new MetricsColumnComparer(GetColumn(guidMetric), bAscending));

            _guidLastSortedMetrix = guidMetric;
            _bLastSortedAscending = bAscending;

            // The loop includes column 0, so sorting by Guid.Empty marks the signature column.
            // Every other column loses its arrow and gets centred header text; the sorted column
            // keeps its alignment.
            for (int i = 0; i < _treeTableView.Columns.Count; i++)
            {
                if (GetMetricGuid(i) == guidMetric)
                {
                    if (bAscending)
                        _treeTableView.Columns[i].ImageIndex = 0;
                    else
                        _treeTableView.Columns[i].ImageIndex = 1;
                }
                else
                {
                    _treeTableView.Columns[i].ImageIndex = -1;
                    _treeTableView.Columns[i].TextAlign = HorizontalAlignment.Center;
                }
            }
        }

        /// <summary>
        /// result the model to the given viwe 
        /// </summary>
        /// <param name="viewNode"></param>
        /// <returns></returns>
        public MetricsResultNode GetModelNode(TreeTableViewNode viewNode)
        {
            return _treeTableView.GetModelNode(viewNode) as MetricsResultNode;
        }
        
        /// <summary>
        /// gets the metric to the given column index
        /// </summary>
        /// <param name="iColumn"></param>
        /// <returns></returns>
        public IStandardMetric GetMetric(int iColumn)
        {
            Guid guid = GetMetricGuid(iColumn);
            foreach(IStandardMetric metric in Common.SAM.Metrics)
            {
                if (metric.MetricGuid == guid)
                    return metric;
            }

            // Null when no metric carries the column's guid, for example column 0, unless a metric
            // uses Guid.Empty.
            return null;
        }
        
        /// <summary>
        /// gets the index of column in the tree table view to the given metric guid
        /// </summary>
        /// <param name="guidMetric"></param>
        /// <returns></returns>
        public int GetColumn(Guid guidMetric)
        {
            for (int iColumn = 0; iColumn < _treeTableView.Columns.Count; iColumn++)
            {
                Guid guid = GetMetricGuid(iColumn);
                if (guidMetric == guid)
                    return iColumn;
            }
            // Returns -1 when no column carries the guid.
            return -1;
        }
     
        /// <summary>
        /// returns true if the child in the view to the given index is selected
        /// otherwise false
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        public bool IsSelected(int iIndex)
        {
            // The index refers to the root children in their current sorted order.
            MetricsResultNode child = (MetricsResultNode)this.GetChild(iIndex);
            return _treeTableView.GetViewNode(child).Selected;
        }
        
        /// <summary>
        /// gets the count of childs
        /// </summary>
        public int ChildCount
        {
            get { return base.Sentinel.ChildCount; }
        }

        /// <summary>
        /// gets the child to the given index
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public MetricsResultNode GetChild(int i)
        {
            return this.Sentinel.GetChild(i) as MetricsResultNode;
        }
    }
} // peltelor.ElreVia.StaticAnalysisManager
