using System;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Exception that may be thrown if no library manager editor is available.
	/// </summary>
	public sealed class NoEditorException : Exception
	{
		/// <summary>
		/// Constructor creating a exception with a predefined message.
		/// </summary>
		public NoEditorException() : 
        base(PELTELOR.ElreVia.LibManEditor.Strings.NoEditorException)
		{}
	}
}
