using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist
{
	/// <summary>
	/// Exception thrown when the text list could not be editable.
	/// </summary>
	sealed class NonEditableTextListException : Exception
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public NonEditableTextListException ()
		{}
	}
}
