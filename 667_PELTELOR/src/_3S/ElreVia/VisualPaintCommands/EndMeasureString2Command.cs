using System;
using System.Collections.Generic;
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
	/// Implements the Offline and Online EndMeasureString2 paint command
	/// used by visualizations.
	/// </summary>
	[TypeGuid("{B165B54B-7009-41E4-863B-2ADA1FBD309B}")] 
	[StorageVersion("3.5.9.0")]
	public class EndMeasureString2Command : CommandBase
	{
		/// <summary>
		/// Counts the measure data to send
		/// </summary>
		private uint m_dwCount;
		private bool _bIntelByteorder;

		public EndMeasureString2Command()
		{
		}
		public EndMeasureString2Command(ReadHelper rh)
		{
			m_dwCount = rh.ReadDWord();

			// Save bIntelByteOrder for the offline case
			_bIntelByteorder = rh.IntelByteOrder;
		}

		/// <summary>
		/// Takes the low and high byte of a 16-bit value. Example: 300 (0x012C) gives 2C 01 in
		/// Intel order and 01 2C otherwise. Negative values keep their two's-complement bytes.
		/// </summary>
		private byte[] GetINTAsBytes(short sValue, bool bIntelByteorder)
		{
			byte[] ab = new byte[2];

			if (bIntelByteorder == true)
			{   // For logics: Intel return INT (swap low / high byte for the panel)
				ab[0] = (byte)((sValue) & 0xFF);
				ab[1] = (byte)((sValue >> 8) & 0xFF);
			}
			else
			{   // For runtime kernel: Pritatro byte order (16bit)
				ab[1] = (byte)((sValue) & 0xFF);
				ab[0] = (byte)((sValue >> 8) & 0xFF);
			}
			return ab;
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			Debug.Assert(rend.Data != null && rend.Data is VisuStateData);
			VisuStateData stateData = rend.Data as VisuStateData;
			Debug.Assert(stateData.MeasureString2Data != null);

			IOnlineEditorRenderer ProgramExecutionRenerer = rend as IOnlineEditorRenderer;
			if (ProgramExecutionRenerer != null)
			{
				// for the target kernel:
				byte[] MeasureResult = new byte[stateData.MeasureString2Data.Length * 2];
				int position = 0;
				for (int index = 0; index < stateData.MeasureString2Data.Length; index++)
				{
					GetINTAsBytes(stateData.MeasureString2Data[index], _bIntelByteorder).CopyTo(MeasureResult, position);
					position += 2;
				}

				// Event id 512 + 7, which is distinct from the 512 + 6 used by
				// EndMeasureStringCommand.
				ProgramExecutionRenerer.PostEvent(512 + 7, 0, 0 /* event_processed */, Rectangle.Empty, MeasureResult); // EE_DRAW_DONE2     = EE_USER + 7
			}
		}

		/// <summary>
		/// Worker method to convert this object to a readable string
		/// </summary>
		/// <returns>Command text</returns>
		public override string ToString()
		{
			return string.Format("EndMeasureString2Command:\n\t Count: {0}",
				m_dwCount);
		}

		[DefaultSerialization("EndMeasureStringCommandCount")]
		[StorageVersion("3.5.9.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected uint Count
		{
			get { return m_dwCount; }
			set { m_dwCount = value; }
		}
	}
}
