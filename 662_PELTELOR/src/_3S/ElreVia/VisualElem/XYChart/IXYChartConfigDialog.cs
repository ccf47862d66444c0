using System;


using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;


using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
	/// <summary>
	/// This dialog interface let you edit a packet of CreateSettingsPacket type.
	/// </summary>
	[ReleasedInterface]
	public interface IXYChartConfigDialog : IDisposable
	{
		/// <summary>
		/// Initialize the configure dialog.
		/// </summary>
		/// <param name="iProjectHandle">Settable project</param>
		/// <param name="gdApplication">Setable application</param>
		/// <param name="gdVisualization">Settable visualization.</param>
		/// <param name="packet">The packet which should be changed by the dialog.</param>
		void Initialize(Int32 iProjectHandle, Guid gdApplication, Guid gdVisualization, IXYChartPropertiesPacket packet);
		/// <summary>
		/// Show the dialog and store the last screen postion.
		/// </summary>
		/// <returns>See the MS standard dialog results.</returns>
		DialogResult ShowDialogAndStorePosition();
		/// <summary>
		/// The packet which is eddited by the dialog.
		/// </summary>
		/// <returns>Compiled information.</returns>
		IXYChartPropertiesPacket ModifiedPacket { get; }
	}
}
