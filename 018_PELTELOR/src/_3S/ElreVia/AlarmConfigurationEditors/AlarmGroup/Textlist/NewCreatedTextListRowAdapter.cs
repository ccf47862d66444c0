namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
	/// <summary>
	/// Implements an adapter which shall be used when the nested TextList rows was created.
	/// </summary>
	sealed class NewCreatedTextListRowAdapter : ITextListRowAdapter
	{
		#region fields
		private string _stID;
		private string _stText;
		#endregion
		
		#region construction
		/// <summary>
		/// Constructor only valid for internal use. You shall not
		/// be able to modify the the row state!
		/// </summary>
		internal NewCreatedTextListRowAdapter (string stID, string stText)
		{
			// Keeps only ID and text, since the row does not exist in the list yet.
			_stID = stID;
			_stText = stText;
		}
		#endregion
		#region TextListRowAdapter members
		/// <see cref="TextListRowAdapter.State" />
		public TextListRowState State
		{
			// Fixed as a new row; the text list is not touched until the caller applies it.
			get { return TextListRowState.CreatedNew; }
		}
		
		/// <see cref="TextListRowAdapter.ID" />
		public string ID {
			get { return _stID; }
			set { _stID = value; }
		}
		
		/// <see cref="TextListRowAdapter.Default" />
		public string Default {
			get { return _stText; }
			set { _stText = value; }
		}
		#endregion
	}
}
