using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
	/// <summary>
	/// Implements an adapter which shall be used when the nested TextList rows is not existing.
	/// </summary>
	sealed class NonExistingTextListRow : ITextListRowAdapter
	{
		#region fields
		private string _stID;
		#endregion
		
		#region construction
		/// <summary>
		/// Constructor only valid for internal use.
		/// </summary>
		internal NonExistingTextListRow (string stID)
		{
			_stID = stID;
		}
		#endregion
		#region TextListRowAdapter members
		/// <see cref="TextListRowAdapter.State" />
		public TextListRowState State
		{
			get { return TextListRowState.NotExisting; }
		}
		
		/// <see cref="TextListRowAdapter.ID" />
		/// <exception cref="InvalidOperationException">Always thrown since this property does not have write access.</exception>
		public string ID {
			get { return _stID; }
			// Setting either property throws, so callers must check State first.
			set { throw new InvalidOperationException ("NonExistingTextListRow.ID does not have write access"); }
		}
		
		/// <see cref="TextListRowAdapter.Default" />
		/// <exception cref="InvalidOperationException">Always thrown since this property does not have write access.</exception>
		public string Default {
			// Shows an error text with the missing ID where the row text would be, so the cell
			// marks the dangling reference.
			get { return string.Format (Strings.TextListRowIDNotFound_Error, _stID); }
			set { throw new InvalidOperationException ("NonExistingTextListRow.Default does not have write access"); }
		}
		#endregion
	}
}
