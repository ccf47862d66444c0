using System;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// The editor view of a library manager object, as the frame opens it.
	/// </summary>
	public interface ILibManEditor : PELTELOR.ElreVia.Core.Views.IEditorView, PELTELOR.ElreVia.Core.Objects.IEditor
	{
	}

	/// <summary>
	/// The library manager editor that can select an object of a library.
	/// </summary>
	public interface ILibManEditor2 : ILibManEditor
	{
		void SelectObject(int nProjectHandle, Guid objectGuid);
	}

	/// <summary>
	/// The library manager editor that can also select a member of the object by its name.
	/// </summary>
	public interface ILibManEditor3 : ILibManEditor2
	{
		void SelectObject(int nProjectHandle, Guid objectGuid, string stName);
	}
}
