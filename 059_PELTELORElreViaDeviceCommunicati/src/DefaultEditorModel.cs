/*
 * Tree-table model that lists a gateway driver's parameter descriptions as flat rows, one per
 * editable description, with a name column and a value column. DefaultEditorModel keeps the
 * parameter object and the descriptions from the last Refill. Each ParameterNode reads and writes
 * its value through the model by parameter Id, so Refill must run before any node is asked for a
 * value. A write is converted and passed to the description's Validate before it is stored, and
 * then the model raises a change event for that row.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	// PTS: 1140556
	/// <summary>
	/// ParamModel - contains a table of parameters
	/// </summary>
	internal class DefaultEditorModel : AbstractTreeTableModel
	{
		private IGatewayParams _gwParams;
		private IGatewayParamDescription[] _gwParamDescs;

		/// <summary>
		/// standard ctor
		/// </summary>
		internal DefaultEditorModel()
			: base()
		{
			// The column order here must match COLUMNINDEX_PARAMETER and COLUMNINDEX_VALUE in
			// ParameterNode.
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnParameterName"), HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnValueName"), HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
		}

		internal void Refill(IGatewayParamDescription[] gwParamDescs, IGatewayParams gwParams)
		{
			_gwParams = gwParams;
			_gwParamDescs = gwParamDescs;

			// create/fill a new tree
			this.UnderlyingModel.ClearRootNodes();

			foreach (IGatewayParamDescription gwParamDesc in _gwParamDescs)
			{
				// A description that implements IGatewayParamDescription2 and reports ReadOnly
				// gets no row, while a plain IGatewayParamDescription is always shown.
				if (!(gwParamDesc is IGatewayParamDescription2) || !((IGatewayParamDescription2)gwParamDesc).ReadOnly)
					this.UnderlyingModel.AddRootNode(new ParameterNode(this, gwParamDesc));
			}
		}

		internal IGatewayParams GetGatewayParams()
		{
			return _gwParams;
		}

		internal object GetGatewayParameter(ParameterNode node)
		{
			return _gwParams[node.ParameterId];
		}

		internal void SetGatewayParameter(ParameterNode node, object value)
		{
			_gwParams[node.ParameterId] = value;
			// The event carries the index that the Sentinel reports for this node, so the view can
			// refresh that row.
			this.RaiseChanged(new TreeTableModelEventArgs(null, this.Sentinel.GetIndex(node), node));
		}
	}

	// PTS: 1140556
	internal class ParameterNode : ITreeTableNode
	{
		private const int COLUMNINDEX_PARAMETER = 0;
		private const int COLUMNINDEX_VALUE = 1;

		private DefaultEditorModel _model;
		private IGatewayParamDescription _gwParamDesc;
		private bool _bReadOnly;

		internal ParameterNode(DefaultEditorModel model, IGatewayParamDescription gwParamDesc)
		{
			_model = model;
			_gwParamDesc = gwParamDesc;
			if (gwParamDesc is IGatewayParamDescription2)
			{
				_bReadOnly = ((IGatewayParamDescription2)gwParamDesc).ReadOnly;
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMNINDEX_PARAMETER:
					if (this._bReadOnly)
					{
						// For example, a read-only parameter named Port appears as Port followed
						// by the localized read-only word in parentheses.
						return this._gwParamDesc.Name + " (" + Strings.ReadOnly + ")";
					}
					return this._gwParamDesc.Name;

				case COLUMNINDEX_VALUE:
					object value = this._model.GetGatewayParameter(this);
					// A null value shows as an empty cell instead of throwing.
					return value != null ? value.ToString() : string.Empty;

				default:
					throw new ArgumentException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case COLUMNINDEX_PARAMETER:
					throw new ArgumentException("Cannot change the name of the parameter", "nColumnIndex");
				case COLUMNINDEX_VALUE:
					// The cell text is converted to the description's ParamType and validated
					// first; if either call throws, nothing is stored and no change event is
					// raised.
					object gwParameter = DeviceCommunicationHelper.ConvertToGatewayParameter(value, _gwParamDesc.ParamType);
					_gwParamDesc.Validate(gwParameter);
					_model.SetGatewayParameter(this, gwParameter);
					break;
				default:
					throw new ArgumentException("", "nColumnIndex");
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Rows are always leaves, so child lookups return -1 or null and swapping does
			// nothing.
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public bool IsEditable(int nColumnIndex)
		{
			if (nColumnIndex == COLUMNINDEX_VALUE && !this._bReadOnly)
				return true;
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		internal object _Value
		{
			get { return null; }
		}

		internal uint ParameterId
		{
			// The Id is cast to uint because that is the key used to index the parameter object.
			get { return (uint)_gwParamDesc.Id; }
		}
	}
}
