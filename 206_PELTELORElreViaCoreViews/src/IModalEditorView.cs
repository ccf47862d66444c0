/*
 * Exposes the Windows Forms form and the editor of a modal editor view; unlike IEditorView it does
 * not extend IView.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IModalEditorView
	{
		#region Properties
		
		Form Form { get; }
		
		IEditor Editor { get; }
		#endregion
	}
}
