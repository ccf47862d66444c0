namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
	/// <summary>
	/// Implements an adapter which shall be used when the nested TextList rows were modified.
	/// </summary>
	sealed class ModifiedTextListRowAdapter : ITextListRowAdapter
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
		internal ModifiedTextListRowAdapter (string stID, string stText)
		{
			// Holds copies of the values; nothing is written to a text list here.
			_stID = stID;
			_stText = stText;
		}
		#endregion
		#region TextListRowAdapter members
		/// <see cref="TextListRowAdapter.State" />
		public TextListRowState State
		{
			// Fixed for the adapter's life; ID and Default may change, the state may not.
			get { return TextListRowState.Modified; }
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
