/*
 * Shows identification data in a dialog as a two-column tree table of parameter and value.
 * DisplayObject adds seven read-only rows backed by an IM0Wrapper and four editable rows backed by
 * an IMWriteableAdapter, then fills the manufacturer info box. Edits in the value column go
 * through IMDataCellEditor, which opens either a length-limited ASCII text box or a date picker.
 * The accepted value goes back through PropertyNodeWriteable.SetValue into the adapter, and a
 * model change event is raised. IMDataTreeTableViewRenderer grays out rows that cannot be updated
 * and italicizes values the adapter reports as updated.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using System.Text;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProfinetIO.IM
{
	public class IMForm : Form
	{
		/// <summary>
		/// One model is shared by both column definitions and every row node, and each row gets
		/// model.Sentinel as parent so it is a root node.
		/// </summary>
		private DefaultTreeTableModel model = new DefaultTreeTableModel();
		private IM0Wrapper im0Wrapper = null;
		private IMWriteableAdapter imWritable = null;
		private System.ComponentModel.IContainer components;
		private IM0InfoControl iM0InfoControl1;
		public TreeTableView _treeTable;
		private Button CloseButton;
		private Button WriteButton;

		public IMForm()
		{
			// InitializeComponent sets Model to null, ShowRootLines to true and both column-width
			// flags to false, so the settings below must come after it to take effect.
			InitializeComponent();
			//initializes the TreeTableView with 2 columns: "Parameter" and "Value"
			model.AddColumn(IMRes.IMParameterColumn, HorizontalAlignment.Left, IMDataTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			// Only the value column uses IMDataCellEditor, and both columns share the single
			// NormalString renderer instance.
			model.AddColumn(IMRes.IMValueColumn, HorizontalAlignment.Left, IMDataTreeTableViewRenderer.NormalString, new IMDataCellEditor(), true);
			_treeTable.ShowRootLines = false;
			_treeTable.KeepColumnWidthsAdjusted = true;
			_treeTable.DoNotShrinkColumnsAutomatically = true;
			_treeTable.Model = model;
		}

		/// <summary>
		/// Rows are added each time this is called, so one call fills the table for a freshly built
		/// form.
		/// </summary>
		internal void DisplayObject(IM0Wrapper im0Wrapper, IMWriteableAdapter imWritable)
		{
			this.im0Wrapper = im0Wrapper;
			this.imWritable = imWritable;
			// The try/finally makes sure EndUpdate runs even if building a node throws, so the
			// view never stays in update mode.
			_treeTable.BeginUpdate();
			try
			{
				AddProperty(IMProperty.VendorID, im0Wrapper);
				AddProperty(IMProperty.OrderID, im0Wrapper);
				AddProperty(IMProperty.SerialNumber, im0Wrapper);
				AddProperty(IMProperty.HardwareRevision, im0Wrapper);
				AddProperty(IMProperty.SoftwareRevision, im0Wrapper);
				AddProperty(IMProperty.Profile, im0Wrapper);
				AddProperty(IMProperty.IMVersion, im0Wrapper);
				// This overload takes the adapter, so these four rows become PropertyNodeWriteable
				// and can be edited.
				AddProperty(IMProperty.Location, imWritable);
				AddProperty(IMProperty.Function, imWritable);
				AddProperty(IMProperty.Date, imWritable);
				AddProperty(IMProperty.Description, imWritable);
			}
			finally
			{
				_treeTable.EndUpdate();
			}
			IM0 im0 = im0Wrapper.Im0;
			//add manufacturer to the info box
			Man_ID_Table mitable = APEnvironment.ConfigController.ManufacturerID.GetManIDTable();
			// If no manufacturer table is available, the info box is left as the designer set it.
			if (mitable != null)
			{
				ManufacturerID mid = new ManufacturerID(mitable);
				ManufacturerDesc md = mid.GetDesc(im0);
				this.iM0InfoControl1.Display(md);
			} 
		}


		private void AddProperty(IMProperty prop, IMWriteableAdapter im1)
		{
			var child = new PropertyNodeWriteable(prop, im1, model, model.Sentinel);
			model.AddRootNode(child);
		}

		private void AddProperty(IMProperty prop, IM0Wrapper im0)
		{
			var child = new PropertyNodeIM0(prop, im0, model, model.Sentinel);
			model.AddRootNode(child);
		}

		/// <summary>
		/// The form stores nothing itself, and OK is the result that a caller of ShowDialog sees;
		/// the edits already live in the adapter.
		/// </summary>
		private void WriteButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Escape triggers CloseButton because it is the CancelButton and carries
		/// DialogResult.Cancel, while Enter triggers WriteButton because it is the AcceptButton.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IMForm));
			this.iM0InfoControl1 = new IM0InfoControl();
			this._treeTable = new TreeTableView();
			this.CloseButton = new Button();
			this.WriteButton = new Button();
			this.SuspendLayout();
			// 
			// iM0InfoControl1
			// 
			resources.ApplyResources(this.iM0InfoControl1, "iM0InfoControl1");
			this.iM0InfoControl1.Name = "iM0InfoControl1";
			// 
			// _treeTable
			// 
			this._treeTable.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTable, "_treeTable");
			this._treeTable.AutoRestoreSelection = false;
			this._treeTable.BackColor = SystemColors.Window;
			this._treeTable.BorderStyle = BorderStyle.Fixed3D;
			this._treeTable.DoNotShrinkColumnsAutomatically = false;
			this._treeTable.ForceFocusOnClick = false;
			this._treeTable.GridLines = true;
			this._treeTable.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this._treeTable.HideSelection = false;
			this._treeTable.ImmediateEdit = true;
			this._treeTable.Indent = 20;
			this._treeTable.KeepColumnWidthsAdjusted = false;
			this._treeTable.Model = null;
			this._treeTable.MultiSelect = false;
			this._treeTable.Name = "_treeTable";
			this._treeTable.NoSearchStrings = false;
			this._treeTable.OnlyWhenFocused = false;
			this._treeTable.OpenEditOnDblClk = true;
			this._treeTable.ReadOnly = false;
			this._treeTable.Scrollable = true;
			this._treeTable.ShowLines = true;
			this._treeTable.ShowPlusMinus = true;
			this._treeTable.ShowRootLines = true;
			this._treeTable.ToggleOnDblClk = false;
			// 
			// CloseButton
			// 
			this.CloseButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.UseVisualStyleBackColor = true;
			// 
			// WriteButton
			// 
			resources.ApplyResources(this.WriteButton, "WriteButton");
			this.WriteButton.Name = "WriteButton";
			this.WriteButton.UseVisualStyleBackColor = true;
			this.WriteButton.Click += new EventHandler(this.WriteButton_Click);
			// 
			// IMForm
			// 
			this.AcceptButton = this.WriteButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.CloseButton;
			this.Controls.Add(this.WriteButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this._treeTable);
			this.Controls.Add(this.iM0InfoControl1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IMForm";
			this.ShowIcon = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.ResumeLayout(false);
		}
	}


	//==================================class PropertyNodeIM0=============================
	internal class PropertyNodeIM0 : AbstractTreeNode, ITreeTableNode2
	{
		private readonly IMProperty prop;
		private readonly IM0Wrapper im0;

		public PropertyNodeIM0(IMProperty prop, IM0Wrapper im0, ITreeTableModel treeTableModel, ITreeTableNode parent) : base (treeTableModel, parent)
		{
			this.prop = prop;
			this.im0 = im0;
		}

		/// <summary>
		/// Column 0 gives the fixed label and column 1 gives the wrapper value, and any other
		/// column or property falls through to an empty string.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					switch (prop)
					{
						case IMProperty.VendorID:
							return "Vendor ID";
						case IMProperty.OrderID:
							return "Order ID";
						case IMProperty.SerialNumber:
							return "Serial Number";
						case IMProperty.HardwareRevision:
							return "Hardware Revision";
						case IMProperty.SoftwareRevision:
							return "Software Revision";
						case IMProperty.Profile:
							return "Profile";
						case IMProperty.IMVersion:
							return "I&M Version";
					}
					break;
				case 1:
					switch (prop)
					{
						case IMProperty.VendorID:
							return im0.VendorID;
						case IMProperty.OrderID:
							return im0.OrderID;
						case IMProperty.SerialNumber:
							return im0.IM_Serial_Number;
						case IMProperty.HardwareRevision:
							return im0.IM_Hardware_Revision;
						case IMProperty.SoftwareRevision:
							return im0.IM_Software_Revision;
						case IMProperty.Profile:
							return im0.IM_Profile;
						case IMProperty.IMVersion:
							return im0.IM_Version;
					}
					break;
			}
			return string.Empty;
		}

		/// <summary>
		/// Nothing is stored here, because IsEditable returns false and the view never opens an
		/// editor on these rows.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			//read only
		}

		public override bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public string GetToolTipText(int nColumnIndex)
		{
			return string.Empty;
		}
	}
	//==================================class PropertyNodeWriteable=========================
	internal class PropertyNodeWriteable : AbstractTreeNode, ITreeTableNode2
	{
		/// <summary>
		/// Exposed so the editor and renderer can decide per row how to edit and draw it.
		/// </summary>
		internal IMProperty PropertyType { get; private set; }
		internal IMWriteableAdapter IMData { get; private set; }

		public PropertyNodeWriteable(IMProperty prop, IMWriteableAdapter im1, ITreeTableModel treeTableModel, ITreeTableNode parent) : base (treeTableModel, parent)
		{
			PropertyType = prop;
			IMData = im1;
		}

		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					switch (PropertyType)
					{
						case IMProperty.Location:
							return "Location";
						case IMProperty.Function:
							return "Function";
						case IMProperty.Date:
							return "Date";
						case IMProperty.Description:
							return "Description";
					}
					break;
				case 1:
					return GetValueText();
			}
			return string.Empty;
		}

		/// <summary>
		/// This is shared by GetValue for column 1 and by the cell editor, which uses it to prefill
		/// its text box or date picker.
		/// </summary>
		internal string GetValueText()
		{
			switch (PropertyType)
			{
				case IMProperty.Location:
					return IMData.Location;
				case IMProperty.Function:
					return IMData.Function;
				case IMProperty.Date:
					return IMData.Date;
				case IMProperty.Description:
					return IMData.Description;
			}
			return string.Empty;
		}

		/// <summary>
		/// Text rows accept only a string and the Date row accepts only a DateTime, which it stores
		/// as "yyyy-MM-dd HH:mm" text, 16 characters long. A value of any other type, including the
		/// null that AcceptEdit can return, is silently skipped.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == 1)
			{
				switch (PropertyType)
				{
					case IMProperty.Location:
						if (value is string)
						{
							string tmp = value as string;
							IMData.Location = tmp;
						}
						break;
					case IMProperty.Function:
						if (value is string)
						{
							string tmp = value as string;
							IMData.Function = tmp;
						}
						break;
					case IMProperty.Date:
						if (value is DateTime)
						{
							var tmp = (DateTime)value;
							IMData.Date = tmp.ToString("yyyy-MM-dd HH:mm");
						}
						break;
					case IMProperty.Description:
						if (value is string)
						{
							string tmp = value as string;
							IMData.Description = tmp;
						}
						break;
				}
				// This is raised for every column-1 call, even when nothing was stored, so the
				// view redraws this row and picks up a changed italic or gray state.
				_model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
			}
		}

		public override bool IsEditable(int nColumnIndex)
		{
			// Only the value column is editable, and only when the adapter allows this property to
			// be updated.
			return (nColumnIndex == 1) && IMData.CanUpdate(PropertyType);
		}

		public string GetToolTipText(int nColumnIndex)
		{
			return string.Empty;
		}
	}

	//==================================class IMDataCellEditor=============================
	internal class IMDataCellEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// The Function, Location and Description rows get text limits of 32, 22 and 54. The Date
		/// row keeps maxLength 0 and gets the date picker instead. Rows that are not writable get
		/// null, and no editor opens.
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if ((node.View.GetModelNode(node) as PropertyNodeWriteable) is PropertyNodeWriteable o)
			{
				int maxLength = 0;
				switch (o.PropertyType)
				{
					case IMProperty.Function:
						maxLength = 32;
						break;
					case IMProperty.Location:
						maxLength = 22;
						break;
					case IMProperty.Description:
						maxLength = 54;
						break;
				}
				if (maxLength > 0)
				{
					//textbox with a string length limited
					var result = CreateTextBox(node, nColumnIndex, node.View);
					result.MaxLength = maxLength;
					//only ASCII charcters in textboxes
					result.KeyPress += delegate(object sender, KeyPressEventArgs e)
					{
						// Encoding.ASCII turns a non-ASCII character into '?', so the round trip
						// differs and the key is dropped. For example, 'é' comes back as "?" and
						// is rejected. Control keys such as backspace are ASCII and still pass.
						string s = e.KeyChar.ToString();
						byte[] bytes = Encoding.ASCII.GetBytes(s);
						if (!s.Equals(Encoding.ASCII.GetString(bytes)))
							e.Handled = true;
					};
					result.Text = o.GetValueText();
					return result;
				}
				else
				{
					// If building the date editor throws, null is returned and no editor opens for
					// that row.
					try
					{
						return GetDateEditor(node, nColumnIndex, o.GetValueText());
					}
					catch (Exception)
					{
						//no good date set in IM1
					}
				}
			}
			return null;
		}

		//DateTimePicker for time settings
		private static Control GetDateEditor(TreeTableViewNode node, int nColumnIndex, string dateText)
		{
			// If the stored text does not parse, or lies outside the picker's MinDate–MaxDate
			// range, the picker keeps its default value. The range check stops the Value setter
			// from throwing.
			DateTimePicker result = new DateTimePicker();
			result.Format = DateTimePickerFormat.Custom;
			result.CustomFormat = "yyyy-MM-dd HH:mm";
			DateTime dt;
			//value set from IM1
			if (DateTime.TryParse(dateText, out dt) && dt >= result.MinDate && dt <= result.MaxDate)
			{
				result.Value = dt;
			}
			result.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.FullPortion);
			return result;
		}

		//textbox for normal text editing
		private static TextBox CreateTextBox(TreeTableViewNode node, int nColumnIndex, TreeTableView view)
		{
			// The text box copies the view's colors and font and covers the whole cell, so it
			// looks like an in-place edit.
			TextBox result = new TextBox();
			result.BackColor = view.BackColor;
			result.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.FullPortion);
			result.Font = view.Font;
			result.ForeColor = view.ForeColor;
			return result;
		}

		/// <summary>
		/// Returns a string for a text box or a DateTime for a date picker, which are exactly the
		/// types SetValue accepts. Anything else yields null, which SetValue skips.
		/// </summary>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			var tmp = node.View.GetModelNode(node) as PropertyNodeWriteable;
			if (tmp is PropertyNodeWriteable)
			{
				if (control is TextBox tb)
				{
					return tb.Text;
				}
				else if (control is DateTimePicker dtp)
				{
					return dtp.Value;
				}
			}
			return (string)null;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}
	}

	//========================class IMDataTreeTableViewRenderer=========================
	internal class IMDataTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// One shared renderer without path ellipses serves both columns.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new IMDataTreeTableViewRenderer(false);
		public static ITreeTableViewRenderer NormalString
		{
			get { return s_normalString; }
		}

		public IMDataTreeTableViewRenderer(bool bPathEllipses) : base (bPathEllipses)
		{
		}

		/// <summary>
		/// Rows the adapter cannot update draw in gray text in both columns, and a new brush is
		/// created on each such call.
		/// </summary>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			var obj = node.View.GetModelNode(node);
			if (obj is PropertyNodeWriteable pnw)
			{
				if (!pnw.IMData.CanUpdate(pnw.PropertyType))
				{
					return new SolidBrush(SystemColors.GrayText);
				}
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}

		/// <summary>
		/// A value the adapter reports as updated is drawn italic on top of the base style, for
		/// example bold plus italic if the base style is bold.
		/// </summary>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			ITreeTableNode obj = node.View.GetModelNode(node);
			if (nColumnIndex == 1 && 
			    obj is PropertyNodeWriteable pnw && pnw.IMData.IsUpdated(pnw.PropertyType))
			{
				FontStyle fontStyle = base.GetFontStyle(node, nColumnIndex);
				fontStyle |= FontStyle.Italic;
				return fontStyle;
			}
			return base.GetFontStyle(node, nColumnIndex);
		}
	}
}
