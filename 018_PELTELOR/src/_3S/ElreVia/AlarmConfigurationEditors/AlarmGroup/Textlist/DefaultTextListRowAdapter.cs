using System.Diagnostics;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
	/// <summary>
	/// Implements an adapter which shall be used when the nested TextList rows is just existing.
	/// </summary>
	sealed class DefaultTextListRowAdapter : ITextListRowAdapter
	{
		#region fields
		private ITextListRow _textListRow;
		#endregion
		
		#region construction
		internal DefaultTextListRowAdapter (ITextListRow textListRow)
		{
			// Only checked in debug builds; a null row throws on first use in release.
			Debug.Assert (textListRow != null, "DefaultTextListRowAdapter needs a valid ITextListRow instance");
			_textListRow = textListRow;
		}
		#endregion
		#region TextListRowAdapter members
		/// <see cref="TextListRowAdapter.State" />
		public TextListRowState State
		{
			get { return TextListRowState.Existing; }
		}
		
		/// <see cref="TextListRowAdapter.ID" />
		public string ID {
			get { return _textListRow.ID; }
			// Writes straight through to the real row, so changes apply at once without the
			// Modified state.
			set { _textListRow.ID = value; }
		}
		
		/// <see cref="TextListRowAdapter.Default" />
		public string Default {
			get { return _textListRow.Default; }
			set { _textListRow.Default = value; }
		}
		#endregion
	}
}
