using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PropertyView2 = PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	/// <summary>
	/// A 'DropDownCellEditor' to use with .NET <see cref="TreeTableView"/>-Controls.
	/// <para>
	/// The Editor contains a track bar to set the opacity of the color which is specified
	/// in the constructor.
	/// </para>
	/// </summary>
	public class OpacityValueTreeTableViewEditor : PropertyView2.ITreeTableViewEditor4
	{
		/// <summary>
		/// Writes every slider change straight to the model node while editing, so the cell updates
		/// before the edit is accepted.
		/// </summary>
		private class ImmediateModification
		{
			private readonly PropertyView2.ITreeTableViewNode _viewNode;
			private readonly int _columnIndex;

		    internal ImmediateModification(PropertyView2.ITreeTableViewNode viewNode, int columnIndex, ColorAlphaControl control)
			{
				_viewNode = viewNode;
				_columnIndex = columnIndex;
				// The handler stays subscribed for the control's life; the instance is kept alive
				// only through this subscription.
				control.ValueChanged += OnValueChanged;
			}

		    // event handler for changes in Alpha Value
			void OnValueChanged(object sender, EventArgs e)
			{
				ColorAlphaControl alpha = sender as ColorAlphaControl;
				Debug.Assert(alpha != null, "alpha != null");
				Debug.Assert(_viewNode.View != null, "Node does no longer belong to a TreeTableView");

                	PropertyView2.ITreeTableNode element;

				element = _viewNode.View.GetModelNode(_viewNode);
				element.SetValue( _columnIndex, alpha.Value);				
            }
		}

		private bool _bEndEdit;
		
		#region Members
		// color to be shown in the treviewtable
		private readonly Color _color;
		// old value will be needed because of immediate update with AcceptEdit (to avoid flickering)
		private object _oldValue;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new <see cref="OpacityValueTreeTableViewEditor"/> with a solid <paramref name="uiColor"/>.
		/// </summary>
		/// <param name="uiColor">Color for edit (Max 3 Byte)</param>
		public OpacityValueTreeTableViewEditor(uint uiColor)
		{
			// UInt32 is used to hold CSS_000000 to CSS_00FFFFFF
		    int red	= (int)(uiColor >> 16) & 0xFF;
		    // Bits 8 to 15 are read into 'blue' and the low byte into 'green', and they are passed
		    // in that order to FromArgb, so they land in the green and blue channels respectively.
		    int blue = (int)(uiColor >> 8)  & 0xFF;
		    int green = (int)(uiColor)        & 0xFF;

			// Alpha is fixed at 255; the top byte of uiColor is ignored, e.g. 0xFF112233 gives the
			// same colour as 0x00112233.
			this._color = Color.FromArgb(255, red, blue, green);
		}
		#endregion

		#region ITreeTableViewEditor Members
		public Control BeginEdit(PropertyView2.ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			Rectangle bounds;
			ColorAlphaControl alpha;

			if (node == null)
				throw new ArgumentNullException("node");
			PropertyView2.ITreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			object value = node.CellValues[nColumnIndex];

            // save old value for ImmediateUpdate
		    _oldValue = value;

			bounds = node.GetBounds(nColumnIndex, PropertyView2.CellBoundsPortion.CellLabel);
            
			alpha = new ColorAlphaControl();
			
			alpha.Initialize(bounds, value, _color);

			new ImmediateModification(node, nColumnIndex, alpha);
			
            // Reset on each new edit; AcceptEdit sets it so FromEndEdit tells an accepted edit
            // from an immediate update.
            _bEndEdit = false;

            return alpha;
		}

		public object AcceptEdit(PropertyView2.ITreeTableViewNode node, Control control)
		{
			_bEndEdit = true;
			// no additional handling necessary to save value because negative values won't be allowed
			return ((ColorAlphaControl)control).Value;
		}

		public bool OneClickEdit(PropertyView2.ITreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		#endregion

		#region ITreeTableViewEditor2 Members

		// no extended handling necessary to save position
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			
		}

		// no extended handling necessary to save position
		public long GetPositionOffset(Control control)
		{
			return 0L;
		}
		#endregion

		#region ITreeTableViewEditor3 Members

		/// <summary>
		/// Always true, so the view is told that changes are written while the editor is still
		/// open.
		/// </summary>
		public bool ImmediateUpdate
		{
			get { return true; }
		}

		#endregion

		#region ITreeTableViewEditor4 Members

		public bool FromEndEdit
		{
			get { return _bEndEdit; }
			set { _bEndEdit = value; }
		}

		public object OldValue
		{
			get { return _oldValue; }
		}

		#endregion
	}
}
