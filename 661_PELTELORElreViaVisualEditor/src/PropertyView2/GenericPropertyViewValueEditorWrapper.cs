/*
 * Wraps an existing cell editor and renderer for values that are either a plain constant or a
 * constant with an optional expression. Before delegating, both wrappers swap the node's cell
 * values for replacements chosen by the type. They restore the values with ReplaceCellValues(null)
 * in a finally block, so the inner code sees plain values. BeginEdit puts the inner control, or a
 * CheckBox for BOOL, into a Panel whose Tag holds the original value. If that value is still
 * plain, BeginEdit also adds a button whose click puts a constant-with-expression object into the
 * panel's Tag. AcceptEdit reads that Tag to decide whether to return such an object or a plain
 * value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
	/// <summary>
	/// Wrappes an bool control for an constant with optional expression.
	/// </summary>
	public class GenericPropertyViewEditorWrapperConstantWithOptionalExpression : ITreeTableViewEditor2, ITreeTableViewEditor
	{
		/// <summary>
		/// Inner editor that builds the control for the unwrapped value and reads its result.
		/// </summary>
		readonly ITreeTableViewEditor _editor;
		readonly ConstantWithOptionalExpressionType _type;
		/// <summary>
		/// Creates the new wrapped value when the expression button is clicked.
		/// </summary>
		readonly IConstantWithOptionalExpressionFactory _factory;
		/// <summary>
		/// BOOL swaps in a CheckBox; STRING hides the inner control when the expression button is
		/// shown.
		/// </summary>
		readonly PropertyViewType propertyViewType;


		/// <summary>
		/// Constuctor.
		/// </summary>
		/// <param name="editor">original renderer</param>
		public GenericPropertyViewEditorWrapperConstantWithOptionalExpression(ITreeTableViewEditor editor, PropertyViewType propertyViewType, ConstantWithOptionalExpressionType type, IConstantWithOptionalExpressionFactory factory)
		{
			this._editor = editor;
			this.propertyViewType = propertyViewType;
			this._type = type;
			this._factory = factory;
		}

		#region ITreeTableViewEditor Members

		public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			Panel control = new Panel
			{
				Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell)
			};

			Control generalControl;
			// Read before the swap, so this is the original, possibly wrapped, value that both
			// Tags receive.
			object nodeValue = node.CellValues[nColumnIndex];

			try
			{
				// set bool value or enum value for editing
				node.ReplaceCellValues(Utilities.GetReplacementValues(node, this._type));
				// Runs while the replacement values are in place. For BOOL its control is
				// discarded, and nodeValue must be a boxed bool for the unboxing cast.
				generalControl = this._editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);

				if (this.propertyViewType == PropertyViewType.BOOL)
				{
					generalControl = new CheckBox();
					(generalControl as CheckBox).Checked = (bool)nodeValue;
				}
			}
			finally
			{
				// restore bool value or enum value for editing
				node.ReplaceCellValues(null);
			}

			Size size = control.Bounds.Size;
			System.Drawing.Point location = new System.Drawing.Point(0, 0);

			Button buttonExpression = null;

			// A value that is already wrapped gets no button. bEditComplete false keeps the editor
			// open so the button can be clicked.
			if (!(nodeValue is IConstantWithOptionalExpression))
			{
				if (propertyViewType == PropertyViewType.STRING)
				{
					generalControl.Visible = false;
				}

				buttonExpression = new Button
				{
					Tag = nodeValue,
					Name = "_btAddVariable",
					FlatStyle = FlatStyle.Standard,
					Image = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.VarSmall.ico"),
					Size = new Size(24, size.Height)
				};

				// The button takes 24 px on the right: a cell 200 wide leaves 176 for the inner
				// control, with the button at x = 176.
				size.Width = size.Width - buttonExpression.Size.Width;
				buttonExpression.Location = new Point(size.Width, 0);

				buttonExpression.Font = node.View.Font;
				buttonExpression.Click += this.OnButtonClickExpression;
				bEditComplete = false;
			}

			if (generalControl is CheckBox)
			{
				// The checkbox fills the right half of the remaining width: with 176 px it starts
				// at 88 and is 88 wide.
				location = new Point(size.Width / 2, 0);
				size = new Size(size.Width - size.Width / 2, size.Height);

				generalControl.Bounds = new Rectangle(location, size);
			}
			else
			{
				// Child controls form one row: every child after the first gets 20 px, the first
				// gets the rest, and heights shrink by 2. With 176 px and 3 children, the widths
				// are 136, 20 and 20, at x = 0, 136 and 156.
				var controlsCount = generalControl.Controls.Count;
				int controlNumber = 0;
				int offsetWidth = 0;
				foreach (Control uiControl in generalControl.Controls)
				{
					if (controlNumber == 0)
					{
						uiControl.Bounds = new Rectangle(0, 0, size.Width - (controlsCount - 1) * 20, uiControl.Bounds.Height - 2);
						offsetWidth = size.Width - (controlsCount - 1) * 20;
					}
					else
					{
						uiControl.Bounds = new Rectangle(offsetWidth, 0, 20, uiControl.Bounds.Height - 2);
						offsetWidth += 20;
					}

					controlNumber++;
				}

				generalControl.Bounds = new Rectangle(new Point(0,0), size);

			}

			// Added before the button, because AcceptEdit takes the last non-Button child as the
			// inner control.
			control.Controls.Add(generalControl);

			if (buttonExpression != null)
			{
				control.Controls.Add(buttonExpression);
			}

			control.Tag = nodeValue;

			return control;
		}

		internal void OnButtonClickExpression(object sender, EventArgs e)
		{
			if (!(sender is Control c))
			{
				return;
			}

			// A factory object with UsingType set to Expression is made every time, but it is
			// replaced when the Tag already holds a wrapped value. Otherwise the raw value becomes
			// its Constant.
			IConstantWithOptionalExpression value = this._factory.CreateConstantWithOptionalExpression();

			if (value is IConstantWithOptionalExpression2 constantWithOptionalExpression2)
			{
				constantWithOptionalExpression2.UsingType = ConstantWithOptionalExpressionType.Expression;
			}

			if (c.Tag is IConstantWithOptionalExpression constantWithOptionalExpression)
			{
				value = constantWithOptionalExpression;
			}
			else
			{
				value.Constant = c.Tag;
			}

			// Clears the expression on whichever object is used, including an existing one.
			value.Expression = string.Empty;

			c.Tag = value;
			// Updating the panel's Tag is what makes AcceptEdit return a wrapped value.
			c.Parent.Tag = value;

			if (c.Parent.Parent != null)
			{
				c.Parent.Parent.Focus();
			}
		}

		public object AcceptEdit(ITreeTableViewNode node, Control control)
		{
			Control generalControl = null;

			// If several children are not buttons, the last one wins; if all are buttons, this
			// stays null.
			foreach (Control childControl in control.Controls)
			{
				if (!(childControl is Button))
				{
					generalControl = childControl;
				}
			}

			if (control.Tag is IConstantWithOptionalExpression)
			{
				System.Diagnostics.Debug.Assert(generalControl != null, "generalControl != null");

				// Clones the Tag, so the object held by the panel is left untouched; the Tag must
				// implement ICloneable.
				IConstantWithOptionalExpression withOptionalExpression = (IConstantWithOptionalExpression)((control.Tag as ICloneable).Clone());
				withOptionalExpression.Constant = this._editor.AcceptEdit(node, generalControl);
				return withOptionalExpression;
			}

			if (propertyViewType == PropertyViewType.BOOL)
			{
				if (generalControl is CheckBox c)
				{
					// For a plain BOOL value, the checkbox state is returned directly.
					return c.Checked;
				}
			}

			return this._editor.AcceptEdit(node, generalControl);
		}
		#endregion

		#region ITreeTableViewEditor2 Members
		public virtual bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		public void SetPositionOffset(long lPositionOffset, Control control)
		{
		}

		public long GetPositionOffset(Control control)
		{
			// Position offsets are ignored and always read as 0.
			return 0;
		}
		#endregion

	}



	/// <summary>
	/// Wrappes an bool control for an constant with optional expression.
	/// </summary>
	public class GenericPropertyViewRendererWrapperConstantWithOptionalExpression : ITreeTableViewRenderer
	{
		readonly ITreeTableViewRenderer _renderer;
		readonly ConstantWithOptionalExpressionType _type;


		/// <summary>
		/// Constuctor.
		/// </summary>
		/// <param name="renderer">original renderer</param>
		public GenericPropertyViewRendererWrapperConstantWithOptionalExpression(ITreeTableViewRenderer renderer, ConstantWithOptionalExpressionType type)
		{
			this._renderer = renderer;
			this._type = type;
		}

		#region ITreeTableViewRenderer Members
		public void DrawCell(ITreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			try
			{
				// Uses the same swap and restore pattern as the editor, so the inner renderer
				// draws the replacement values.
				node.ReplaceCellValues(Utilities.GetReplacementValues(node, this._type));
				this._renderer.DrawCell(node, nColumnIndex, g);
			}
			finally
			{
				node.ReplaceCellValues(null);
			}
		}

		public System.Drawing.Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			// Delegates without swapping, so the inner renderer sees the original cell values.
			return this._renderer.GetEditableArea(node, nColumnIndex, g);
		}

		public int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			return this._renderer.GetPreferredWidth(node, nColumnIndex, g);
		}

		/// <summary>
		/// Wenn ein Checkbox-Editor mit RT gemacht wird, dann soll nicht "True" oder "False" angezeigt werden sondern ein Häkchen.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex)
		{
			try
			{
				node.ReplaceCellValues(Utilities.GetReplacementValues(node, this._type));

				// For the Constant type in column 1, a replaced bool is returned as its ToString
				// text; anything else goes to the inner renderer.
				if (this._type == ConstantWithOptionalExpressionType.Constant && nColumnIndex == 1)
				{
					if (node.CellValues[nColumnIndex] is bool)
					{
						return node.CellValues[nColumnIndex].ToString();
					}
				}

				return this._renderer.GetStringRepresentation(node, nColumnIndex);
			}
			finally
			{
				node.ReplaceCellValues(null);
			}
		}
		#endregion
	}
}
