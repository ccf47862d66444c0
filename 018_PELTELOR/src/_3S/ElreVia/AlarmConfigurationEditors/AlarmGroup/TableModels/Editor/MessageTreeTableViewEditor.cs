/*
 * Multi-line text cell editor for alarm messages held as text list rows. BeginEdit stores the
 * cell's row adapter in a field and shows its default text. AcceptEdit turns the edited text into
 * a new adapter, so BeginEdit must run before AcceptEdit for the same cell.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
	internal sealed class MessageTreeTableViewEditor : MultiLineTextBoxTreeTableViewEditor
	{
		private ITextListRowAdapter _textListRowAdapter;

		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			Control c = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
			// Kept for AcceptEdit, which needs the row's ID and state.
			_textListRowAdapter = node.CellValues[nColumnIndex] as ITextListRowAdapter;
			if (c is TextBox && null != _textListRowAdapter)
			{
				TextBox tb = (TextBox)c;
				// With no default text, the box starts empty. Otherwise the text is preselected so
				// that typing replaces it.
				if (null == _textListRowAdapter.Default)
				{
					tb.Text = String.Empty;
				}
				else
				{
					tb.Text = _textListRowAdapter.Default;
					tb.SelectAll();
				}
			}
			return c;
		}

		/// <summary>
		/// The adapter is never changed in place. An existing row yields a modified adapter, and a
		/// missing row yields a newly created one, both with the same ID and the box text. A
		/// non-textbox control gives empty text, and no adapter gives null.
		/// </summary>
		public override object AcceptEdit(TreeTableViewNode node, Control control)
		{
			object o = null;
			String stMessage = String.Empty;
			if (control is TextBox)
			{
				stMessage = ((TextBox)control).Text;
			}
			if (null != _textListRowAdapter)
			{
				switch (_textListRowAdapter.State)
				{
					case TextListRowState.Existing:
						o = new ModifiedTextListRowAdapter(_textListRowAdapter.ID, stMessage);
						break;
					case TextListRowState.NotExisting:
						o = new NewCreatedTextListRowAdapter(_textListRowAdapter.ID, stMessage);
						break;
					default:
						System.Diagnostics.Debug.Assert(false, "Unexpected state of modfied ITextListRowAdapter instance");
						break;
				}
			}
			return o;
		}
	}
}
