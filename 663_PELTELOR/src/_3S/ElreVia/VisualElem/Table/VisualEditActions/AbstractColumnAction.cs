using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
    /// <summary>
    /// The base class for column actions
    /// </summary>
    internal abstract class AbstractColumnAction : IColumnAction
    {
        /// <summary>
        /// Executes the column action
        /// </summary>
        /// <param name="owner">The owner of the column</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="newSubelements">The subelements</param>
        /// <returns>The column configuration</returns>
        public abstract ColumnConfiguration Execute(GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, Hashtable newSubelements);

        /// <summary>
        /// Gets the type node of the column
        /// </summary>
        /// <param name="owner">The owner of the column</param>
        /// <param name="iColIndex">The index of the column</param>
        /// <returns>The column's type node</returns>
        protected ITypeNode GetColumnRootNode(GenericVisualElem owner, int iColIndex)
        {
            // Finds the first root type node that has the "TableColumns" attribute, then resolves
            // "Columns.Column.[i]" below it. Returns null when either step finds nothing, and the
            // first match when several nodes match.
            ITypeNode rootNode = null;
            StringBuilder sb = new StringBuilder();
            sb.Append("Columns.Column.[").Append(iColIndex).Append("]");

            bool bFound = false;
            ITypeNode[] rootNodes = owner.DescriptionTree.TypeNodes;
            int i = 0;
            while (!bFound && (i < rootNodes.Length))
            {
                if (rootNodes[i].Attributes.HasAttribute("TableColumns"))
                {
                    bFound = true;
                }
                else
                {
                    i++;
                }
            }

            if (bFound)
            {
                ITypeNode[] columns = Utilities.FindTypeNodesByPath(rootNodes[i], sb.ToString());
                if (columns != null && columns.Length > 0)
                {
                    rootNode = columns[0];
                }
            }
            return rootNode;
        }

        /// <summary>
        /// Gets the type node of the column
        /// </summary>
        /// <param name="tableColumnsNode">The 'Columns' node</param>
        /// <param name="iColIndex">The index of the column</param>
        /// <returns>The column's type node</returns>
        protected ITypeNode GetColumnRootNode(ITypeNode tableColumnsNode, int iColIndex)
        {
            ITypeNode returnValue = null;

            // Expects exactly two children under the columns node. The loop still looks at every
            // child named "Column", so in a release build a different count is tolerated.
            System.Diagnostics.Debug.Assert(tableColumnsNode.ChildCount == 2, "tableColumnsNode.ChildCount == 2");

            // it should always be like that, but you never know...
            for (int i = 0; i < tableColumnsNode.ChildCount; i++)
            {
                ITypeNode cntColumns = tableColumnsNode.GetChild(i);
                if (cntColumns.Name.Equals("Column"))
                {
                    for(int j = 0; j < cntColumns.ChildCount;j++)
                    {
                        ITypeNode cntCol = cntColumns.GetChild(j);
                        // Children of the "Column" array are named by their bracketed index, so
                        // column 4 is matched by the name "[4]".
                        if(cntCol.Name.Equals("[" + iColIndex.ToString() + "]"))
                        {
                            return cntCol;
                        }
                    }
                }
            }

            // Reached only when no matching column child exists, so the result is null.
            return returnValue;
        }
        /// <summary>
        /// Reads the column configuration form an existing column
        /// </summary>
        /// <param name="typeNode">The type node of the column</param>
        /// <param name="owner">The owner of the column</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="iPrefixCutLength">The prefix cut length</param>
        protected void ReadConfiguration(ITypeNode typeNode, GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, int iPrefixCutLength)
        {
            ReadConfiguration(typeNode, owner, columnConfiguration, null, iPrefixCutLength);
        }

        /// <summary>
        /// Reads the column configuration form an existing column
        /// </summary>
        /// <param name="typeNode">The type node of the column</param>
        /// <param name="owner">The owner of the column</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="stPrefix">The prefix value</param>
        /// <param name="iPrefixCutLength">The prefix cut length</param>
        protected void ReadConfiguration(ITypeNode typeNode, GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, string stPrefix, int iPrefixCutLength)
        {
            // Walks the subtree depth-first and records each node's value under its path, with the
            // first iPrefixCutLength characters removed. This turns absolute paths into paths
            // relative to the column or template, so a configuration can be written to a different
            // column index.
            string stPath = typeNode.CompletePath;
            if (stPrefix != null)
            {
                stPath = stPrefix + stPath;
            }

            IVisualElemMember vem = owner.GetVisualElemMember(stPath);
            // When the prefixed path has no member, the unprefixed path is tried next. A value
            // found that way is kept, but is recorded under the prefixed path together with that
            // path's CRC.
            if (vem == null)
            {
                string stFallBackPath = stPath;
                stPath = typeNode.CompletePath;
                vem = owner.GetVisualElemMember(stPath);
                if (vem != null)
                {
                    // special case: the value of the referenced vem should be used,
                    // but the vem's crc should remain the same since it's the original field.
                    vem = new VisualElemMember(Utilities.CalculateCrc32(stFallBackPath), stPath, vem.Value);
                    stPath = stFallBackPath;
                }
            }
            if (vem != null)
            {
                // iPrefixCutLength must not exceed the path length, or Substring throws.
                // AddConfigurationItem keeps the first value stored for a given path.
                columnConfiguration.AddConfigurationItem(stPath.Substring(iPrefixCutLength), vem.Value);
            }

            int iChildrenCount = typeNode.ChildCount;
            for (int i = 0; i < iChildrenCount; i++)
            {
                ReadConfiguration(typeNode.GetChild(i), owner, columnConfiguration, stPrefix, iPrefixCutLength);
            }
        }

        /// <summary>
        /// Delete the existing configuration of the column
        /// </summary>
        /// <param name="owner">The owner of the column</param>
        /// <param name="iColumnIndex">The index of the column</param>
        protected void DeleteExistingConfiguration(GenericVisualElem owner, int iColumnIndex)
        {
            DeleteExistingConfiguration(owner, iColumnIndex, null);
        }

        /// <summary>
        /// Delete the existing configuration of the column
        /// </summary>
        /// <param name="owner">The owner of the column</param>
        /// <param name="iColumnIndex">The index of the column</param>
        /// <param name="rootNodeOptional">The root node in case it is already known</param>
        protected void DeleteExistingConfiguration(GenericVisualElem owner, int iColumnIndex, ITypeNode rootNodeOptional)
        {
            // Reuses ReadConfiguration only to list every member path in the column. With a cut
            // length of 0 the paths stay absolute and can be passed straight to owner.Remove.
            ColumnConfiguration columnConfigurationTemp = new ColumnConfiguration(iColumnIndex);

            ITypeNode rootNode = null;
            if (rootNodeOptional != null)
            {
                rootNode = rootNodeOptional;
            }
            else
            {
                rootNode = GetColumnRootNode(owner, iColumnIndex);
            }

            if (rootNode != null)
            {
                ReadConfiguration(rootNode, owner, columnConfigurationTemp, 0);

                ICollection paths = columnConfigurationTemp.GetPaths();

                IVisualElemMember vem = null;

                foreach (object path in paths)
                {
                    // actually, this should not happen
                    if (path is string)
                    {
                        // this may be null for unknown reasons (e.g. not yet needed)
                        vem = owner.GetVisualElemMember((string)path);

                        if (vem != null)
                        {
                            owner.Remove(vem, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a column configuration
        /// </summary>
        /// <param name="stColumnRootPath">The path to the column's type node</param>
        /// <param name="owner">The owner of the column</param>
        /// <param name="columnConfiguration">The column configuration</param>
        protected void WriteColumnConfiguration(string stColumnRootPath, GenericVisualElem owner,
            ColumnConfiguration columnConfiguration)
        {
            // Each stored relative path is appended to stColumnRootPath, so the paths must start
            // with the separator that the read left in place. After cutting the column root, a
            // path begins with ".".
            ICollection paths = columnConfiguration.GetPaths();

            object value = null;
            string path = null;
            StringBuilder sb = null;
            IVisualElemMember vem = null;

            foreach (object iPath in paths)
            {
                // actually, this should not happen
                if (iPath is string)
                {
                    path = (string)iPath;

                    value = columnConfiguration.GetValue(path);

                    sb = new StringBuilder();
                    sb.Append(stColumnRootPath).Append(path);

                    // this may be null for unknown reasons (e.g. not yet needed)
                    vem = owner.GetVisualElemMember(sb.ToString(), true, value);

                    if (vem != null)
                    {
                        vem.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the key of the template subelement
        /// </summary>
        /// <param name="iColumnIndex">The index of the column</param>
        /// <returns>The key of the template's subelements</returns>
        internal static string GetTemplateKey(int iColumnIndex)
        {
            // HINT: sync with StructElemDelegate.HandleEvent
            StringBuilder sb = new StringBuilder();
            sb.Append("Columns.Column.[").Append(iColumnIndex).Append("].Template");
            return sb.ToString();
        }

        /// <summary>
        /// Gets the node of the columns
        /// </summary>
        /// <param name="owner">The owner</param>
        /// <returns>The type node for the columns</returns>
        protected IDynamicArrayNode GetColumnsNode(GenericVisualElem owner)
        {
            // Returns the first child of "Columns" only when "Columns" has exactly two children
            // and that first child is a dynamic array. In every other case it returns null.
            IDynamicArrayNode returnValue = null;

            IVisualElemMember vem = owner.GetVisualElemMember("Columns");
            if((vem != null) && (vem.Value is ITypeNode))
            {
                ITypeNode rootNode = (ITypeNode)vem.Value;
                if(rootNode.ChildCount == 2)
                {
                    ITypeNode childNode = rootNode.GetChild(0);

                    if(childNode is IDynamicArrayNode)
                    {
                        returnValue = (IDynamicArrayNode)childNode;
                    }                    
                }
            }

            return returnValue;
        }
    }
    /// <summary>
    /// The base class for edit actions with the table visual element
    /// </summary>
    internal abstract class AbstractTableEditHandler : PELTELOR.ElreVia.VisualElem.VisualEditActions.IVisualElemEditHandler
    {
        /// <summary>
        /// The owning generic visual element
        /// </summary>
        private GenericVisualElem _owner;

        /// <summary>
        /// The visual table element
        /// </summary>
        protected GenericVisualElem.VisualTableElem _visualTableElem;

        private static readonly Pen LINE_PEN;
        static AbstractTableEditHandler()
        {
            // One dotted pen is shared by every handler and never disposed, so callers must not
            // dispose or change the pen from GetDottedLinePen.
            LINE_PEN = new Pen(Color.Black);
            LINE_PEN.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="owner">The owner of the table</param>
        /// <param name="visualTableElem">The visual element of the table</param>
        internal AbstractTableEditHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
        {
            this._owner = owner;
            this._visualTableElem = visualTableElem;
        }
        /// <summary>
        /// Determines wether the point is near a point of the table
        /// </summary>
        /// <param name="x">The horizontal value of the point</param>
        /// <param name="y">The vertical value of the point</param>
        /// <returns>True if the point is near a point of the table</returns>
        public abstract bool IsClickedToModify(int x, int y);

        /// <summary>
        /// Gets the cursor type depending on the position of the cursor
        /// </summary>
        /// <param name="x">The horizontal value of the cursor</param>
        /// <param name="y">The vertical value of the cursor</param>
        /// <param name="csState">The cursor state</param>
        /// <returns>The cursor to show</returns>
        public abstract System.Windows.Forms.Cursor GetCursor(int x, int y, ref CursorState csState);

        /// <summary>
        /// Handles the mouse down event on the table
        /// </summary>
        /// <param name="x">The horizontal value of the cursor</param>
        /// <param name="y">The vertical value of the cursor</param>
        /// <param name="bProcessed">True if the event has been processed</param>
        /// <returns>The undoable action to perform after the event has been processed</returns>
        public abstract IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed);

        /// <summary>
        /// Handles the mouse move event on the table
        /// </summary>
        /// <param name="x">The horizontal value of the cursor</param>
        /// <param name="y">The vertical value of the cursor</param>
        /// <param name="bProcessed">True if the event has been processed</param>
        /// <returns>The undoable action to perform after the event has been processed</returns>
        public abstract IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed);

        /// <summary>
        /// Handles the mouse up event on the table
        /// </summary>
        /// <param name="x">The horizontal value of the cursor</param>
        /// <param name="y">The vertical value of the cursor</param>
        /// <param name="bProcessed">True if the event has been processed</param>
        /// <returns>The undoable action to perform after the event has been processed</returns>
        public abstract IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed);

        /// <summary>Refer to IVisualEditorActionHandler.HandleKeyDown</summary>
        /// <param name="key">Refer to IVisualEditorActionHandler.HandleKeyDown</param>
        /// <param name="modifiers">Refer to IVisualEditorActionHandler.HandleKeyDown</param>
        /// <param name="iMouseX">Refer to IVisualEditorActionHandler.HandleKeyDown</param>
        /// <param name="iMouseY">Refer to IVisualEditorActionHandler.HandleKeyDown</param>
        /// <returns>Refer to IVisualEditorActionHandler.HandleKeyDown</returns>
        public abstract bool HandleKeyDown(Keys key, Keys modifiers, int iMouseX, int iMouseY);

        /// <summary>Refer to IVisualEditorActionHandler.HandleKeyUp</summary>
        /// <param name="key">Refer to IVisualEditorActionHandler.HandleKeyDown</param>
        /// <param name="modifiers">Refer to IVisualEditorActionHandler.HandleKeyDown</param>
        /// <param name="iMouseX">Refer to IVisualEditorActionHandler.HandleKeyDown</param>
        /// <param name="iMouseY">Refer to IVisualEditorActionHandler.HandleKeyDown</param>
        /// <returns>Refer to IVisualEditorActionHandler.HandleKeyUp</returns>
        public abstract bool HandleKeyUp(Keys key, Keys modifiers, int iMouseX, int iMouseY);

        /// <summary>
        /// Gets the rectangle of the table
        /// </summary>
        /// <returns>The rectangle of the table</returns>
        protected Rectangle GetRect()
        {
            return _visualTableElem.GetRect();
        }

        /// <summary>
        /// Does additional painting work on the finished table. Can be overwritten !
        /// </summary>
        /// <param name="graphics">Graphics object</param>
        public abstract void DoAdditionalPainting(Graphics graphics);

        /// <summary>
        /// Gets the owner of the table
        /// </summary>
        /// <returns>The generic visual element which is owning the table</returns>
        protected GenericVisualElem GetOwner()
        {
            return this._owner;
        }

        /// <summary>
        /// Gets the int value of a member
        /// </summary>
        /// <param name="vem">The member</param>
        /// <param name="iDefaultValue">The default value</param>
        /// <returns>The member's int value</returns>
        protected int GetIntValue(IVisualElemMember vem, int iDefaultValue)
        {
            // Only int and short values are read. Values of any other numeric type, and null, give
            // iDefaultValue.
            int returnValue = iDefaultValue;
            if (vem != null && vem.Value != null)
            {
                if (vem.Value is int)
                {
                    returnValue = (int)vem.Value;
                }
                else if (vem.Value is short)
                {
                    returnValue = (short)vem.Value;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the path of the column width
        /// </summary>
        /// <param name="iColIndex">The index of the column</param>
        /// <returns>The member's path</returns>
        protected string GetColumnWidthPath(int iColIndex)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Columns.Column.[").Append(iColIndex).Append("].Width");
            return sb.ToString();
        }

        /// <summary>
        /// Gets the pen for painting the preview lines
        /// </summary>
        /// <returns>The preview pen</returns>
        protected Pen GetDottedLinePen()
        {
            return LINE_PEN;
        }

        /// <summary>
        /// Shows the wait cursor of the table visual element
        /// </summary>
        /// <param name="bShow">True if the wait cursor shall be shown</param>
        protected void ShowWaitCursor(bool bShow)
        {
            // Does nothing when the application has no active form, for example while another
            // application has focus.
            if (System.Windows.Forms.Form.ActiveForm != null)
            {
                if (bShow)
                {
                    System.Windows.Forms.Form.ActiveForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                }
                else
                {
                    System.Windows.Forms.Form.ActiveForm.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Gets the row header width
        /// </summary>
        protected int RowHeaderWidth
         {
            get
            {
                // Gives 0 unless the show-row-header member is a bool set to true. A missing or
                // non-int width also gives 0.
                int iRowHeaderWidth = 0;
                string pathShowRowHeader = this._visualTableElem.PathShowRowHeader;
                if (!string.IsNullOrEmpty(pathShowRowHeader))
                {
                    IVisualElemMember vem = this._owner.GetVisualElemMember(pathShowRowHeader);
                    if (vem != null && vem.Value != null && vem.Value is bool && Convert.ToBoolean(vem.Value))
                    {
                        string pathRowHeaderWidth = this._visualTableElem.PathRowHeaderWidth;
                        if (!string.IsNullOrEmpty(pathRowHeaderWidth))
                        {
                            vem = this._owner.GetVisualElemMember(pathRowHeaderWidth);
                            iRowHeaderWidth = this.GetIntValue(vem, 0);
                        }
                    }
                }
                return iRowHeaderWidth;
            }
        }
    }
    /// <summary>
    /// Stores the column configuration
    /// </summary>
    internal sealed class ColumnConfiguration
    {
        #region Fileds
        /// <summary>
        /// The index of the source column
        /// </summary>
        private int _iSourceColumnIndex;
        
       ///<summary>holds the configured inputs for the visu subelement</summary>
        private Hashtable _inputs;

        ///<summary>holds the configured complex inputs for the visu subelement</summary>
        private Hashtable _complexInputs;
    
        /// <summary>
        /// A collection of the column configurations
        /// </summary>
        private Hashtable _configuration = new Hashtable();
        #endregion

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iSourceColumnIndex">The index of the source column</param>
        internal ColumnConfiguration(int iSourceColumnIndex)
        {
            this._iSourceColumnIndex = iSourceColumnIndex;
        }

        /// <summary>
        /// Adds a column configuration item
        /// </summary>
        /// <param name="stPath">The path to the type node</param>
        /// <param name="value">The value</param>
        internal void AddConfigurationItem(string stPath, object value)
        {
            // The first value for a path wins and later adds are ignored. Use SetConfigurationItem
            // to overwrite one.
            if (!this._configuration.ContainsKey(stPath))
            {
                this._configuration.Add(stPath, value);
            }
        }

        /// <summary>
        /// Sets a configuration item
        /// </summary>
        /// <param name="stPath">The path to the type node</param>
        /// <param name="value">The value</param>
        internal void SetConfigurationItem(string stPath, object value)
        {
            if (this._configuration.ContainsKey(stPath))
            {
                // remove the old one
                this._configuration.Remove(stPath);
            }
            AddConfigurationItem(stPath, value);
        }

        /// <summary>
        /// gets the column configuration paths
        /// </summary>
        internal ICollection GetPaths()
        {
            // This is the live key collection. Changing the configuration while enumerating it
            // throws.
            return this._configuration.Keys;
        }

        /// <summary>
        /// Gets the value of the configuration item
        /// </summary>
        /// <param name="stPath">The path of the configuration value</param>
        /// <returns>The value</returns>
        internal object GetValue(string stPath)
        {
            // Hashtable returns null for a missing path, so an unknown path cannot be told apart
            // from a stored null.
            return this._configuration[stPath];
        }

        /// <summary>
        /// Determines whether the column configuration is a template
        /// </summary>
        /// <returns>True if the configuration is a template</returns>
        internal bool IsTemplateSelected()
        {
            bool bReturnValue = false;
            // Template reads store relative paths such as ".UseTemplate", so this matches the flag
            // read from a template.
            string pathTemplateSelected = ".UseTemplate";
            if (this._configuration.ContainsKey(pathTemplateSelected))
            {
                object obUseTemplate = this._configuration[pathTemplateSelected];
                if(obUseTemplate != null && obUseTemplate is bool)
                {
                    bReturnValue = (bool)obUseTemplate;
                }
            }
            return bReturnValue;
        }

        #region Properties

        ///<summary>holds the configured inputs for the visu subelement</summary>
        internal Hashtable Inputs
        {
            get {
                return this._inputs;
            }
            set {
                this._inputs = value;
            }
        }

        ///<summary>holds the configured complex inputs for the visu subelement</summary>
        internal Hashtable ComplexInputs
        {
            get {
                return this._complexInputs;
            }
            set {
                this._complexInputs = value;
            }

        }
        #endregion
        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnConfiguration of column {0} ", this._iSourceColumnIndex);
        }
        #endregion
    }
    /// <summary>
    /// The column copy action
    /// </summary>
    internal sealed class ColumnCopyAction : AbstractColumnAction
    {
        /// <summary>
        /// Index of the source column
        /// </summary>
        private int _iSourceIndex;

        /// <summary>
        /// Index of the target column
        /// </summary>
        private int _iTargetIndex;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iSourceIndex">The index of the source column</param>
        /// <param name="iTargetIndex">The index of the target column</param>
        internal ColumnCopyAction(int iSourceIndex, int iTargetIndex)
        {
            this._iSourceIndex = iSourceIndex;
            this._iTargetIndex = iTargetIndex;
        }
        /// <summary>
        /// Copies a column
        /// </summary>
        /// <param name="owner">The owner of the columns</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="newSubelements">The subelements</param>
        /// <returns></returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            // The read result is passed directly to the write. The columnConfiguration argument is
            // only returned unchanged and takes no part in the copy.
            ColumnReadAction colRead = new ColumnReadAction(this._iSourceIndex);
            ColumnWriteAction colWrite = new ColumnWriteAction(this._iTargetIndex);

            ColumnConfiguration readColumnConfigurationTemp = colRead.Execute(owner, null, newSubelements);
            colWrite.Execute(owner, readColumnConfigurationTemp, newSubelements);

            return columnConfiguration;
        }

        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnCopyAction: Copy column {0} to column {1}", this._iSourceIndex,
                this._iTargetIndex);
        }
        #endregion
    }
    /// <summary>
    /// The read action for columns
    /// </summary>
    internal sealed class ColumnReadAction : AbstractColumnAction
    {
        /// <summary>
        /// The index of the source column
        /// </summary>
        private int _iSourceIndex;

        /// <summary>
        /// An optional fixed root type node
        /// </summary>
        private ITypeNode _rootNode;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iSourceIndex">The index of the source column</param>
        internal ColumnReadAction(int iSourceIndex)
        {
            this._iSourceIndex = iSourceIndex;
        }
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iSourceIndex">The index of the source column</param>
        internal ColumnReadAction(int iSourceIndex, ITypeNode tableColumnsNode)
        {
            this._iSourceIndex = iSourceIndex;

            // since the "_DataArrayDesc" is hidden (and it is not a table,
            // the click event which calls GetSelectedColumnIndex would fail completely
            
            this._rootNode = this.GetColumnRootNode(tableColumnsNode, this._iSourceIndex);
            
        }

        /// <summary>
        /// Reads the columns configuration
        /// </summary>
        /// <param name="owner">The owner of the columns</param>
        /// <param name="columnConfiguration">Always null (not used here)</param>
        /// <param name="newSubelements">Not used here (only in write actions)</param>
        /// <returns>The column configuration</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, System.Collections.Hashtable newSubelements)
        {
            ColumnConfiguration readColumnConfigurationTemp = new ColumnConfiguration(this._iSourceIndex);

            ITypeNode rootNode = this._rootNode;

            if (rootNode == null)
            {
                rootNode = GetColumnRootNode(owner, this._iSourceIndex);
            }

            if (rootNode != null)
            {
                // Cutting the column root's full path keeps paths relative, for example ".Width",
                // so ColumnWriteAction can write them under another index.
                int iPrefixCutLength = rootNode.CompletePath.Length;

                ReadConfiguration(rootNode, owner, readColumnConfigurationTemp, iPrefixCutLength);
            }

            return readColumnConfigurationTemp;
        }

        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnReadAction: Read column {0}", this._iSourceIndex);
        }
        #endregion
    }
    /// <summary>
    /// The column template copy action
    /// </summary>
    internal sealed class ColumnTemplateCopyAction : AbstractColumnAction
    {
        /// <summary>
        /// Index of the source column
        /// </summary>
        private int _iSourceIndex;

        /// <summary>
        /// Index of the target column
        /// </summary>
        private int _iTargetIndex;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iSourceIndex">The index of the source column</param>
        /// <param name="iTargetIndex">The index of the target column</param>
        internal ColumnTemplateCopyAction(int iSourceIndex, int iTargetIndex)
        {
            this._iSourceIndex = iSourceIndex;
            this._iTargetIndex = iTargetIndex;
        }

        /// <summary>
        /// Copies a column template
        /// </summary>
        /// <param name="owner">The owner of the column template</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="newSubelements">The subelements</param>
        /// <returns>The column configuration</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            ColumnTemplateReadAction colRead = new ColumnTemplateReadAction(this._iSourceIndex);
            ColumnTemplateWriteAction colWrite = new ColumnTemplateWriteAction(this._iTargetIndex);

            ColumnConfiguration readColumnConfigurationTemp = colRead.Execute(owner, null, newSubelements);
            colWrite.Execute(owner, readColumnConfigurationTemp, newSubelements);

            return columnConfiguration;
        }

        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnTemplateCopyAction: Copy column {0} to column {1}", this._iSourceIndex,
                this._iTargetIndex);
        }
        #endregion
    }
    /// <summary>
    /// The read column template action
    /// </summary>
    internal sealed class ColumnTemplateReadAction : AbstractColumnAction
    {
        /// <summary>
        /// The index of the source column template
        /// </summary>
        private int _iSourceIndex;
        
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iSourceIndex">The index of the source column templatee</param>
        internal ColumnTemplateReadAction(int iSourceIndex)
        {
            this._iSourceIndex = iSourceIndex;
        }

        /// <summary>
        /// Reads all properties of a column template
        /// </summary>
        /// <param name="owner">The owner of the template</param>
        /// <param name="columnConfiguration">Always null (not used here)</param>
        /// <param name="newSubelements">Not used here (only in write actions)</param>
        /// <returns>The column configuration</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, System.Collections.Hashtable newSubelements)
        {
            ColumnConfiguration readColumnConfigurationTemp = new ColumnConfiguration(this._iSourceIndex);
            string stSubElemKeyTempl = GetTemplateKey(this._iSourceIndex);

            // A missing template subelement gives an empty configuration with null inputs.
            GenericVisualElem templateElement = owner.GetSubelement(stSubElemKeyTempl);

            if (templateElement != null)
            {
                // The dot is included in the cut length, so template paths are stored without a
                // leading separator. This is why ColumnTemplateWriteAction appends "." to its
                // root.
                string stPrefix = stSubElemKeyTempl + ".";
                int iPrefixCutLength = stPrefix.Length;

                ITypeNode[] typeNodes = templateElement.DescriptionTree.TypeNodes;
                if (typeNodes != null && typeNodes.Length > 0)
                {
                    for (int i = 0; i < typeNodes.Length; i++)
                    {
                            this.ReadConfiguration(typeNodes[i], templateElement, readColumnConfigurationTemp,
                                    stPrefix, iPrefixCutLength);
                    }
                }

                readColumnConfigurationTemp.Inputs = templateElement.ConfiguredInputs;
                readColumnConfigurationTemp.ComplexInputs = templateElement.AllComplexInputs;
            }

            return readColumnConfigurationTemp;
        }

        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnTemplateReadAction: Read column {0}", this._iSourceIndex);
        }
        #endregion
    }
    /// <summary>
    /// The write action for columns
    /// </summary>
    internal sealed class ColumnWriteAction : AbstractColumnAction
    {
	    /// <summary>
        /// The index of the target column
        /// </summary>
        private int _iTargetIndex;

        /// <summary>
        /// An optional fixed column configuration to write
        /// </summary>
        private ColumnConfiguration _columnConfiguration;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iTargetIndex">The index of the target column</param>
        internal ColumnWriteAction(int iTargetIndex)
        {
            this._iTargetIndex = iTargetIndex;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iTargetIndex">The index of the target column</param>
        /// <param name="columnConfiguration">An optional column configuration to write</param>
        internal ColumnWriteAction(int iTargetIndex, ColumnConfiguration columnConfiguration)
        {
            this._iTargetIndex = iTargetIndex;
            this._columnConfiguration = columnConfiguration;
        }

        /// <summary>
        /// Writes the column configuration
        /// </summary>
        /// <param name="owner">The owner of the columns</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="newSubelements">Not used here</param>
        /// <returns>Always null</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            if (this._columnConfiguration != null)
            {
                columnConfiguration = this._columnConfiguration;
            }

            // Old members of the target are removed first so that values missing from the new
            // configuration don't survive from the previous column. The root node is looked up
            // again afterwards.
            this.DeleteExistingConfiguration(owner, this._iTargetIndex);

            ITypeNode typeNodeOfTargetColumn = GetColumnRootNode(owner, this._iTargetIndex);
            if (typeNodeOfTargetColumn != null)
            {
                string stColumnRootPath = typeNodeOfTargetColumn.CompletePath;
                // A null configuration makes WriteColumnConfiguration throw. When the copy action
                // is used, the read supplies a non-null one.
                WriteColumnConfiguration(stColumnRootPath, owner, columnConfiguration);
            }

            return null;
        }

        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnWriteAction: Write column {0}", this._iTargetIndex);
        }
        #endregion
    }
    /// <summary>
    /// The column write template action
    /// </summary>
    internal sealed class ColumnTemplateWriteAction : AbstractColumnAction
    {
        /// <summary>
        /// The index of the target column
        /// </summary>
        private int _iTargetIndex;

        /// <summary>
        /// An optional fixed column configuration to write
        /// </summary>
        private ColumnConfiguration _columnConfiguration;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iTargetIndex">The index of the target column</param>
        internal ColumnTemplateWriteAction(int iTargetIndex)
        {
            this._iTargetIndex = iTargetIndex;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iTargetIndex">The index of the target column</param>
        /// <param name="columnConfiguration">An optional column configuration to write</param>
        internal ColumnTemplateWriteAction(int iTargetIndex, ColumnConfiguration columnConfiguration)
        {
            this._iTargetIndex = iTargetIndex;
            this._columnConfiguration = columnConfiguration;
        }

        /// <summary>
        /// Writes the column configuration
        /// </summary>
        /// <param name="owner">The owner of the column template</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="newSubelements">The subelements</param>
        /// <returns>The column configuration</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            if (this._columnConfiguration != null)
            {
                columnConfiguration = this._columnConfiguration;
            }

            string stSubElemKeyTempl = GetTemplateKey(this._iTargetIndex);
            string stColumnRootPath = stSubElemKeyTempl + ".";

            GenericVisualElem templateElement = owner.GetSubelement(stSubElemKeyTempl);
            
            if (templateElement == null)
            {
                // Creates a new template when the column has none yet. An existing one is cleared,
                // so that only the written configuration remains.
                templateElement = TreeBuilder.Instance.CreateTemplateSubelement(System.Guid.Empty, stSubElemKeyTempl);
            }
            else
            {
                templateElement.DeleteVisualElemMembers();
            }

            WriteColumnConfiguration(stColumnRootPath, templateElement, columnConfiguration);

            templateElement.ConfiguredInputs = columnConfiguration.Inputs;
            templateElement.AllComplexInputs = columnConfiguration.ComplexInputs;

            // The property tree is rebuilt only after members and inputs are set, so that it
            // reflects the new values.
            templateElement.CreatePropertyTree();

            // Hashtable.Add throws when newSubelements already holds a template for this index.
            newSubelements.Add(stSubElemKeyTempl, templateElement);

            return columnConfiguration;
        }

        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnTemplateWriteAction: Write column {0}", this._iTargetIndex);
        }
        #endregion
    }
    /// <summary>
    /// Appends a column to the table
    /// </summary>
    internal sealed class ColumnAppendAction : AbstractColumnAction
    {
        /// <summary>
        /// The index of the target column
        /// </summary>
        private int _iTargetIndex;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iTargetIndex">The index of the target column</param>
        internal ColumnAppendAction(int iTargetIndex)
        {
            this._iTargetIndex = iTargetIndex;
        }

        /// <summary>
        /// Apends the column
        /// </summary>
        /// <param name="owner">The owner of the columns</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="newSubelements">Not used here (only in write actions)</param>
        /// <returns>Always null</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            IDynamicArrayNode dt = GetColumnsNode(owner);

            if(dt != null)
            {
                // The array grows first so the target column's node exists before
                // GetColumnRootNode. _iTargetIndex is expected to equal the new last index.
                dt.AddChild();

                ITypeNode typeNodeColumn = GetColumnRootNode(owner, this._iTargetIndex);
                if (typeNodeColumn != null)
                {
                    string stColumnRootPath = typeNodeColumn.CompletePath;
                
                    IVisualElemDelegate2 visuDelegate2 = owner.ElemDelegate as IVisualElemDelegate2;

                    if (visuDelegate2 != null)
                    {
                        int iChildrenCount = dt.ChildCount;

                        // Reports the newly appended child, which is the last one, to the owner's
                        // delegate. The delegate in this assembly ignores it.
                        ITypeNode child = dt.GetChild(iChildrenCount - 1);

                        visuDelegate2.DynamicArrayChildInserted(owner, dt, child);
                    }

                    WriteColumnConfiguration( stColumnRootPath, owner, columnConfiguration);
                }
            }
            return null;
        }

        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnAppendAction: Append column {0}", this._iTargetIndex);
        }
        #endregion
    }
    /// <summary>
    /// Creates and appends a column template
    /// </summary>
    internal sealed class ColumnTemplateCreateAction : AbstractColumnAction
    {
        /// <summary>
        /// The index of the target column
        /// </summary>
        private int _iTargetIndex;
	
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iTargetIndex">The index of the target column</param>
        internal ColumnTemplateCreateAction(int iTargetIndex)
        {
            this._iTargetIndex = iTargetIndex;
        }

        /// <summary>
        /// Appends a column template
        /// </summary>
        /// <param name="owner">The owner of the column template</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="newSubelements">The subelements</param>
        /// <returns>Always null</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner,
            ColumnConfiguration columnConfiguration, System.Collections.Hashtable newSubelements)
        {
            string templateKey = GetTemplateKey(this._iTargetIndex);

            // new element
            GenericVisualElem newTemplate = TreeBuilder.Instance.CreateTemplateSubelement(Guid.Empty, templateKey);
            // Throws when newSubelements already holds this key. The new template gets no property
            // tree here.
            newSubelements.Add(templateKey, newTemplate);

            string stColumnRootPath = GetTemplateKey(this._iTargetIndex) + ".";
            WriteColumnConfiguration(stColumnRootPath, newTemplate, columnConfiguration);

            return null;
        }

        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnTemplateCreateAction: Create column {0}", this._iTargetIndex);
        }
        #endregion
    }

    /// <summary>
    /// Deletes a column from the table
    /// </summary>
    internal sealed class ColumnDeleteAction : AbstractColumnAction
    {
        /// <summary>
        /// The index of the column to delete
        /// </summary>
        private int _iDeleteIndex;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="iDeleteIndex">The index of the column to delete</param>
        internal ColumnDeleteAction(int iDeleteIndex)
        {
            this._iDeleteIndex = iDeleteIndex;
        }

        /// <summary>
        /// Deletes a column
        /// </summary>
        /// <param name="owner">The owner of the columns</param>
        /// <param name="columnConfiguration">The column configuration</param>
        /// <param name="newSubelements">Not used here (only in write actions)</param>
        /// <returns>Always null</returns>
        public override ColumnConfiguration Execute(GenericVisualElem owner, 
            ColumnConfiguration columnConfiguration, Hashtable newSubelements)
        {
            IDynamicArrayNode dt = GetColumnsNode(owner);
			
            if(dt != null)
            {
                // The column's members are removed before the array node, because the member paths
                // are found through the column's type node, which must still exist.
                this.DeleteExistingConfiguration(owner, this._iDeleteIndex);

                // The columns node is looked up again after the member removal. RemoveChild is
                // called on it without a null check.
                dt = GetColumnsNode(owner);

                dt.RemoveChild(this._iDeleteIndex);

                IVisualElemDelegate2 visuDelegate2 = owner.ElemDelegate as IVisualElemDelegate2;

                if (visuDelegate2 != null)
                {
                    visuDelegate2.DynamicArrayChildDeleted(owner, dt, this._iDeleteIndex);
                }
            }
            return null;
        }

        #region Debugging

        /// <summary>Creates a human readable output</summary>
        /// <returns>Human readable output</returns>
        public override string ToString()
        {
            return string.Format("ColumnDeleteAction: Delete column {0}", this._iDeleteIndex);
        }
        #endregion
    }
}
