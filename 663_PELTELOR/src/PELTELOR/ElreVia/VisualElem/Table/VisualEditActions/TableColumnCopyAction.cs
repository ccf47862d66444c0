/*
 * Implements undoable delete, copy and move of table columns in a visual element, together with
 * the mouse and keyboard handlers that start them from the column header. Each action turns its
 * Redo or Undo into two arrays of column steps. The plain steps run first, and each one receives
 * the configuration the previous step returned. The template steps then run into a fresh table,
 * which is merged into the element's subelements for the affected index range, and the element is
 * told it changed. The handlers remember the header column pressed while their modifier-key
 * condition holds, draw a dotted outline while dragging, and on mouse up build the action, run its
 * Redo at once and return it. The shared flag _bDuringColumnAction is cleared on mouse up and, in
 * some handlers, whenever the required modifier keys are not held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
	/// <summary>
	/// Removes the owner's subelement stored under GetTemplateKey(index) directly, ignores the
	/// incoming configuration and newSubelements, and returns null, so the next step in the chain
	/// starts from null.
	/// </summary>
	internal sealed class ColumnTemplateDeleteAction : AbstractColumnAction
	{
		private int _iDeleteIndex;

		internal ColumnTemplateDeleteAction(int iDeleteIndex)
		{ _iDeleteIndex = iDeleteIndex; }

		public override ColumnConfiguration Execute(GenericVisualElem owner, ColumnConfiguration columnConfiguration, Hashtable newSubelements)
		{
			string stTemplateKey = AbstractColumnAction.GetTemplateKey(_iDeleteIndex);
			owner.GetSubElementsHashtable().Remove(stTemplateKey);
			return null;
		}

		public override string ToString()
		{
			return string.Format("ColumnTemplateDeleteAction: Delete column {0}", _iDeleteIndex);
		}
	}

	/// <summary>
	/// Base for undoable column edits: subclasses supply the step arrays and the affected index
	/// range for each direction, and Redo and Undo both run them through ProcessColumns and return
	/// the visual element. Merge always returns false, so these actions are never combined with
	/// another.
	/// </summary>
	internal abstract class AbstractTableColumnAction : PELTELOR.ElreVia.Core.Objects.IUndoableAction
	{
		protected GenericVisualElem _visualElem;

		#region IUndoableAction Members

		public object Redo()
		{
			IColumnAction[] columnActions;
			IColumnAction[] columnActionsTemplate;
			DetermineRedoActions(out columnActions, out columnActionsTemplate);

			int iFirstAffectedColumnIndex;
			int iLastAffectedColumnIndex;
			DetermineAffectedColumnsRangeRedo(out iFirstAffectedColumnIndex, out iLastAffectedColumnIndex);
			
			ProcessColumns(columnActions, columnActionsTemplate,
				iFirstAffectedColumnIndex, iLastAffectedColumnIndex, true);
			return this._visualElem;
		}

		public object Undo()
		{
			IColumnAction[] columnActions;
			IColumnAction[] columnActionsTemplate;
			DetermineUndoActions(out columnActions, out columnActionsTemplate);

			int iFirstAffectedColumnIndex;
			int iLastAffectedColumnIndex;
			DetermineAffectedColumnsRangeUndo(out iFirstAffectedColumnIndex, out iLastAffectedColumnIndex);
			
			ProcessColumns(columnActions, columnActionsTemplate,
				iFirstAffectedColumnIndex, iLastAffectedColumnIndex, false);
			return this._visualElem;
		}

		internal abstract void DetermineAffectedColumnsRangeRedo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex);
		internal abstract void DetermineAffectedColumnsRangeUndo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex);
		internal abstract void DetermineRedoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate);
		internal abstract void DetermineUndoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate);

		public string Description
		{
			get { return String.Empty; }
		}

		public bool Merge(PELTELOR.ElreVia.Core.Objects.IUndoableAction action)
		{
			return false;
		}

		#endregion

		/// <summary>
		/// Reads the "Columns.Column.[i].UseTemplate" member; returns false when there is no
		/// element, the member is missing, or its value is null or not a bool.
		/// </summary>
		protected bool IsTemplateSelected(int iColIndex)
		{
			bool bResult = false;

			if (_visualElem != null)
			{
				string stTemplatePath = string.Format("Columns.Column.[{0}].UseTemplate", iColIndex);
				IVisualElemMember result = _visualElem.GetVisualElemMember(stTemplatePath);

				if (result != null
					&& result.Value != null
					&& result.Value is bool)
				{
					bResult = (bool)result.Value;
				}
			}

			return bResult;
		}

		/// <summary>
		/// Splits on '[' and ']' and parses the second piece, so a key of the form "a[3]b" yields
		/// 3. Returns -1 when fewer than three pieces result or the piece is not an integer.
		/// </summary>
		private int GetColumnIndex(string stTemplateKey)
		{
			int iColIndex = -1;
			string[] arIndex = stTemplateKey.Split(new char[] { '[', ']' });
			if (arIndex.Length > 2)
			{
				try { iColIndex = int.Parse(arIndex[1]); }
				catch { }
			}
			return iColIndex;
		}

		/// <summary>
		/// Returns null for an empty list. Each plain-step builder below adds at least one step, so
		/// only template arrays can come back null.
		/// </summary>
		protected IColumnAction[] CreateArray(List<IColumnAction> list)
		{
			IColumnAction[] result = null;
			if (list.Count > 0)
			{
				result = new IColumnAction[list.Count];
				list.CopyTo(result);
			}
			return result;
		}

		/// <summary>
		/// Collects the subelements whose column index lies outside the changed range. Min and Max
		/// let callers pass the bounds in either order, as the move undo does. Keys without a
		/// parsable index give -1, which is below any non-negative minimum, so they are kept.
		/// Example: range 4..2 keeps indexes 1 and 5 and drops 3.
		/// </summary>
		private Hashtable GetUnchangedTemplateSubelements(int iFirstChangedColumnIndex, int iLastChangedColumnIndex)
		{
			Hashtable unchangedTemplateSubelements = new Hashtable();
			Hashtable existingSubelements = _visualElem.GetSubElementsHashtable();

			string stTemplateKey = null;
			int iColumnIndex = 0;
			int iMinIndex = Math.Min(iFirstChangedColumnIndex, iLastChangedColumnIndex);
			int iMaxIndex = Math.Max(iFirstChangedColumnIndex, iLastChangedColumnIndex);

			foreach (object key in existingSubelements.Keys)
			{
				// Keys that are not strings are not copied, so MergeSubelements drops them.
				if (key is string)
				{
					stTemplateKey = (string)key;
					iColumnIndex = GetColumnIndex(stTemplateKey);

					if (iColumnIndex < iMinIndex
						|| iMaxIndex < iColumnIndex)
					{
						unchangedTemplateSubelements.Add(key, existingSubelements[key]);
					}
				}
			}

			return unchangedTemplateSubelements;
		}

		protected void MergeSubelements(Hashtable newSubelements, int iFirstChangedColumnIndex, int iLastChangedColumnIndex)
		{
			// The unchanged entries are gathered into a separate table before Clear, so they
			// survive clearing when the table obtained here is the one they came from.
			Hashtable unchangedTemplateSubelements = GetUnchangedTemplateSubelements(iFirstChangedColumnIndex, iLastChangedColumnIndex);
			Hashtable existingSubelements = _visualElem.GetSubElementsHashtable();
			existingSubelements.Clear();

			if (unchangedTemplateSubelements != null)
			{
				foreach (object key in unchangedTemplateSubelements.Keys)
				{
					existingSubelements.Add(key, unchangedTemplateSubelements[key]);
				}
			}

			if (newSubelements != null)
			{
				foreach (object key in newSubelements.Keys)
				{
					// Entries kept from outside the range win over new ones with the same key;
					// skipping them also avoids the ArgumentException Hashtable.Add throws on a
					// duplicate key.
					if (!existingSubelements.ContainsKey(key))
					{
						existingSubelements.Add(key, newSubelements[key]);
					}
				}
			}
		}

		protected virtual void ProcessColumns(IColumnAction[] columnActions, IColumnAction[] columnActionsTemplate,
			int iFirstAffectedColumnIndex, int iLastAffectedColumnIndex, bool bRedo)
		{
			ColumnConfiguration columnConfiguration = null;

			// The chain starts from a null configuration, and each step gets what the previous one
			// returned, so a configuration read early is available to later steps.
			for (int i = 0; i < columnActions.Length; i++)
			{
				columnConfiguration = columnActions[i].Execute(_visualElem, columnConfiguration, null);
			}

			// Template steps get their own chain, again starting from null, and a fresh table to
			// fill; subelements are left untouched when there are no template steps.
			if (columnActionsTemplate != null
				&& columnActionsTemplate.Length != 0)
			{
				Hashtable newSubelements = new Hashtable();
				columnConfiguration = null;

				for (int i = 0; i < columnActionsTemplate.Length; i++)
				{
					columnConfiguration = columnActionsTemplate[i].Execute(_visualElem, columnConfiguration, newSubelements);
				}

				MergeSubelements(newSubelements, iFirstAffectedColumnIndex, iLastAffectedColumnIndex);
			}
			
			// The change notification and property tree rebuild run on every pass, with or without
			// template steps.
			_visualElem.OnElementChanged(false, false);
			_visualElem.CreatePropertyTree();
		}
	}

	/// <summary>
	/// Redo shifts the columns after the deleted one left by one and removes the last column; Undo
	/// appends a column, shifts right and writes back the saved configuration. _iCountCols is the
	/// column count before the deletion.
	/// </summary>
	internal sealed class TableColumnDeleteAction : AbstractTableColumnAction
	{
		private int _iDeleteColIndex;
		private int _iCountCols;

		/// <summary>
		/// Snapshots filled on each Redo and used by Undo, so Undo depends on a prior Redo. The
		/// template snapshot stays null when the deleted column used no template, and Undo then
		/// restores no template.
		/// </summary>
		private ColumnConfiguration _deletedColumnConfiguration;
		private ColumnConfiguration _deletedColumnTemplateConfiguration;

		internal TableColumnDeleteAction(GenericVisualElem visualElem, int iDeleteColIndex, int iCountCols)
		{
			_visualElem = visualElem;
			_iDeleteColIndex = iDeleteColIndex;
			_iCountCols = iCountCols;
		}

		protected override void ProcessColumns(IColumnAction[] columnActions, IColumnAction[] columnActionsTemplate,
			int iFirstAffectedColumnIndex, int iLastAffectedColumnIndex, bool bRedo)
		{
			// The snapshot is read before base.ProcessColumns runs the deletion steps, so it holds
			// the column as it was.
			if (bRedo)
			{
				IColumnAction columnAction = new ColumnReadAction(_iDeleteColIndex);
				_deletedColumnConfiguration = columnAction.Execute(_visualElem, null, null);

				if (IsTemplateSelected(_iDeleteColIndex))
				{
					columnAction = new ColumnTemplateReadAction(_iDeleteColIndex);
					_deletedColumnTemplateConfiguration = columnAction.Execute(_visualElem, null, null);
				}
			}

			base.ProcessColumns(columnActions, columnActionsTemplate,
				iFirstAffectedColumnIndex, iLastAffectedColumnIndex, bRedo);
		}

		#region implemented abstract members of AbstractTableColumnAction
		
		/// <summary>
		/// Example: deleting column 1 of 4 affects columns 1..3, the old last index.
		/// </summary>
		internal override void DetermineAffectedColumnsRangeRedo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iDeleteColIndex;
			iLastAffectedColumnIndex = _iCountCols - 1;
		}

		internal override void DetermineAffectedColumnsRangeUndo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iDeleteColIndex;
			iLastAffectedColumnIndex = _iCountCols - 1;
		}

		internal override void DetermineRedoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			columnActions = DetermineColumnActionsDelete();
			columnActionsTemplate = DetermineColumnActionsDeleteTemplate();
		}

		internal override void DetermineUndoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			columnActions = DetermineColumnActionsInsert();
			columnActionsTemplate = DetermineColumnActionsInsertTemplate();
		}
		
		#endregion

		/// <summary>
		/// Example: 4 columns, deleting 1 gives copy 2→1, copy 3→2, delete 3. Deleting the last
		/// column skips the loop and leaves only the delete step.
		/// </summary>
		private IColumnAction[] DetermineColumnActionsDelete()
		{
			List<IColumnAction> list = new List<IColumnAction>();
			int iLastColIndex = _iCountCols - 1;

			for (int i = _iDeleteColIndex; i < iLastColIndex; i++)
			{
				list.Add(new ColumnCopyAction(i + 1, i));
			}
			list.Add(new ColumnDeleteAction(iLastColIndex));

			return CreateArray(list);
		}

		/// <summary>
		/// Copies templates only for source columns whose UseTemplate is true. The last column's
		/// template is removed only if that column used one.
		/// </summary>
		private IColumnAction[] DetermineColumnActionsDeleteTemplate()
		{
			List<IColumnAction> list = new List<IColumnAction>();
			int iLastColIndex = _iCountCols - 1;

			for (int i = _iDeleteColIndex; i < iLastColIndex; i++)
			{
				if (IsTemplateSelected(i + 1))
				{
					list.Add(new ColumnTemplateCopyAction(i + 1, i));
				}
			}

			if (IsTemplateSelected(iLastColIndex))
			{
				list.Add(new ColumnTemplateDeleteAction(iLastColIndex));
			}

			return CreateArray(list);
		}

		/// <summary>
		/// Example: 4 columns originally, deleting 1, with 3 columns left: read 2, append 3, which
		/// receives the read configuration via the chain, copy 2→3, copy 1→2, then write the saved
		/// column at 1.
		/// </summary>
		private IColumnAction[] DetermineColumnActionsInsert()
		{
			List<IColumnAction> list = new List<IColumnAction>();
			int iLastColIndex = _iCountCols - 1;

			list.Add(new ColumnReadAction(iLastColIndex - 1));
			list.Add(new ColumnAppendAction(iLastColIndex));

			for (int i = iLastColIndex; i > _iDeleteColIndex; i--)
			{
				list.Add(new ColumnCopyAction(i - 1, i));
			}

			list.Add(new ColumnWriteAction(_iDeleteColIndex, _deletedColumnConfiguration));

			return CreateArray(list);
		}

		/// <summary>
		/// Mirrors the plain insert for templates. It re-creates the last template one slot
		/// further, shifts templates right for columns using one, and writes back the saved
		/// template at the deleted index when one was captured.
		/// </summary>
		private IColumnAction[] DetermineColumnActionsInsertTemplate()
		{
			List<IColumnAction> list = new List<IColumnAction>();
			int iLastColIndex = _iCountCols - 1;

			if (IsTemplateSelected(iLastColIndex))
			{
				list.Add(new ColumnTemplateReadAction(iLastColIndex));
				list.Add(new ColumnTemplateCreateAction(iLastColIndex + 1));
			}

			for (int i = iLastColIndex; i > _iDeleteColIndex; i--)
			{
				if (IsTemplateSelected(i - 1))
				{
					list.Add(new ColumnTemplateCopyAction(i - 1, i));
				}
			}

			if (_deletedColumnTemplateConfiguration != null)
			{
				list.Add(new ColumnTemplateWriteAction(_iDeleteColIndex, _deletedColumnTemplateConfiguration));
			}

			return CreateArray(list);
		}
	}

	/// <summary>
	/// Shared header-gesture logic. Mouse down over a header column, with the subclass's modifier
	/// condition met, records the column, its width and left edge, and the start X. Mouse moves
	/// update _iLastMouseX, and painting draws the column's outline shifted by the drag distance.
	/// </summary>
	internal abstract class TableColumnHandler : AbstractTableEditHandler
	{
		protected bool _bDuringColumnAction;
		protected int _iProcessingColumnIndex;
		private int _iProcessingColumnWidth;
		private int _iProcessingColumnLeftEdge;
		private int _iStartMouseX;
		protected int _iLastMouseX;

		/// <summary>
		/// Non-null only while HandleKeyDown has swapped the cursor; HandleKeyUp restores it and
		/// resets this to null.
		/// </summary>
		private System.Windows.Forms.Cursor _lastCursor;

		internal TableColumnHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
			: base(owner, visualTableElem)
		{
		}

		/// <summary>
		/// Overload used by the subclasses' HandleMouseMove overrides; records only the X position,
		/// which painting uses.
		/// </summary>
		protected void HandleMouseMove(int x, int y)
		{
			_iLastMouseX = x;
		}

		public override System.Windows.Forms.Cursor GetCursor(int x, int y, ref CursorState csState)
		{
			HandleMouseMove(x, y);

			// NecessaryModifiersKeysPressed is checked first, and in some subclasses reading it
			// clears _bDuringColumnAction. Null is returned when no handler cursor applies.
			if (this.NecessaryModifiersKeysPressed
				&& (_bDuringColumnAction
					|| IsOverColumnHeader(x, y)))
			{
				return GetCursor(x, y);
			}

			return null;
		}

		protected abstract bool NecessaryModifiersKeysPressed { get; }

		protected abstract System.Windows.Forms.Cursor GetCursor(int x, int y);

		public override bool IsClickedToModify(int x, int y)
		{
			return IsOverColumnHeader(x, y);
		}

		/// <summary>
		/// Never returns actions; the action is created on mouse up. bProcessed is set only when
		/// the press hits a header column, and missing modifiers cancel any pending action.
		/// </summary>
		public override PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed)
		{
			if (NecessaryModifiersKeysPressed)
			{
				int iColWidth = 0;
				int iLeftEdge = 0;
				int iProcessingCol = GetColumnIndex(x, y, ref iColWidth, ref iLeftEdge);

				if (0 <= iProcessingCol)
				{
					_bDuringColumnAction = true;
					_iProcessingColumnIndex = iProcessingCol;
					_iProcessingColumnWidth = iColWidth;
					_iProcessingColumnLeftEdge = iLeftEdge;
					_iStartMouseX = x;
					_iLastMouseX = x;
					bProcessed = true;
				}
			}
			else
			{
				_bDuringColumnAction = false;
			}

			return null;
		}

		public override bool HandleKeyDown(System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY)
		{
			// Swaps the cursor only once per key press sequence; later key downs are ignored until
			// HandleKeyUp resets _lastCursor.
			if (null == _lastCursor
				&& NecessaryModifiersKeysPressed
				&& IsOverColumnHeader(iMouseX, iMouseY))
			{
				_lastCursor = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = GetCursor(iMouseX, iMouseY);
				return true;
			}

			return false;
		}

		public override bool HandleKeyUp(System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY)
		{
			if (null != _lastCursor)
			{
				// Restores the earlier cursor over the header and the default cursor elsewhere,
				// and also cancels any pending column action.
				if (IsOverColumnHeader(iMouseX, iMouseY))
				{
					System.Windows.Forms.Cursor.Current = _lastCursor;
				}
				else
				{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				}
				
				_lastCursor = null;
				_bDuringColumnAction = false;
				return true;
			}

			return false;
		}

		public override void DoAdditionalPainting(System.Drawing.Graphics graphics)
		{
			if (_bDuringColumnAction)
			{
				System.Drawing.Rectangle ownerRect = GetRect();

				// Example: left edge 120, press at X 130, mouse now at 170 gives an outline at X
				// 160. The outline spans the full height of the element's rectangle.
				int iX = _iProcessingColumnLeftEdge + (_iLastMouseX - _iStartMouseX);
				int iY = ownerRect.Top;
				int iHeight = ownerRect.Height;

				graphics.DrawRectangle(
					GetDottedLinePen(),
					iX,
					iY,
					_iProcessingColumnWidth,
					iHeight);
			}
		}

		protected bool IsOverColumnHeader(int x, int y)
		{
			// The same variable is passed for both outputs because width and left edge are
			// discarded here.
			int iDummy = 0;
			return GetColumnIndex(x, y, ref iDummy, ref iDummy) >= 0;
		}

		/// <summary>
		/// Hit-tests the header row. Only columns whose "Selected" member is true take horizontal
		/// space, laid out left to right after the row-header width; bounds are strict, so a point
		/// exactly on an edge hits nothing. Example: rect X 0, row header 20, selected widths 50
		/// and 60: column 0 spans 20..70, column 1 spans 70..130, so x 100 returns 1, width 60 and
		/// left margin 70.
		/// </summary>
		protected int GetColumnIndex(int x, int y, ref int iColWidth, ref int iLeftMargin)
		{
			bool bFound = false;
			int iColIndex = -1;
			int iColCurWidth = 0;

			System.Drawing.Rectangle rectProcessing = GetRect();

			// Get height of column header
			IVisualElemMember result = null;
			int iHeaderHeight = 0;
			string stHeaderHeightPath = _visualTableElem.PathRowHeight;
			// With no header-height path the height stays 0, and no y can satisfy the check below,
			// so the result is -1.
			if (!String.IsNullOrEmpty(stHeaderHeightPath))
			{
				result = GetOwner().GetVisualElemMember(stHeaderHeightPath);
				iHeaderHeight = GetIntValue(result, 0);
			}

			// Is position in header Area?
			if (rectProcessing.Top < y && y < rectProcessing.Top + iHeaderHeight)
			{
				int iRowHeaderWidth = RowHeaderWidth;
				int iLeftArea = rectProcessing.X + iRowHeaderWidth;
				
				iColIndex = 0;

				System.Text.StringBuilder sb = null;
				bool bLots = true;
				// Examines at most 100 columns and stops when a column's "Selected" member no
				// longer exists.
				while (bLots && !bFound && iColIndex < 100)
				{
					sb = new System.Text.StringBuilder();
					sb.Append("Columns.Column.[").Append(iColIndex).Append("].Selected");

					result = GetOwner().GetVisualElemMember(sb.ToString());
					if (result == null)
					{
						bLots = false;
					}
					else
					{
						// Column selected?
						if (result.Value != null
							&& result.Value is Boolean
							&& (Boolean)result.Value)
						{
							result = GetOwner().GetVisualElemMember(GetColumnWidthPath(iColIndex));
							iColCurWidth = GetIntValue(result, 0);
							iLeftMargin = iLeftArea;
							
							// right column boundary
							iLeftArea += iColCurWidth;

							bFound = iLeftMargin < x && x < iLeftArea;
						}
					}

					if (!bFound)
					{
						// An x left of the last visited column's left edge lies before the
						// columns, for example in the row header, so the search ends and yields
						// -1.
						if (x < iLeftMargin)
						{
							bLots = false;
						}
						else
						{
							iColIndex++;
						}
					}
				}

				if (!bLots)
				{
					iColIndex = -1;
				}
			}
			// The width is written only on a hit, but iLeftMargin may already have been changed by
			// a miss, so callers should read it only for a non-negative result.
			if (0 <= iColIndex)
			{
				iColWidth = iColCurWidth;
			}

			return iColIndex;
		}

		/// <summary>
		/// Expects the "Columns" node to have exactly two children, the second a basic node holding
		/// the count. Any other shape gives 0, and Convert.ToInt32 throws on a value it cannot
		/// convert.
		/// </summary>
		protected int CountColumns
		{
			get
			{
				int iCountColumns = 0;

				IVisualElemMember result = GetOwner().GetVisualElemMember("Columns");
				if (result != null && result.Value is ITypeNode)
				{
					ITypeNode node = (ITypeNode)result.Value;

					if (2 == node.ChildCount)
					{
						node = node.GetChild(1);

						if (node is IBasicTypeNode)
						{
							iCountColumns = Convert.ToInt32(((IBasicTypeNode)node).Value);
						}
					}
				}

				return iCountColumns;
			}
		}
	}

	/// <summary>
	/// Deletes the header column clicked with Ctrl+Shift held and no mouse movement between press
	/// and release, after a confirmation prompt.
	/// </summary>
	internal sealed class TableColumnDeleteHandler : TableColumnHandler
	{
		private static System.Windows.Forms.Cursor s_DeleteColumnCursor = APEnvironment.Engine.ResourceManager.GetCursor(typeof(TableColumnDeleteHandler), "PELTELOR.ElreVia.VisualElem.Resources.DeleteColumn.cur");

		/// <summary>
		/// Press position; any mouse move to a different point cancels the delete, so only a still
		/// click triggers it.
		/// </summary>
		private MousePosition _lastDownPosition;

		private class MousePosition
		{
			private int _x;
			private int _y;

			public MousePosition(int x, int y)
			{
				_x = x;
				_y = y;
			}

			public int X
			{ get { return _x; } }

			public int Y
			{ get { return _y; } }
		}

		internal TableColumnDeleteHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
			: base(owner, visualTableElem)
		{
		}


		public override PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouseDown(int x, int y, ref bool bProcessed)
		{
			_lastDownPosition = new MousePosition(x, y);
			return base.HandleMouseDown(x, y, ref bProcessed);
		}

		public override PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed)
		{
			HandleMouseMove(x, y);

			// A null position means there was no press, which also cancels.
			if (null == _lastDownPosition || x != this._lastDownPosition.X || y != this._lastDownPosition.Y)
			{
				_bDuringColumnAction = false;
			}
			else if (_bDuringColumnAction)
			{
				bProcessed = true;
			}

			return null;
		}

		public override PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
		{
			_lastDownPosition = null;
			PELTELOR.ElreVia.Core.Objects.IUndoableAction[] result = null;

			if (_bDuringColumnAction)
			{
				// The wait cursor is reset in finally, so it is cleared even when the prompt or
				// the action throws.
				try
				{
					ShowWaitCursor(true);

					int iCountCols = CountColumns;

					// Deleting the only column is refused with an error. Otherwise the prompt
					// defaults to No, and only Yes builds the action, runs its Redo and returns
					// it.
					if (0 < iCountCols)
					{
						if (1 == iCountCols)
						{
							APEnvironment.MessageService.Error(Strings.DeleteLastColumn_Error, string.Empty, null);
						}
						else if (APEnvironment.MessageService.Prompt(Strings.DeleteColumn_Message, PELTELOR.ElreVia.Core.PromptChoice.YesNo, PELTELOR.ElreVia.Core.PromptResult.No, string.Empty, null) == PELTELOR.ElreVia.Core.PromptResult.Yes)
						{
							TableColumnDeleteAction action = new TableColumnDeleteAction(this.GetOwner(), _iProcessingColumnIndex, iCountCols);
							result = new TableColumnDeleteAction[] { action };
							action.Redo();

							bProcessed = true;
						}
					}
				}
				finally
				{
					ShowWaitCursor(false);
				}
			}

			_bDuringColumnAction = false;
			return result;
		}

		protected override bool NecessaryModifiersKeysPressed
		{
			get
			{
				// Both Shift and Control must be held; reading this property cancels a pending
				// delete when they are not.
				bool bNecessaryPressed =
					((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0)
					&& ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0);

				if (!bNecessaryPressed)
				{
					_bDuringColumnAction = false;
				}

				return bNecessaryPressed;
			}
		}

		protected override System.Windows.Forms.Cursor GetCursor(int x, int y)
		{
			return s_DeleteColumnCursor;
		}
	}

	/// <summary>
	/// Inserts a duplicate of the source column at the target index and shifts target..last right,
	/// so the count grows by one. Undo reuses the delete action on the target with the enlarged
	/// count.
	/// </summary>
	internal sealed class TableColumnCopyAction : AbstractTableColumnAction
	{
		private int _iSourceColIndex;
		private int _iTargetColIndex;
		private int _iCountCols;

		internal TableColumnCopyAction(GenericVisualElem visualElem, int iSourceColIndex, int iTargetColIndex, int iCountCols)
		{
			_visualElem = visualElem;
			_iSourceColIndex = iSourceColIndex;
			_iTargetColIndex = iTargetColIndex;
			_iCountCols = iCountCols;
		}

		#region implemented abstract members of AbstractTableColumnAction
		
		internal override void DetermineAffectedColumnsRangeRedo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iTargetColIndex;
			iLastAffectedColumnIndex = _iCountCols - 1;
		}

		/// <summary>
		/// Undo covers one more index than Redo because the table holds the inserted extra column
		/// by then.
		/// </summary>
		internal override void DetermineAffectedColumnsRangeUndo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iTargetColIndex;
			iLastAffectedColumnIndex = _iCountCols;
		}

		internal override void DetermineRedoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			columnActions = DetermineColumnActionsInsert(_iSourceColIndex, _iTargetColIndex);
			columnActionsTemplate = DetermineColumnActionsInsertTemplate(_iSourceColIndex, _iTargetColIndex);
		}

		internal override void DetermineUndoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			// The temporary delete action is used only to build steps, so its Redo snapshots play
			// no part.
			new TableColumnDeleteAction(_visualElem, _iTargetColIndex, _iCountCols + 1)
				.DetermineRedoActions(out columnActions, out columnActionsTemplate);
		}
		
		#endregion

		/// <summary>
		/// Example: 3 columns, source 0, target 1: read 2, append 3, read 0, copy 1→2, write 1. The
		/// source is read before the shift, so a source inside the shifted range is captured before
		/// it is overwritten.
		/// </summary>
		private IColumnAction[] DetermineColumnActionsInsert(int iSourceColIndex, int iTargetColIndex)
		{
			List<IColumnAction> list = new List<IColumnAction>();

			list.Add(new ColumnReadAction(_iCountCols - 1));
			list.Add(new ColumnAppendAction(_iCountCols));

			list.Add(new ColumnReadAction(iSourceColIndex));

			for (int i = _iCountCols - 1; i > iTargetColIndex; i--)
			{
				list.Add(new ColumnCopyAction(i - 1, i));
			}

			list.Add(new ColumnWriteAction(iTargetColIndex));

			return CreateArray(list);
		}

		/// <summary>
		/// Template counterpart of the plain insert: it extends the last template by one slot,
		/// captures the source template before shifting, and shifts only columns that use
		/// templates.
		/// </summary>
		private IColumnAction[] DetermineColumnActionsInsertTemplate(int iSourceColIndex, int iTargetColIndex)
		{
			List<IColumnAction> list = new List<IColumnAction>();

			if (IsTemplateSelected(_iCountCols - 1))
			{
				list.Add(new ColumnTemplateReadAction(_iCountCols - 1));
				list.Add(new ColumnTemplateCreateAction(_iCountCols));
			}

			bool bSourceTemplateSel = IsTemplateSelected(iSourceColIndex);
			if (bSourceTemplateSel)
			{
				list.Add(new ColumnTemplateReadAction(iSourceColIndex));
			}

			for (int i = _iCountCols - 1; i > iTargetColIndex; i--)
			{
				if (IsTemplateSelected(i - 1))
				{
					list.Add(new ColumnTemplateCopyAction(i - 1, i));
				}
			}

			if (bSourceTemplateSel)
			{
				if (iSourceColIndex != iTargetColIndex)
				{
					list.Add(new ColumnTemplateWriteAction(iTargetColIndex));
				}
				// With source equal to target the read template is created again after the shift
				// instead of a separate write.
				else
				{
					list.Add(new ColumnTemplateCreateAction(iSourceColIndex));
				}
			}

			return CreateArray(list);
		}
	}

	/// <summary>
	/// Reuses the move handler's drag tracking but requires Control without Shift. Dropping on any
	/// header column, including the source itself, inserts a copy there.
	/// </summary>
	internal sealed class TableColumnCopyHandler : TableColumnMoveHandler
	{
		private static System.Windows.Forms.Cursor s_CopyColumnCursor = APEnvironment.Engine.ResourceManager.GetCursor(typeof(TableColumnCopyHandler), "PELTELOR.ElreVia.VisualElem.Resources.CopyColumn.cur");

		internal TableColumnCopyHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
			: base(owner, visualTableElem)
		{
		}

		public override PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
		{
			PELTELOR.ElreVia.Core.Objects.IUndoableAction[] result = null;

			if (_bDuringColumnAction)
			{
				try
				{
					ShowWaitCursor(true);

					int iDummy = 0;
					int iProcessingCol = GetColumnIndex(x, y, ref iDummy, ref iDummy);
					if (0 <= iProcessingCol)
					{
						int iCountCols = CountColumns;
						if (0 != iCountCols)
						{
							TableColumnCopyAction action = new TableColumnCopyAction(this.GetOwner(), _iProcessingColumnIndex, iProcessingCol, iCountCols);
							result = new TableColumnCopyAction[] { action };
							action.Redo();

							bProcessed = true;
						}
					}
				}
				finally
				{
					ShowWaitCursor(false);
				}
			}

			_bDuringColumnAction = false;
			return result;
		}

		/// <summary>
		/// Releasing Control or pressing Shift cancels a pending copy.
		/// </summary>
		protected override bool NecessaryModifiersKeysPressed
		{
			get
			{
				bool bNecessaryPressed =
					((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0)
					&&  ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == 0);

				if (!bNecessaryPressed)
				{
					_bDuringColumnAction = false;
				}

				return bNecessaryPressed;
			}
		}

		/// <summary>
		/// Shows the No cursor while the pointer is off the header, where a drop would do nothing.
		/// </summary>
		protected override System.Windows.Forms.Cursor GetCursor(int x, int y)
		{
			if (IsOverColumnHeader(x, y))
			{
				return s_CopyColumnCursor;
			}

			return System.Windows.Forms.Cursors.No;
		}
	}

	/// <summary>
	/// Moves one column to the target index and shifts the columns in between by one toward the
	/// source; Undo runs the same builders with source and target swapped.
	/// </summary>
	internal sealed class TableColumnMoveAction : AbstractTableColumnAction
	{
		private int _iSourceColIndex;
		private int _iTargetColIndex;

		internal TableColumnMoveAction(GenericVisualElem visualElem, int iSourceColIndex, int iTargetColIndex)
		{
			_visualElem = visualElem;
			_iSourceColIndex = iSourceColIndex;
			_iTargetColIndex = iTargetColIndex;
		}

		#region implemented abstract members of AbstractTableColumnAction
		
		/// <summary>
		/// Source may be greater than target; MergeSubelements orders the bounds itself.
		/// </summary>
		internal override void DetermineAffectedColumnsRangeRedo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iSourceColIndex;
			iLastAffectedColumnIndex = _iTargetColIndex;
		}

		internal override void DetermineAffectedColumnsRangeUndo(out int iFirstAffectedColumnIndex, out int iLastAffectedColumnIndex)
		{
			iFirstAffectedColumnIndex = _iSourceColIndex;
			iLastAffectedColumnIndex = _iTargetColIndex;
		}

		internal override void DetermineRedoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			columnActions = DetermineColumnActions(_iSourceColIndex, _iTargetColIndex);
			columnActionsTemplate = DetermineColumnActionsTemplate(_iSourceColIndex, _iTargetColIndex);
		}

		internal override void DetermineUndoActions(out IColumnAction[] columnActions, out IColumnAction[] columnActionsTemplate)
		{
			columnActions = DetermineColumnActions(_iTargetColIndex, _iSourceColIndex);
			columnActionsTemplate = DetermineColumnActionsTemplate(_iTargetColIndex, _iSourceColIndex);
		}
		
		#endregion

		/// <summary>
		/// Example: source 1, target 3: read 1, copy 2→1, copy 3→2, write 3. Swapped, 3 to 1 gives
		/// read 3, copy 2→3, copy 1→2, write 1, which is the undo.
		/// </summary>
		private IColumnAction[] DetermineColumnActions(int iSourceColIndex, int iTargetColIndex)
		{
			List<IColumnAction> list = new List<IColumnAction>();

			list.Add(new ColumnReadAction(iSourceColIndex));

			if (iSourceColIndex < iTargetColIndex)
			{
				for (int i = iSourceColIndex; i < iTargetColIndex; i++)
				{
					list.Add(new ColumnCopyAction(i + 1, i));
				}
			}
			else
			{
				for (int i = iSourceColIndex; i > iTargetColIndex; i--)
				{
					list.Add(new ColumnCopyAction(i - 1, i));
				}
			}

			list.Add(new ColumnWriteAction(iTargetColIndex));

			return CreateArray(list);
		}

		/// <summary>
		/// Same walk as the plain steps, but copies only templates of columns with UseTemplate
		/// true, checked against the table before any step runs.
		/// </summary>
		private IColumnAction[] DetermineColumnActionsTemplate(int iSourceColIndex, int iTargetColIndex)
		{
			List<IColumnAction> list = new List<IColumnAction>();

			bool bSourceTemplateSel = IsTemplateSelected(iSourceColIndex);
			if (bSourceTemplateSel)
			{
				list.Add(new ColumnTemplateReadAction(iSourceColIndex));
			}

			if (iSourceColIndex < iTargetColIndex)
			{
				for (int i = iSourceColIndex; i < iTargetColIndex; i++)
				{
					if (IsTemplateSelected(i + 1))
					{
						list.Add(new ColumnTemplateCopyAction(i + 1, i));
					}
				}
			}
			else
			{
				for (int i = iSourceColIndex; i > iTargetColIndex; i--)
				{
					if (IsTemplateSelected(i - 1))
					{
						list.Add(new ColumnTemplateCopyAction(i - 1, i));
					}
				}
			}

			if (bSourceTemplateSel)
			{
				list.Add(new ColumnTemplateWriteAction(iTargetColIndex));
			}

			return CreateArray(list);
		}
	}

	/// <summary>
	/// Drag on a header column with Control released; dropping on a different header column moves
	/// it there. Shift is not checked here.
	/// </summary>
	internal class TableColumnMoveHandler : TableColumnHandler
	{
		internal TableColumnMoveHandler(GenericVisualElem owner, GenericVisualElem.VisualTableElem visualTableElem)
			: base(owner, visualTableElem)
		{
		}

		public override PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouseMove(int x, int y, ref bool bProcessed)
		{
			HandleMouseMove(x, y);

			// Marks moves as handled only during a drag; the outline follows because painting
			// reads the X stored by HandleMouseMove.
			if (_bDuringColumnAction)
			{
				bProcessed = true;
			}

			return null;
		}

		public override PELTELOR.ElreVia.Core.Objects.IUndoableAction[] HandleMouseUp(int x, int y, ref bool bProcessed)
		{
			PELTELOR.ElreVia.Core.Objects.IUndoableAction[] result = null;

			if (_bDuringColumnAction)
			{
				try
				{
					ShowWaitCursor(true);

					int iDummy = 0;
					int iProcessingCol = GetColumnIndex(x, y, ref iDummy, ref iDummy);
					// Dropping outside the header or on the column itself creates no action; the
					// flag is still cleared below.
					if (0 <= iProcessingCol && iProcessingCol != _iProcessingColumnIndex)
					{
						TableColumnMoveAction action = new TableColumnMoveAction(this.GetOwner(), _iProcessingColumnIndex, iProcessingCol);
						result = new TableColumnMoveAction[] { action };
						action.Redo();

						bProcessed = true;
					}
				}
				finally
				{
					ShowWaitCursor(false);
				}
			}

			_bDuringColumnAction = false;
			return result;
		}

		protected override bool NecessaryModifiersKeysPressed
		{
			get
			{
				// Unlike the copy and delete handlers, reading this property never clears the drag
				// flag.
				bool bNecessaryPressed = 
					(System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == 0;
				
				return bNecessaryPressed;
			}
		}

		protected override System.Windows.Forms.Cursor GetCursor(int x, int y)
		{
			// Shows the horizontal resize cursor over the header and the No cursor elsewhere,
			// where a drop would do nothing.
			if (IsOverColumnHeader(x, y))
			{
				return System.Windows.Forms.Cursors.SizeWE;
			}

			return System.Windows.Forms.Cursors.No;
		}
	}
}
