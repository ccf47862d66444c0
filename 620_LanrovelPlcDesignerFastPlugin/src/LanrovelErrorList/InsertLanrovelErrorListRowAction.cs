/*
 * Undoable action that inserts one error-list row at a fixed index into both the stored list and
 * the editor's model. Redo builds the row from the kept id, default text and language texts, while
 * Undo removes the row at that same index from both. Redo also selects and focuses the new node
 * and, only on its first run and when requested, opens it for editing.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Commands;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
	internal class InsertLanrovelErrorListRowAction : AbstractLanrovelErrorListAction
	{
		private readonly int insertionIndex;
		private readonly string id;
		private readonly string defaultText;
		private readonly ArrayList languages;
		private readonly bool openEdit;

		public override string Description => string.Empty;
		/// <summary>
		/// Cleared after editing first starts, so redoing after an undo does not reopen the editor.
		/// </summary>
		private bool firstRedo = true;

		internal InsertLanrovelErrorListRowAction(LanrovelErrorListEditorView editor, string id, string defaultText, ArrayList languages, int index, bool openEdit)
			: base(editor)
		{
			// id and defaultText must not be null; languages is not checked.
			this.id = id ?? throw new ArgumentNullException("id");
			this.defaultText = defaultText ?? throw new ArgumentNullException("defaultText");
			this.languages = languages;
			this.insertionIndex = index;
			this.openEdit = openEdit;
		}

		public override object Undo()
		{
			this.GetModifiableLanrovelErrorList().RemoveRow(this.insertionIndex);
			this.Editor.Model.Remove(this.insertionIndex);
			return null;
		}

		public override object Redo()
		{
			ILanrovelErrorListObject textList = this.GetModifiableLanrovelErrorList();
			var newRow = new LanrovelErrorListRow() { ID = this.id, Default = this.defaultText, LanguageTexts = this.languages };
			textList.InsertRow(newRow, this.insertionIndex);
			this.Editor.Model.Insert(this.insertionIndex, newRow.ID, newRow.Default, newRow.LanguageTexts);

			this.Editor.TreeTableView.DeselectAll();
			this.Editor.TreeTableView.Nodes[this.insertionIndex].Selected = true;
			this.Editor.TreeTableView.Nodes[this.insertionIndex].Focus(1);
			if (firstRedo && openEdit)
			{
				this.Editor.TreeTableView.Nodes[this.insertionIndex].BeginEdit(1);
				firstRedo = false;
			}

			return null;
		}
	}
}
