using System;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Implements the Offline and Online MeasureString2 paint command
	/// used by visualizations.  This is derived from MeasureStringCommand.
	/// </summary>
	[TypeGuid("{F548B319-B78F-4C34-884F-EE5A62385A6C}")] 
	[StorageVersion("3.5.9.0")]
	public class MeasureString2Command : MeasureStringCommand
	{
		public MeasureString2Command()
		{
		}

		/// <summary>
		/// Constructor which takes a ReadHelper object to create its members.
		/// </summary>
		/// <param name="rh">The ReadHelper object wich will be used to read data from a stream.</param>
		public MeasureString2Command(ReadHelper rh, bool bWstring) : base(rh, bWstring)
		{
		}

		/// <summary>
		/// The drawing method the editor calls
		/// </summary>
		/// <param name="g">The graphics object for drawing.</param>
		/// <param name="rend">The Renderer where the command takes place.</param>
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// Requires that StartMeasureString2Command has run first, because that command
			// allocates MeasureString2Data and resets the index.
			Debug.Assert(rend.Data != null && rend.Data is VisuStateData);

			// Create the text string from buffer
			m_rawStText.convertByteToString(rend);

			VisuStateData stateData = rend.Data as VisuStateData;
			short[] MeasureData = stateData.MeasureString2Data;
			int offset = stateData.MeasureString2ResultIndex;

			// Calculate the length of the portions of the text (1, 12, 123, ...)
			int cntTextLen = m_rawStText.String.Length;
			// The leading value is the number of shorts that follow: the widths plus the height.
			MeasureData[offset] = (short)(cntTextLen + 1);
			offset++;

			Size TextSize = Size.Empty;
			// Each prefix is measured separately, so the cost grows with the square of the text
			// length. The buffer must have room for len+2 shorts from the current offset, or
			// indexing throws.
			for (int index = 1; index <= cntTextLen; index++)
			{
				string s = m_rawStText.String.Substring(0, index);
				TextSize = MeasureString(g, rend, s);
				MeasureData[offset] = (short)TextSize.Width;
				offset++;
			}

			// The last number is the size.height of the text
			MeasureData[offset] = (short)TextSize.Height;

			// return the offset to the next values
			stateData.MeasureString2ResultIndex = offset + 1;
		}

		/// <summary>
		/// Worker method to convert this object to a readable string
		/// </summary>
		/// <returns>Command text</returns>
		public override string ToString()
		{
			return string.Format("MeasureString2Command:\n\tText: {0}",
				m_rawStText.String);
		}

	}
}
