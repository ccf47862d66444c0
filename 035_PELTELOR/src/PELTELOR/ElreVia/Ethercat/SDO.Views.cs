/*
 * Supplies the pieces of a tree-table grid that shows SDO rows (or Sercos IDN rows): renderers
 * that draw text and check boxes in a lighter shade when the view or the row's SDONode is
 * read-only, a model that builds the column set and adds, inserts and removes SDONode root rows,
 * an editor for generic value cells, and two cell-data types for real and string values. The model
 * wires the value column to MyGenericCellTreeTableViewRenderer.Generic and
 * MyGenericCellTreeTableViewEditor.Silent, so an out-of-range entry there is clamped instead of
 * rejected. Editing runs from BeginEdit, which builds a control whose Tag holds the original cell
 * data, to AcceptEdit, which reads that Tag to pick parsing and validation and returns a new
 * cell-data object. Each renderer and editor variant is exposed as a shared static instance.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.UtilitiesContrib;
using FixedChoiceCellTreeTableViewCellData = PELTELOR.ElreVia.PropertyView.Controls.FixedChoiceCellTreeTableViewCellData;
using GenericCellDataType = PELTELOR.ElreVia.PropertyView.Controls.GenericCellDataType;
using GenericCellTreeTableViewCellData = PELTELOR.ElreVia.PropertyView.Controls.GenericCellTreeTableViewCellData;
using Range32CellTreeTableViewCellData = PELTELOR.ElreVia.PropertyView.Controls.Range32CellTreeTableViewCellData;

namespace PELTELOR.ElreVia.Ethercat
{
	#region TreeTableViewRenderer

	/// <summary>
	/// Value-column renderer: draws like the base generic renderer, except the fore color is
	/// lightened for read-only rows or a read-only view.
	/// </summary>
	internal class MyGenericCellTreeTableViewRenderer : GenericCellTreeTableViewRenderer
	{
		/// <summary>
		/// Single shared instance handed out by Generic; the model registers it for the value
		/// column.
		/// </summary>
		private static ITreeTableViewRenderer s_Generic = new MyGenericCellTreeTableViewRenderer();
		public MyGenericCellTreeTableViewRenderer()
		{
		}
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // The as-cast yields null for model nodes that are not SDONode; then only the
            // view-wide ReadOnly flag can trigger the lighter color.
            var sdoNode = node.View.GetModelNode(node) as SDONode;
            if (node.View.ReadOnly || ((sdoNode != null) && (sdoNode.ReadOnly)))
            {
                // ControlPaint.LightLight gives a much lighter shade of the view's fore color, so
                // read-only text looks greyed out.
                return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }
		public static ITreeTableViewRenderer Generic
		{
			get
			{
				return s_Generic;
			}
		}
	}

	/// <summary>
	/// Text-column renderer with the same read-only dimming rule as the generic renderer above.
	/// </summary>
	internal class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Shared instance built with bPathEllipses false; NormalString returns it and all text
		/// columns of the model use it.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false);
		public MyLabelTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
		}
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			var sdoNode = node.View.GetModelNode(node) as SDONode;
			if (node.View.ReadOnly || ((sdoNode != null) && (sdoNode.ReadOnly)))
			{
				return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}
		public static ITreeTableViewRenderer NormalString
		{
			get
			{
				return s_normalString;
			}
		}
	}

	/// <summary>
	/// Draws bool cells as a centred checked or unchecked bitmap, faded when read-only.
	/// </summary>
	internal class MyCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
        private static ITreeTableViewRenderer s_checkBox = new MyCheckBoxTreeTableViewRenderer();
        /// <summary>
        /// Both bitmaps are loaded once, from resources found through the TreeTableView type, and
        /// reused for every cell.
        /// </summary>
        private static Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);
        private static Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);

		public MyCheckBoxTreeTableViewRenderer()
		{
		}

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (ReferenceEquals(node, null))
                throw new ArgumentNullException("node");

            // A value that is not a bool draws nothing at all, so such a cell appears empty.
            var value = node.CellValues[nColumnIndex];

            // Calculate the placement of the image
            var rgBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

            if (value is bool)
            {
                // Draw the image
                var image = (bool)value ? s_checkedImage : s_uncheckedImage;
                // Centring uses integer division: a content area 40 wide with a 13-pixel image
                // gives Left + (40 - 13) / 2 = Left + 13.
                g.DrawImageUnscaled(image, rgBounds.Left + (rgBounds.Width - image.Width) / 2, rgBounds.Top + (rgBounds.Height - image.Height) / 2, image.Width, image.Height);

                SDONode sdoNode = node.View.GetModelNode(node) as SDONode;

                if (node.View.ReadOnly || ((sdoNode != null) && (sdoNode.ReadOnly)))
                {
                    // Alpha 160 of 255 paints the background color over the image at the same
                    // position and size, fading the box without hiding it; the using block
                    // disposes the brush.
                    using (Brush transparentBrush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                    {
                        g.FillRectangle(transparentBrush, rgBounds.Left + (rgBounds.Width - image.Width) / 2, rgBounds.Top + (rgBounds.Height - image.Height) / 2, image.Width, image.Height);
                    }
                }
            }
        }

		public static ITreeTableViewRenderer CheckBox
		{
			get
			{
				return s_checkBox;
			}
		}
	}
	#endregion

	#region TreeTableViewModel

	/// <summary>
	/// Tree-table model of SDONode root rows; it owns the column layout and wraps view updates
	/// around structural changes.
	/// </summary>
	internal class RemoteDeviceSDOConfigModel : AbstractTreeTableModel
	{
		private TreeTableView _view;
		/// <summary>
		/// Set once in the constructor; it only decides whether column 1 is titled IDN or
		/// index/subindex.
		/// </summary>
		private bool _bIsSercos;
		/// <summary>
		/// Maps a view column position to a fixed logical column id, because three columns are
		/// optional. Without the startup-logic columns the positions 0..5 map to ids 0,1,2,3,4,8,
		/// so the comment column keeps id 8.
		/// </summary>
		private List<int> _columnMap = new List<int>();

		public bool IsSercos
		{
			get
			{
				return _bIsSercos;
			}
		}
        
		/// <summary>
		/// Throws ArgumentOutOfRangeException for a position at or beyond the number of columns
		/// added in the constructor.
		/// </summary>
		public int MapColumn(int nColumnIndex)
		{
			return _columnMap[nColumnIndex];
		}
		
		public RemoteDeviceSDOConfigModel(TreeTableView view, bool bIsSercos)
		{
			_bIsSercos = bIsSercos;
			_view = view;

			// Each AddColumn is followed by its _columnMap.Add, so list order and column order
			// stay in step. The last argument is true only for the value, abort, jump, next-line
			// and comment columns.
			UnderlyingModel.AddColumn(Strings.TreetableColumnLine, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			_columnMap.Add(0);

			if (bIsSercos)
			{
				UnderlyingModel.AddColumn(Strings.TreetableColumnIDN, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			}
			else
			{
				UnderlyingModel.AddColumn(Strings.TreetableColumnIndexSubIndex, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			}
			// Both header variants share logical id 1.
			_columnMap.Add(1);

			UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			_columnMap.Add(2);

			// The Silent editor clamps invalid entries through Trim instead of throwing.
			UnderlyingModel.AddColumn(Strings.TreetableColumnValue, HorizontalAlignment.Left, MyGenericCellTreeTableViewRenderer.Generic, MyGenericCellTreeTableViewEditor.Silent, true);
			_columnMap.Add(3);

			UnderlyingModel.AddColumn(Strings.TreetableColumnBitLength, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			_columnMap.Add(4);

			// This static flag is read only here, so the abort, jump and next-line columns are
			// fixed when the model is built; changing the flag later does not add or remove them.
			if (EtherCATAdaption.SlaveStartupParametersLogicVisible)
			{
				UnderlyingModel.AddColumn(Strings.TreetableColumnAbort, HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
				_columnMap.Add(5);

				UnderlyingModel.AddColumn(Strings.TreetableColumnJump, HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
				_columnMap.Add(6);

				UnderlyingModel.AddColumn(Strings.TreetableColumnNextLine, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
				_columnMap.Add(7);
			}
			UnderlyingModel.AddColumn(Strings.TreetableColumnComment, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			_columnMap.Add(8);
		}

		/// <summary>
		/// Reports one row as changed. Root rows have a null Parent, so their position is looked up
		/// on the Sentinel rather than on a parent.
		/// </summary>
		public void RaiseChanged(SDONode node)
		{
			if (ReferenceEquals(node, null))
			{
				throw new ArgumentNullException("node");
			}
			int indexValue = ReferenceEquals(node.Parent, null) ? UnderlyingModel.Sentinel.GetIndex(node) : node.Parent.GetIndex(node);

			RaiseChanged(new TreeTableModelEventArgs(node.Parent, indexValue, node));
		}

		/// <summary>
		/// Removes a row either from the root list or from its SDONode parent. The index is taken
		/// before removal because afterwards the node can no longer be found under its parent.
		/// </summary>
		public void RemoveNode(SDONode node)
		{
			if (ReferenceEquals(node, null))
			{
				throw new ArgumentNullException("node");
			}
			int indexValue = ReferenceEquals(node.Parent, null) ? UnderlyingModel.Sentinel.GetIndex(node) : node.Parent.GetIndex(node);

			if (ReferenceEquals(node.Parent, null))
			{
				UnderlyingModel.RemoveRootNode(indexValue);
			}
			else
			{
				// Casts the parent to SDONode; a parent of another type throws
				// InvalidCastException here.
				SDONode parentNode = (SDONode)node.Parent;
				parentNode.RemoveChild(node);
				// The Removed event is raised only on this child path, after the child is gone,
				// with the index it had before.
				RaiseRemoved(new TreeTableModelEventArgs(parentNode, indexValue, node));
			}
		}

		/// <summary>
		/// Asks the view to rebuild by raising a structure change keyed to the first root row; with
		/// no rows it does nothing.
		/// </summary>
		public void Invalidate()
		{
			if (UnderlyingModel.Sentinel.ChildCount > 0)
			{
				ITreeTableNode node = UnderlyingModel.Sentinel.GetChild(0);
				int indexValue = ReferenceEquals(node.Parent, null) ? UnderlyingModel.Sentinel.GetIndex(node) : node.Parent.GetIndex(node);

				RaiseStructureChanged(new TreeTableModelEventArgs(null, indexValue, node));
			}
		}


		/// <summary>
		/// Clears the root list directly, without the BeginUpdate/EndUpdate pair used when adding.
		/// </summary>
		public void ClearAll()
		{
			UnderlyingModel.ClearRootNodes();
		}

		/// <summary>
		/// BeginUpdate/EndUpdate sit in try/finally so the view is re-enabled even when SDONode
		/// construction or AddRootNode throws; the exception then propagates and nothing is
		/// returned.
		/// </summary>
		public SDONode AddSDONode(SDOITEM item)
		{
			SDONode newNode = null;

			try
			{
				_view.BeginUpdate();
				// The new node receives this model as well as the item.
				newNode = new SDONode(item, this);
				UnderlyingModel.AddRootNode(newNode);
			}
			finally
			{
				_view.EndUpdate();
			}
			return newNode;
		}
        
		/// <summary>
		/// Same update bracketing as AddSDONode; iIndex goes to InsertRootNode without a range
		/// check here.
		/// </summary>
		public void InsertSDONode(int iIndex, SDOITEM item)
		{
			try
			{
				_view.BeginUpdate();

				SDONode newNode = new SDONode(item, this);
				UnderlyingModel.InsertRootNode(iIndex, newNode);
			}
			finally
			{
				_view.EndUpdate();
			}
		}
		public TreeTableView View
		{
			get
			{
				return _view;
			}
		}
	}

	#endregion

	#region TreeTableViewEditor

	/// <summary>
	/// Editor for generic value cells. Silent instances clamp invalid input, Prompt instances throw
	/// ArgumentException with Error_Value_not_allowed.
	/// </summary>
	public class MyGenericCellTreeTableViewEditor : ITreeTableViewEditor
	{
		private static ITreeTableViewEditor s_silent = new MyGenericCellTreeTableViewEditor(true);
		private static ITreeTableViewEditor s_prompt = new MyGenericCellTreeTableViewEditor(false);

		private bool _bSilent;

        public MyGenericCellTreeTableViewEditor(bool bSilent)
		{
			_bSilent = bSilent;
		}

        /// <summary>
        /// Returns a ComboBox for fixed-choice data, a TextBox for range, real, string and decimal
        /// data, and null for any other type. bEditComplete is never changed.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			TreeTableView view = ((node != null) ? node.View : null);
			if (ReferenceEquals(view, null))
				throw new ArgumentException("The node is not associated with a view.");

			GenericCellTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as GenericCellTreeTableViewCellData;

			if (ReferenceEquals(cellData, null))
				throw new ArgumentException("The node does not contain GenericCellTreeTableViewCellData.");
            // FixedChoice type data that is not actually a FixedChoiceCellTreeTableViewCellData
            // fails this test and matches none of the later branches, so null is returned.
            if(cellData.Type == GenericCellDataType.FixedChoice && (cellData as FixedChoiceCellTreeTableViewCellData) != null)
            {
                FixedChoiceCellTreeTableViewCellData comboDataItem = cellData as FixedChoiceCellTreeTableViewCellData;

				ComboBox combobox = new ComboBox();

				combobox.BackColor = view.BackColor;
				combobox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Editor);
				combobox.DropDownStyle = ComboBoxStyle.DropDownList;
				combobox.Font = view.Font;
				combobox.ForeColor = view.ForeColor;
				combobox.IntegralHeight = true;
				combobox.Sorted = false;
                
				foreach (object item in comboDataItem.Items)
				{
					combobox.Items.Add(item.ToString());
				}
				// A Selection outside the item range leaves the combo box with no selection, and
				// AcceptEdit then stores SelectedIndex -1.
				if (comboDataItem.Selection >= 0 && comboDataItem.Selection < combobox.Items.Count)
				{
					combobox.SelectedIndex = comboDataItem.Selection;
				}
				// AcceptEdit depends on this Tag to know the original type, items and bounds.
				combobox.Tag = comboDataItem;

				return combobox;
			}
            else if (cellData.Type == GenericCellDataType.Range32 || cellData.Type == GenericCellDataType.Real || cellData.Type == GenericCellDataType.String || cellData.Type == GenericCellDataType.Decimal)
			{
				GenericCellTreeTableViewCellData intDataItem = cellData;
				HorizontalAlignment align = view.Columns[nColumnIndex].TextAlign;
                
				TextBox textbox = new TextBox();

				textbox.BackColor = view.BackColor;
				textbox.BorderStyle = BorderStyle.FixedSingle;
				textbox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Editor);
				textbox.Font = view.Font;
				textbox.ForeColor = view.ForeColor;
				textbox.TextAlign = align;
				textbox.Tag = intDataItem;
				// '\0' means editing began without a typed key: show the current value fully
				// selected. Otherwise the typed character replaces the text, with the caret placed
				// after it.
				if (cImmediate == '\0')
				{
					textbox.Text = ConvertToString(intDataItem);
					textbox.SelectAll();
				}
				else
				{
					textbox.Text = cImmediate.ToString();
					textbox.Select(1, 0);
				}
				return textbox;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Builds a new cell-data object from the control's text, keeping the original limits and
		/// converter. Returns null when the Tag's type matches no branch or its cast fails.
		/// </summary>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			GenericCellTreeTableViewCellData originalCellData = (GenericCellTreeTableViewCellData)control.Tag;
			if (originalCellData.Type == GenericCellDataType.FixedChoice)
			{
				FixedChoiceCellTreeTableViewCellData comboDataItem = originalCellData as FixedChoiceCellTreeTableViewCellData;
				if (!ReferenceEquals(comboDataItem, null))
				{
					ComboBox comboBox = (ComboBox)control;
					// Carries over the original item list with the new index, which is -1 when
					// nothing is selected.
					return new FixedChoiceCellTreeTableViewCellData(comboBox.SelectedIndex, comboDataItem.Items);
				}
			}
			else if (originalCellData.Type == GenericCellDataType.Range32)
			{
				Range32CellTreeTableViewCellData intDataItem = originalCellData as Range32CellTreeTableViewCellData;
				if (!ReferenceEquals(intDataItem, null))
				{
					TextBox textBox = (TextBox)control;

					// Upper-casing plus the 0X replacement turns C-style hex into IEC form, e.g.
					// "0x1f" becomes "16#1F".
					string stValue = textBox.Text.ToUpperInvariant();
					stValue = stValue.Replace("0X", "16#");

					if (!intDataItem.Validate(stValue))
					{
						if (_bSilent)
						{
							stValue = intDataItem.Trim(stValue);
						}
						else
						{
							throw new ArgumentException(Strings.Error_Value_not_allowed);
						}
					}

					// The stored text is either the entered text or, in silent mode, the clamped
					// result of Trim.
					return new Range32CellTreeTableViewCellData(stValue, intDataItem.Min, intDataItem.Max, intDataItem.Signed, intDataItem.Converter);
				}
			}
			else if (originalCellData.Type == GenericCellDataType.Real)
			{
				RealCellTreeTableViewCellData intDataItem = originalCellData as RealCellTreeTableViewCellData;
				if (!ReferenceEquals(intDataItem, null))
				{
					TextBox textBox = (TextBox)control;

					// Real text is passed through unchanged, with no hex normalisation.
					string stValue = textBox.Text;
					if (!intDataItem.Validate(stValue))
					{
						if (_bSilent)
						{
							stValue = intDataItem.Trim(stValue);
						}
						else
						{
							throw new ArgumentException(Strings.Error_Value_not_allowed);
						}
					}

					return new RealCellTreeTableViewCellData(stValue, intDataItem.Min, intDataItem.Max, intDataItem.Converter);
				}
			}
            else if(originalCellData.Type == GenericCellDataType.String)
            {
                StringCellTreeTableViewCellData stringDataItem = originalCellData as StringCellTreeTableViewCellData;
                if(stringDataItem != null)
                {
					TextBox textBox = (TextBox)control;

					string stValue = textBox.Text;
					if (!stringDataItem.Validate(stValue))
					{
						if (_bSilent)
						{
							stValue = stringDataItem.Trim(stValue);
						}
						else
							throw new ArgumentException(Strings.Error_Value_not_allowed);
					}
					return new StringCellTreeTableViewCellData(stValue, stringDataItem.MaxChars);
				}
            }
			else if (originalCellData.Type == GenericCellDataType.Decimal)
			{
				DecimalCellTreeTableViewCellData intDataItem = originalCellData as DecimalCellTreeTableViewCellData;
				if (!ReferenceEquals(intDataItem, null))
				{
					TextBox textBox = (TextBox)control;

					// Same hex normalisation as for Range32 cells.
					string stValue = textBox.Text.ToUpperInvariant().Replace("0X", "16#");
					if (!intDataItem.Validate(stValue))
					{
						if (_bSilent)
						{
							stValue = intDataItem.Trim(stValue);
						}
						else
						{
							throw new ArgumentException(Strings.Error_Value_not_allowed);
						}
					}

					return new DecimalCellTreeTableViewCellData(stValue, intDataItem.Min, intDataItem.Max, intDataItem.Signed, intDataItem.Converter);
				}
			}
			return null;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			// Returns false for every node and column.
			return false;
		}

        /// <summary>
        /// Gives an empty string for anything that is not generic cell data, otherwise the cell's
        /// own text.
        /// </summary>
        protected string ConvertToString(object value)
        {
            GenericCellTreeTableViewCellData cellData = value as GenericCellTreeTableViewCellData;
            if (ReferenceEquals(cellData, null))
                return string.Empty;
            return cellData.ToString();
        }

		#region Properties

		public static ITreeTableViewEditor Silent
		{
			get
			{
				return s_silent;
			}
		}

		public static ITreeTableViewEditor Prompt
		{
			get
			{
				return s_prompt;
			}
		}

		#endregion
	}
	#endregion

	#region TreeTableViewCellTypes
	/// <summary>
	/// Holds a real value as its original text plus a min/max range and a text-to-double converter;
	/// the number is computed only when Validate or Trim runs.
	/// </summary>
	public class RealCellTreeTableViewCellData : GenericCellTreeTableViewCellData
	{
		public delegate double RealValueConverter(string stValue);
		private double _dMin;
		private double _dMax;
		private string _stValue;
		private RealValueConverter _converter;

		public RealCellTreeTableViewCellData(string stValue, double dMin, double dMax, RealValueConverter converter)
		{
			Initialize(stValue, dMin, dMax, converter);
		}

        /// <summary>
        /// Unbounded variant: the full double range and the default converter.
        /// </summary>
        public RealCellTreeTableViewCellData(string stValue)
        {
            Initialize(stValue, Double.MinValue, Double.MaxValue, null);
        }

		private void Initialize(string stValue, double dMin, double dMax, RealValueConverter converter)
		{
			_converter = converter;
            // A null converter is replaced, so Validate and Trim always have one to call.
            if (_converter == null)
            {
                _converter = DefaultConverter;
            }
			_stValue = stValue;
			_dMin = dMin;
			_dMax = dMax;
		}

		public override GenericCellDataType Type
		{
			get
			{
				return GenericCellDataType.Real;
			}
		}

		public override string ToString()
		{
			try
			{
				// For a null _stValue this throws, and the empty catch turns that into
				// string.Empty.
				return _stValue.ToString();
			}
			catch
			{
			}
			return string.Empty;
		}

		#region Properties

		public double Min
		{
			get
			{
				return _dMin;
			}
		}

		public double Max
		{
			get
			{
				return _dMax;
			}
		}

		/// <summary>
		/// With the default converter, unparseable text throws ArgumentException instead of
		/// returning false, so AcceptEdit passes that exception on even in silent mode.
		/// </summary>
		public bool Validate(string stValue)
		{
			double value = _converter(stValue);
			return ((value >= _dMin) && (value <= _dMax));
		}

		/// <summary>
		/// Clamps the converted value into range, e.g. range 0..10 with "12.5" gives "10".
		/// double.ToString uses the current culture, which can give a comma that DefaultConverter
		/// later turns back into a dot.
		/// </summary>
		public string Trim(string stValue)
		{
			double value = _converter(stValue);
			if (value < _dMin)
			{
				value = _dMin;
			}
			else if (value > _dMax)
			{
				value = _dMax;
			}
			return value.ToString();
		}

		public string Value
		{
			get
			{
				return _stValue;
			}
		}

		#endregion
        #region IComparable Members
        /// <summary>
        /// Compares the text forms, not the numbers, so "10" sorts before "9".
        /// </summary>
        public override int CompareTo(object obj)
        {
            return (this.ToString().CompareTo(obj.ToString()));
        }
		#endregion
		public RealValueConverter Converter
		{
			get
			{
				return _converter;
			}
		}

		/// <summary>
		/// Reads the text as a literal through the language model's IEC converter, e.g. "1,5"
		/// becomes "1.5" first. Any failure inside the try, including a null string, is rethrown as
		/// ArgumentException with Error_Value_not_allowed.
		/// </summary>
		private double DefaultConverter(string stValue)
		{
            // These two calls run outside the try, so their failures are not converted to
            // ArgumentException.
            ILanguageModelManager manager = APEnvironment.LanguageModelMgr;
            IConverterFromIEC converter = manager.GetConverterFromIEC();
            try
            {
                if (stValue.Contains(","))
                {
                    stValue = stValue.Replace(',', '.');
                }
                object value;
                PELTELOR.ElreVia.Core.LanguageModel.TypeClass type;
                converter.GetLiteralValue(stValue, out value, out type);

                return Convert.ToDouble(value);
           }
            catch
            {
                throw new ArgumentException(Strings.Error_Value_not_allowed);
            }
        }
	}
    
    /// <summary>
    /// Holds a string value with an optional length limit.
    /// </summary>
    public class StringCellTreeTableViewCellData : GenericCellTreeTableViewCellData
    {
        private int _nMaxChars;
        private string _stValue;

        public StringCellTreeTableViewCellData(string stValue, int nMaxChars)
        {
            Initialize(stValue, nMaxChars);
        }
        
        private void Initialize(string stValue, int nMaxChars)
        {
            _stValue = stValue;
            _nMaxChars = nMaxChars;
        }

        public override GenericCellDataType Type
        {
            get
            {
                return GenericCellDataType.String;
            }
        }

        public override string ToString()
        {
            try
            {
                return _stValue.ToString();
            }
            catch
            {
            }
            return string.Empty;
        }

        #region Properties

        public int MaxChars
        {
            get
            {
                return _nMaxChars;
            }
        }

        /// <summary>
        /// A MaxChars of zero or less means no limit; with MaxChars 8, a nine-character string
        /// fails.
        /// </summary>
        public bool Validate(string stValue)
        {
            if (_nMaxChars > 0)
            {
                if (stValue.Length > _nMaxChars)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the input unchanged, so in silent mode an overlong string is kept at full
        /// length.
        /// </summary>
        public string Trim(string stValue)
        {
            return stValue;
        }

        public string Value
        {
            get
            {
                return _stValue;
            }
        }

		#endregion
		#region IComparable Members
		/// <summary>
		/// Compares the text forms of both objects.
		/// </summary>
		public override int CompareTo(object obj)
        {
            return (this.ToString().CompareTo(obj.ToString()));
        }
		#endregion
    }
    #endregion
}
