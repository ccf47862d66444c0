/*
 * Acts as the UI Automation fragment root for a TreeTableView control and presents it as a grid
 * whose rows are the top-level nodes. Navigation starts here. The first and last child calls build
 * node providers that have this object as both parent and root and an empty path, and those
 * providers reach the control back through the Control property. Descriptive properties are
 * registered once at construction, while the grid members read the control's nodes and model on
 * each call.
 */
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.PropertyView2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    internal class TreeTableViewUiaProvider : AbstractFragmentRootProvider, IGridProvider
    {
        /// <summary>
        /// Set once in the constructor and required to be non-null; node providers reach the
        /// control through it by way of the Control property.
        /// </summary>
        private TreeTableView _control;

        public TreeTableViewUiaProvider(TreeTableView control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            _control = control;
            AddStaticProperty(AutomationElementIdentifiers.ControlTypeProperty.Id,
                ControlType.Custom.Id);
            AddStaticProperty(AutomationElementIdentifiers.ClassNameProperty.Id, "TreeTableView");
            AddStaticProperty(AutomationElementIdentifiers.LocalizedControlTypeProperty.Id, "TTView");
            // The control's Name is read only once, so renaming the control later does not change
            // the reported AutomationId.
            AddStaticProperty(AutomationElementIdentifiers.AutomationIdProperty.Id, _control.Name);
            AddStaticProperty(AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsControlElementProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsContentElementProperty.Id, true);
            AddStaticProperty(AutomationElementIdentifiers.IsGridPatternAvailableProperty.Id, true);
        }

        public override object GetPatternProvider(int patternId)
        {
            if (patternId == GridPatternIdentifiers.Pattern.Id)
            {
                return this;
            }
            return base.GetPatternProvider(patternId);
        }

        public TreeTableView Control => _control;

        protected override string GetName()
        {
            return "TreeTableView";
        }

        protected override IntPtr GetWindowHandle()
        {
            return Control.Handle;
        }

        protected override IRawElementProviderFragment GetFirstChild()
        {
            if (!Control.Nodes.Any<TreeTableViewNode>())
            {
                return null;
            }
            // An empty path marks a top-level node; each deeper level appends its ancestor's index
            // to it.
            return new TreeTableViewNodeUiaFragmentProvider(Control.Nodes.First<TreeTableViewNode>(), this, this, new List<int>());
        }

        protected override IRawElementProviderFragment GetLastChild()
        {
            if (!Control.Nodes.Any<TreeTableViewNode>())
            {
                return null;
            }
            return new TreeTableViewNodeUiaFragmentProvider(Control.Nodes.Last<TreeTableViewNode>(), this, this, new List<int>());
        }

        /// <summary>
        /// Declares a server-side provider and asks UI Automation to use COM threading for calls
        /// into it.
        /// </summary>
        public override ProviderOptions ProviderOptions => ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading;

        public int ColumnCount => _control.Model.ColumnCount;

        /// <summary>
        /// Row indexes the top-level nodes only. An empty tree throws ApplicationException before
        /// any range check, and with 3 top-level nodes a row of 3 throws
        /// ArgumentOutOfRangeException. Deeper rows are reached through each node provider's own
        /// grid.
        /// </summary>
        public IRawElementProviderSimple GetItem(int row, int column)
        {
            if (!_control.Nodes.Any<TreeTableViewNode>())
            {
                throw new ApplicationException("Grid contains no items");
            }
            if (_control.Nodes.Count <= row)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (_control.Model.ColumnCount <= column)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            var node = _control.Nodes[row];
            return new TreeTableViewCellUiaProvider(this, node, column);
        }

        public int RowCount
        {
            get
            {
                // Only top-level nodes count as rows, so expanding a node adds no rows here.
                if (!_control.Nodes.Any<TreeTableViewNode>())
                {
                    return 0;
                }
                return _control.Nodes.Count;
            }
        }
    }
}
