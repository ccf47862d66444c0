using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.WorkspaceEditor
{
	/// <summary>
	/// The project settings dialog as other plug-ins open it: set the object, select a page, show the form.
	/// </summary>
	public interface IWorkspaceEditor : IModalEditorView, IEditor
	{
		void InitializeSelection(Guid optionEditorGuid);
	}
}
