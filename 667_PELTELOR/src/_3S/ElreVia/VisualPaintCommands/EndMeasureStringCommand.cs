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
	/// Implements the Offline and Online EndMeasureString paint command
	/// used by visualizations.
	/// </summary>
	[TypeGuid("{3263E1E0-4FD4-48F1-9463-1D42106A6165}")] 
	[StorageVersion("3.5.0.0")]
		public class EndMeasureStringCommand : CommandBase
	{
		/// <summary>
		/// Counts the measure data to send
		/// </summary>
		private uint m_dwCount;
		private bool _bIntelByteorder;

		public EndMeasureStringCommand()
		{
		}
		public EndMeasureStringCommand(ReadHelper rh)
		{
			m_dwCount = rh.ReadDWord();

			// Save bIntelByteOrder for the offline case
			_bIntelByteorder = rh.IntelByteOrder;
		}

		/// <summary>
		/// Packs a size into 4 bytes, keeping only the low 16 bits of width and height. Example:
		/// width 300 (0x012C), height 20 (0x0014) gives 2C 01 14 00 in Intel order and 01 2C 00 14
		/// otherwise.
		/// </summary>
		private byte[] GetSizeAsBytes(Size size, bool bIntelByteorder)
		{
			byte[] ab = new byte[4];

			if (bIntelByteorder == true)
			{   // For logics: Intel return INT 2x 16bit (swap low / high byte for the panel)
				ab[0] = (byte)((size.Width) & 0xFF);
				ab[1] = (byte)((size.Width >> 8) & 0xFF);
				ab[2] = (byte)((size.Height) & 0xFF);
				ab[3] = (byte)((size.Height >> 8) & 0xFF);
			}
			else
			{   // For runtime kernel: Pritatro byte order (2x 16bit)
				ab[1] = (byte)((size.Width) & 0xFF);
				ab[0] = (byte)((size.Width >> 8) & 0xFF);
				ab[3] = (byte)((size.Height) & 0xFF);
				ab[2] = (byte)((size.Height >> 8) & 0xFF);
			}
			return ab;
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			Debug.Assert(rend.Data != null && rend.Data is VisuStateData);
			VisuStateData stateData = rend.Data as VisuStateData;
			Debug.Assert(stateData.MeasureStringData != null);

			// The result is only posted back to an online renderer. Offline execution does nothing
			// here.
			if (rend is IOnlineEditorRenderer)
			{
				// for the target kernel:
				byte[] MeasureResult = new byte[stateData.MeasureStringData.Count * 4];
				int position = 0;
				foreach (Size textsize in stateData.MeasureStringData)
				{
					// Each entry takes exactly 4 bytes, in list order, so the buffer has Count * 4
					// bytes.
					GetSizeAsBytes(textsize, _bIntelByteorder).CopyTo(MeasureResult, position);
					position += 4;
				}

				((IOnlineEditorRenderer)rend).PostEvent(512 + 6, 0, 0 /* event_processed */, Rectangle.Empty, MeasureResult); // EE_DRAW_DONE     	= EE_USER + 6
			}
		}

		/// <summary>
		/// Worker method to convert this object to a readable string
		/// </summary>
		/// <returns>Command text</returns>
		public override string ToString()
		{
			return string.Format("EndMeasureStringCommand:\n\t Count: {0}",
				m_dwCount);
		}

		[DefaultSerialization("EndMeasureStringCommandCount")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		protected uint Count
		{
			get { return m_dwCount; }
			set { m_dwCount = value; }
		}
	}
}
