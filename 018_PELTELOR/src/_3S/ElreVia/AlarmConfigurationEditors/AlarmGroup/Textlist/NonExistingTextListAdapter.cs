using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
	/// <summary>
	/// Implements an adapter which shall be used when the nested TextList is not exisiting.
	/// </summary>
	sealed class NonExistingTextListAdapter : ITextListAdapter
	{
		#region fields
		private string _stTextListName;
		#endregion
		
		#region construction
		/// <summary>
		/// Constructor which is only for internal use.
		/// You shall not be able to create this instance otherwise.
		/// </summary>
		internal NonExistingTextListAdapter (string stTextListName)
		{
			_stTextListName = stTextListName;
		}
		#endregion
		#region TextListAdapter members
		/// <see cref="TextListAdapter.Name"/>
		public string Name {
			// Name is the error message; use TechnicalName for the stored list name.
			get { return string.Format (Strings.TextListNotFound_Error, _stTextListName); }
		}
		
		/// <see cref="TextListAdapter.TechnicalName"/>
		public string TechnicalName {
			get { return _stTextListName; }
		}
		
		/// <see cref="TextListAdapter.Available"/>
		public bool Available {
			get { return false; }
		}
		
		/// <see cref="TextListAdapter.ContainsId"/>
		public bool ContainsId (string stID)
		{
			// Always true, so a missing list never makes its IDs look free or invalid.
			return true;
		}
		
		/// <see cref="TextListAdapter.AddId"/>
		/// <exception cref="InvalidOperationException">Always thrown because this method is not implemented.</exception>
		public bool AddId (string stID)
		{
			// Editing calls throw; callers should check Available first.
			throw new InvalidOperationException ("NonExistingTextListAdapter.AddId cannot be called");
		}
		
		/// <see cref="TextListAdapter.RemoveId"/>
		/// <exception cref="InvalidOperationException">Always thrown because this method is not implemented.</exception>
		public bool RemoveId (string stID)
		{
			throw new InvalidOperationException ("NonExistingTextListAdapter.RemoveId cannot be called");
		}
		
		/// <see cref="TextListAdapter.RenameId"/>
		/// <exception cref="InvalidOperationException">Always thrown because this method is not implemented.</exception>
		public bool RenameId (string stOldID, string stNewID)
		{
			throw new InvalidOperationException ("NonExistingTextListAdapter.RenameId cannot be called");
		}
		
		/// <see cref="TextListAdapter.SetText"/>
		/// <exception cref="InvalidOperationException">Always thrown because this method is not implemented.</exception>
		public void SetText (string stID, string stText)
		{
			throw new InvalidOperationException ("NonExistingTextListAdapter.SetText cannot be called");
		}
		
		/// <see cref="TextListAdapter.GetText "/>
		public ITextListRowAdapter GetText (string stID)
		{
			// Every lookup yields a not-existing row, whose text names the missing ID.
			return new NonExistingTextListRow (stID);
		}
		
		public PELTELOR.ElreVia.TextList.ITextListObject TextListObject
		{
			// No backing object; callers must allow for null.
			get { return null;}
		}
		#endregion
	}
}
