/*
 * Exposes one cell of a tree table view to UI Automation as a grid item. Its value is read as
 * JSON, and checkbox columns can also be toggled. The constructor registers fixed automation
 * properties and looks up the column renderer once. That renderer then decides whether Toggle is
 * offered and which writes succeed. Writes go through the model node that the view maps the tree
 * node to.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.PropertyView.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// TreeTableView Cell provider
	/// </summary>
	internal class TreeTableViewCellUiaProvider : AbstractSimpleProvider, IGridItemProvider, IValueProvider, IToggleProvider
	{
		private readonly ITreeTableViewNode _node;
		private readonly int _nColumn;
		private readonly AbstractSimpleProvider _parent;
		private readonly ITreeTableViewRenderer _renderer;

		public TreeTableViewCellUiaProvider(AbstractSimpleProvider parent, TreeTableViewNode node, int nColumn)
		{
			_node = node;
			_parent = parent;
			_nColumn = nColumn;
			// The node must already belong to a view, since View is null for a node that sits in
			// no collection.
			var model = _node.View.Model;
			if (model != null) _renderer = model.GetColumnRenderer(nColumn);

			AddStaticProperty(AutomationElementIdentifiers.ControlTypeProperty.Id, ControlType.Custom.Id);
            AddStaticProperty(AutomationElementIdentifiers.ClassNameProperty.Id, "Cell");
			AddStaticProperty(AutomationElementIdentifiers.LocalizedControlTypeProperty.Id, "cell");
			// Built from the node's position among its siblings and the column. For example, node
			// 3 in column 2 gets "3:2", and nodes under different parents can share an id.
			AddStaticProperty(AutomationElementIdentifiers.AutomationIdProperty.Id, string.Format("{0}:{1}", _node.Index, nColumn));

			AddStaticProperty(AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id, true);
			AddStaticProperty(AutomationElementIdentifiers.IsControlElementProperty.Id, true);
			AddStaticProperty(AutomationElementIdentifiers.IsContentElementProperty.Id, true);
			AddStaticProperty(AutomationElementIdentifiers.IsEnabledProperty.Id, true);
			AddStaticProperty(AutomationElementIdentifiers.IsGridItemPatternAvailableProperty.Id, true);
			AddStaticProperty(AutomationElementIdentifiers.IsValuePatternAvailableProperty.Id, true);
		}

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == GridItemPatternIdentifiers.Pattern.Id) return this;
			if (patternId == ValuePatternIdentifiers.Pattern.Id) return this;
			// Toggle is offered only for checkbox columns, matching ToggleState, which throws for
			// any other renderer.
			if (patternId == TogglePatternIdentifiers.Pattern.Id && _renderer is CheckBoxTreeTableViewRenderer) return this;
			return base.GetPatternProvider(patternId);
		}

		#region IGridItemProvider impl
		public int Column
		{
			get { return _nColumn; }
		}

		public int ColumnSpan
		{
			get { return 1; }

		}

		public IRawElementProviderSimple ContainingGrid
		{
			get { return _parent; }
		}

		public int Row
		{
			// Index counts only within the parent's child collection, not across the whole visible
			// tree.
			get { return _node.Index; }
		}

		public int RowSpan
		{
			get { return 1; }
		}
		#endregion

		#region IValueProvider impl
		public bool IsReadOnly
		{
			get { return !_node.View.GetModelNode(_node).IsEditable(_nColumn); }
		}

		public void SetValue(string value)
		{
			if (IsReadOnly)
			{
				throw new ApplicationException("Cell is readonly");
			}
			// Only plain label cells accept text, and the string is passed to the model node
			// unconverted.
			if (_renderer is LabelTreeTableViewRenderer)
			{
				var node = _node.View.GetModelNode(_node);
				if (node != null)
				{
					node.SetValue(_nColumn, value);
				}
			}
			else
			{
				throw new NotSupportedException("Cell type unsupported, cannot change text");
			}
		}

		public string Value
		{
			get
			{
				var info = new TreeTableViewCellInfo(_node, _node.View, _nColumn);

				string value = string.Empty;
				try
				{
					// The JSON holds the cell's ColumnInfo with its Type and shape-specific
					// fields; a serialization failure leaves the empty string.
					value = JsonConvert.SerializeObject(info, Formatting.Indented);
				}
				catch (JsonSerializationException)
				{
				}
				return value;
			}
		}
		#endregion

		#region IToggleProvider impl
		public void Toggle()
		{
			var toggleState = ToggleState;
			var node = _node.View.GetModelNode(_node);
			if (node != null)
			{
				// Writes the opposite of the current state: On becomes false and Off becomes true.
				node.SetValue(_nColumn, toggleState == ToggleState.On? false : true);
			}
		}

		public ToggleState ToggleState
		{
			get 
			{
				if (!(_renderer is CheckBoxTreeTableViewRenderer))
				    throw new ApplicationException(
				        "Cannot get toggle state of cell with " + _renderer.GetStringRepresentation(_node, _nColumn));
				return (bool)_node.CellValues[_nColumn] == false ? ToggleState.Off : ToggleState.On;
			}
		}
		#endregion

	}
}
