using System;
using System.Drawing;

using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Implements the Offline and Online StartMeasureString2 paint command
	/// used by visualizations.  This is derived from StartMeasureStringCommand.
	/// </summary>
	[TypeGuid("{9B5B543B-C7C3-4709-ADBB-1714289B4B3F}")] 
	[StorageVersion("3.5.9.0")]
	public class StartMeasureString2Command : StartMeasureStringCommand
	{
		public StartMeasureString2Command()
		{
		}

		/// <summary>
		/// Constructor which takes a ReadHelper object to create its members.
		/// </summary>
		/// <param name="rh">The ReadHelper object wich will be used to read data from a stream.</param>
		public StartMeasureString2Command(ReadHelper rh) : base(rh)
		{
		}

		/// <summary>
		/// The drawing method the editor calls
		/// </summary>
		/// <param name="g">The graphics object for drawing.</param>
		/// <param name="rend">The Renderer where the command takes place.</param>
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// The start command creates the shared state when the renderer has none, so the later
			// MeasureString2 and End commands can rely on it.
			VisuStateData stateData = rend.Data as VisuStateData;
			if (stateData == null)
			{
				stateData = new VisuStateData();
				rend.Data = stateData;
			}

			// Create the buffer where the measured data are stored (one value is a 16-bit integer) 
			stateData.MeasureString2Data = new short[m_dwCount / 2];
			// Resetting the index here makes each start/end sequence fill the buffer from the
			// beginning again.
			stateData.MeasureString2ResultIndex = 0;		// The offset of the relevant measure data to read in the following command(s)
		}

		/// <summary>
		/// Worker method to convert this object to a readable string
		/// </summary>
		/// <returns>Command text</returns>
		public override string ToString()
		{
			return string.Format("StartMeasureString2Command:\n\tFlags: {0}, Buffer size (bytes): {1}",
				m_dwFlags, m_dwCount);
		}
	}
}
