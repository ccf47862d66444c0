/*
 * Builds the five-column tree-table model for the unit-conversion editor, whose columns are name,
 * type, setting, condition base and condition value. Its root rows are ConversionTableNode objects
 * made from clones of the editor's conversions, plus one empty edit row that is meant to stay
 * last. Initialize has to be called after the constructor to fill the rows. When a node is edited
 * it calls back the Raise methods here, which redraw the row through RaiseChanged and then fire
 * ConversionAdded, ConversionChanged, ConversionEmptyChanged or ConversionDeleted. EnsureEmptyNode
 * puts the trailing empty row back after rows are removed or inserted.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UnitConversionObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTable
{
    /// <summary>
    /// Oldname holds the previous name only for renames; type and condition changes raised by
    /// ConversionTableNode pass string.Empty.
    /// </summary>
    public delegate void ConversionNameEventHandler(ConversionTableNode node, string Oldname);

    public delegate void ConversionEventHandler(ConversionTableNode node);    
        
    public class ConversionTableModel : DefaultTreeTableModel
    {
        #region variables

        private UnitConversionEditor _parentEditor;
        /// <summary>
        /// Shared by the condition column's editor and its renderer. CreateConditionEntries fills
        /// it in this order: "TRUE", the language entry, the variable entry. The node stores the
        /// condition as an int and DoSetValue casts the chosen int back to ConversionCondition, so
        /// this order matters.
        /// </summary>
        private ArrayList ConditionList = new ArrayList();

        #endregion   

        #region constructor

        /// <summary>
        /// Instantiates a new instance of the <see cref="ConversionTableModel"/> class.
        /// </summary>
        public ConversionTableModel(UnitConversionEditor ParentEditor)
        {
            _parentEditor = ParentEditor;

            // Columns are added in the order name, type, setting, condition base, condition value.
            // ConversionTableNode reads and writes cells by ConversionColumns.IdntColumns indices,
            // so this order has to match that enum.
            AddColumn(Strings.ColumnName, HorizontalAlignment.Left, new OwnTextLabelTreeTableViewRenderer(200), TextBoxTreeTableViewEditor.TextBox, true);

            // create Types ComboBoxTreeTableViewEditor  
            List<IconComboBoxItem> items = new List<IconComboBoxItem>();

            foreach (IConversionTypeFactory ConvTFA in ParentEditor.AllConversionTypeFactories())
            {
                // Each item carries the factory's Index; choosing it passes that int to
                // ConversionTableNode.DoSetValue as the node's new IndexType.
                items.Add(new IconComboBoxItem(ConvTFA.Name, ConvTFA.SmallIcon, ConvTFA.Index));
            }

            ConversionTypeComboBoxTreeTableViewEditor ConversionTypeChoice = new ConversionTypeComboBoxTreeTableViewEditor(items);

            OwnDefaultTextIconFixedChoiceRenderer ccr = new OwnDefaultTextIconFixedChoiceRenderer(230);
            
            AddColumn(Strings.ColumnType, HorizontalAlignment.Left, ccr, ConversionTypeChoice, true);

            AddColumn(Strings.ColumnSetting, HorizontalAlignment.Left, new OwnLabelTreeTableViewRenderer(200), TextBoxTreeTableViewEditor.TextBox, false);

            // create Condition ComboBoxTreeTableViewEditor  
            CreateConditionEntries();

            FixedChoiceTreeTableViewEditor EditCon = new FixedChoiceTreeTableViewEditor(ConditionList);
            // When a row has no condition to show, the renderer draws "TRUE" in dark gray.
            OwnDefaultTextFixedChoiceRenderer ccr2 = new OwnDefaultTextFixedChoiceRenderer(ConditionList, 150, "TRUE");

            AddColumn(Strings.ColumnCondBase, HorizontalAlignment.Left, ccr2, EditCon, true);           

            // create Condition-Value TextBoxTreeTableViewEditor  
            AddColumn(Strings.ColumnCondValue, HorizontalAlignment.Left, new OwnLabelTreeTableViewRenderer(180), TextBoxTreeTableViewEditor.TextBox, false);
        }

        #endregion

        #region interface

        public void Initialize()
        {
            // Existing conversions are added first and the edit row after them, so the empty row
            // ends up last.
            FillTableWithObjectValues();
            AddNewEditRow();
        }

        private void CreateConditionEntries()
        {
            // Clearing first keeps a second call from adding the three entries twice.
            ConditionList.Clear();
            ConditionList.Add("TRUE");
            ConditionList.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConditionLanguage"));
            ConditionList.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConditionVariable"));
        }

        #endregion

        #region implementation

        private void FillTableWithObjectValues()
        {
                        
            // Each conversion is cloned, so editing a row changes the node's copy and not the list
            // entry directly.
            foreach (IUnitConversionBase oConvert in _parentEditor.GetConversionObject(false).ConversionList)
            {
                ConversionTableNode node;

                IUnitConversionBase NewConversion = (IUnitConversionBase)oConvert.Clone();

                // A conversion without a type gets a node with IndexType -1, and its type cell
                // shows as empty.
                if ( oConvert.ConversionType != null )
                    node = new ConversionTableNode(this, NewConversion, ParentEditor.GetIndexByConversionType(oConvert.ConversionType));
                else
                    node = new ConversionTableNode(this, NewConversion);

                AddRootNode(node);
            }            
        }

        private void AddNewEditRow()
        {
            ConversionTableNode node = new ConversionTableNode(this);
            AddRootNode(node);            
        }

        /// <summary>
        /// Only the last root row is checked. For example, rows [A, B] get a new empty row, rows
        /// [A, empty] are left as they are, and a table with no rows gets one.
        /// </summary>
        private void EnsureEmptyNode()
        {
            bool add = true;
            if (Sentinel.ChildCount > 0)
                add = !((Sentinel.GetChild(Sentinel.ChildCount - 1) as ConversionTableNode).IsEmpty);

            if (add)
                AddNewEditRow();
        }

        #endregion

        #region properties

        public UnitConversionEditor ParentEditor
        {
            get
            {
                return _parentEditor;
            }
        }

        public event ConversionEventHandler ConversionAdded;
        public event ConversionNameEventHandler ConversionChanged;
        public event ConversionEventHandler ConversionEmptyChanged;
        public event ConversionEventHandler ConversionDeleted;
             
        /// <summary>
        /// An unknown name removes nothing. The empty row is still ensured afterwards.
        /// </summary>
        public void RemoveConversion( string name )
        {
            ITreeTableNode TableNode = FindNodeByName(name);
            if (TableNode != null)
                RemoveRootNode(TableNode);
            EnsureEmptyNode();
        }

        public void AddConversion( IUnitConversionBase newConversion, int iInsertIndex )
        {
            // Calling this first makes Sentinel.ChildCount - 1 the empty row's index. With three
            // conversions plus the empty row, ChildCount is 4, a negative iInsertIndex inserts at
            // 3, and the empty row moves to 4.
            EnsureEmptyNode();

            int IndexType = ParentEditor.GetIndexByConversionType(newConversion.ConversionType);

            InsertRootNode((iInsertIndex >= 0) ? iInsertIndex : Sentinel.ChildCount - 1, new ConversionTableNode(this, newConversion, IndexType));
        }

        internal void RefreshConversion( IUnitConversionBase conversion )
        {
            // Looks the row up by the name inside the passed conversion, then replaces the node's
            // data with a clone of it and redraws the row. No change event is raised.
            ConversionTableNode node = FindNodeByName( conversion.ConversionName );
            int IndexType = ParentEditor.GetIndexByConversionType(conversion.ConversionType);
            node.Update( conversion, IndexType );
        }

        internal void RefreshConversion( string NodeconversionName, string newName )
        {
            // Only renames the row's conversion and redraws it. There is no name check and no
            // change event.
            ConversionTableNode node = FindNodeByName( NodeconversionName );
            node.UpdateConversionName ( newName );
        }

        /// <summary>
        /// Linear scan that returns the first row whose name matches exactly, case-sensitively, or
        /// null if none does.
        /// </summary>
        internal ConversionTableNode FindNodeByName( string name )
        {
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                ConversionTableNode node = Sentinel.GetChild(i) as ConversionTableNode;
                if (node != null && node.Conversion.ConversionName == name)
                    return node;
            }
            return null;
        }

        public void RaiseConversionChanged(ConversionTableNode node, string Oldname)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // The view is redrawn first. Then an emptied row raises ConversionEmptyChanged and any
            // other row raises ConversionChanged.
            RaiseChanged(CreateEventArgs(node));

            if (!node.IsEmpty)
            {
                DoRaiseConversionChanged(node, Oldname);
            }
            else
            {
                DoRaiseEmptyConversionChanged(node);
            }
        }

        public void RaiseConversionAdded(ConversionTableNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            RaiseChanged(CreateEventArgs(node));

            if (ConversionAdded != null)
            {
                ConversionAdded(node);
            }

            // The row that fired this has just turned from the edit row into a real conversion, so
            // a fresh empty edit row is appended after the handlers run.
            AddNewEditRow();
        }

        public void RaiseConversionDeleted(ConversionTableNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // Only notifies listeners; it neither removes the row nor redraws it.
            if (ConversionDeleted != null)
            {
                ConversionDeleted(node);
            }
        }

        public void RaiseChangedForView(ConversionTableNode node)
        {
            RaiseChanged(CreateEventArgs(node));
        }

        private void DoRaiseConversionChanged(ConversionTableNode node, string oldName)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (ConversionChanged != null)
            {
                ConversionChanged(node, oldName);
            }
        }

        private void DoRaiseEmptyConversionChanged(ConversionTableNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (ConversionEmptyChanged != null)
            {
                ConversionEmptyChanged(node);
            }
        }

        private TreeTableModelEventArgs CreateEventArgs(ConversionTableNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // The args name the sentinel as parent and give the node's position among the root
            // rows.
            return new TreeTableModelEventArgs(Sentinel,
            Sentinel.GetIndex(node), node);
        }

        /// <summary>
        /// Linear scan by ConversionId over every root row; returns null when no row matches.
        /// </summary>
        internal ConversionTableNode GetNodeByConversionId(int id)
        {
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                ConversionTableNode node = Sentinel.GetChild(i) as ConversionTableNode;
                if (node != null && node.Conversion.ConversionId == id)
                    return node;
            }
            return null;
        }

        internal ConversionTableNode GetEmptyNode()
        {
            // Ensuring first means the last root row is the empty edit row when this cast runs.
            EnsureEmptyNode();
            return (ConversionTableNode)Sentinel.GetChild(Sentinel.ChildCount - 1);
        }

        #endregion
    }
}
