using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	/// <summary>
	/// A view that edits an object through an IEditor and can mark and select source ranges.
	/// </summary>
	[ReleasedInterface]
	public interface IEditorView : IView
	{
		#region Properties
		
		IEditor Editor { get; }

		#endregion
		#region Operations

		/// <summary> Mark the given position, e.g. highlight selected location </summary>
		void Mark (long nPosition, int nLength, object tag);

		/// <summary> Remove all markings (that contain the specified tag item) </summary>
		void UnmarkAll (object tag);

		/// <summary> Position cursor at given file position, e.g. select message line </summary>
		void Select (long nPosition, int nLength);

		/// <summary> Get the current cursor position </summary>
		void GetSelection (out long nPosition, out int nLength);

		/// <summary>
		/// Compares two positions; how the result is signed is up to the implementation.
		/// </summary>
		int ComparePositions (long nPosition1, long nPosition2);

		#endregion
	}
}
