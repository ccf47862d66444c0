using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
	/// <summary>
	/// Extend the <see cref="TreeTableView"/> by preserving
	/// the column widths - required to adjust the widths from one
	/// <see cref="TreeTableModel"/> to another.
	/// </summary>
	internal class ColumnWidthPreservingTreeTable : TreeTableView, IColumnWidthPreservingTreeTable
	{
		/// <summary>
		/// Column widths
		/// </summary>
		private int[] _nColumnWidths;

		/// <summary>
		/// indicates whether column widths are updated at the moment.
		/// </summary>
		private bool _bInUpdateColumnWidths;


		/// <summary>
		/// Turning off automatic column adjustment keeps the widths the user set from being
		/// recalculated on resize.
		/// </summary>
		public ColumnWidthPreservingTreeTable()
		{
			// this results in the owner drawn being set to true (AGAIN!!!)
			// -> so the next resizing of the tree view control will
			// cause again a resizing of the columns that are displayed
			// the problem for at least one subclass of the TreeTablView_NotOwnerDrawn
			// was that the first column was resized, and as long a second column wasn't
			// displayed, the second column ("Observation type") was adjusted towards on small
			// width.
			KeepColumnWidthsAdjusted = false;

			// Widths are saved on user resize and restored after every edit, because an edit can
			// reset them.
			ColumnWidthChanged += new EventHandler(OnTreeTableViewColumnWidthChanged);
			AfterEdit +=new TreeTableViewEditEventHandler(_tblAlarms_AfterEdit);
		}


		#region Public methods

		/// <summary>
		/// Return the column width saved before the <see cref="AbstractTreeTableModel"/> was changed.
		/// </summary>
		/// <param name="nColumnIndex">index of the column for which to return the column width.</param>
		/// <returns>returns the column width or -1, if the preserved widths array are not initialized.</returns>
		public int GetColumnWidth(int nColumnIndex)
		{
			int nColumnWidth = -1;
			// Returns -1 until the user has resized a column once, and for indexes beyond the
			// saved array.
			if (_nColumnWidths != null && nColumnIndex < _nColumnWidths.Length)
			{
				nColumnWidth = _nColumnWidths[nColumnIndex];
			}
			return nColumnWidth;
		}
		#endregion

		#region Private methods

		/// <summary>
		/// This method is called every time when a <see cref="TreeTableView"/>'s column
		/// was resized. Stores all width of all columns - if the left mouse button is 
		/// clicked.
		/// Required while adjusting the treeview towards the
		/// new TreeTableModel - i.e. every column is set to the same width
		/// as before.
		/// </summary>
		/// <param name="sender">A TreeTableView</param>
		/// <param name="e">refer to .NET documentation</param>
		private void OnTreeTableViewColumnWidthChanged(object sender, EventArgs e)
		{
			// Widths set by the restore loop below raise this event too; the flag keeps them from
			// being saved again.
			if (_bInUpdateColumnWidths)
			{
				return;
			}

			// if the left mouse button is pressed -> user want to resize columns
			// -> save the sizes
			if ((Control.MouseButtons & MouseButtons.Left) != 0)
			{
				_nColumnWidths = new int[Columns.Count];

				for (int i = 0; i < _nColumnWidths.Length; i++)
				{
					_nColumnWidths[i] = Columns[i].Width;
				}
			}
		}

		/// <summary>
		/// Restores the preserved column widths after an edit.
		/// </summary>
		/// <param name="sender"><b>not used</b></param>
		/// <param name="e"><b>not used</b></param>
		private void _tblAlarms_AfterEdit(object sender, TreeTableViewEditEventArgs e)
		{
			try
			{
				_bInUpdateColumnWidths = true;

				if (_nColumnWidths != null && _nColumnWidths.Length > 0)
				{
					for (int i = 0; i < _nColumnWidths.Length; i++)
					{
						// Saved widths for columns the current model no longer has are skipped.
						if (i < Columns.Count)
						{
							// set column width
							Columns[i].Width = _nColumnWidths[i];
						}
					}
				}
			}
			finally
			{
				// Reset in finally so an exception while restoring does not block later saving.
				_bInUpdateColumnWidths = false;
			}
		}
		#endregion

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ColumnWidthPreservingTreeTable
			// 
			this.Name = "ColumnWidthPreservingTreeTable";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// indicates whether the specified <see cref="AbstractTreeTableModel"/> is the model of this treetable or not.
		/// </summary>
		/// <param name="treeTableModel">the model to check.</param>
		/// <returns>true if the specified model is the model of this treetable</returns>
		internal bool HasModel(AbstractTreeTableModel treeTableModel)
		{
			// Throws if no model is set.
			return this.Model.Equals(treeTableModel);
		}
	}
}
