using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataBuffer;
using PELTELOR.ElreVia.Core.Views;


namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Gives access to the editor frame.
	/// </summary>
	[ReleasedInterface]
	public interface IEditorFrameBase
	{
    /// <summary>
    /// Returns the page currently shown in the frame.
    /// </summary>
    IEditorPage GetActiveEditorPage();
  }
}
