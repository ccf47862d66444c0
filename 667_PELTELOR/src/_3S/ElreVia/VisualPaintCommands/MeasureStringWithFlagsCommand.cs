using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Implements the Offline and Online MeasureStringWithFlags paint command
	/// used by visualizations.  This is derived from MeasureStringCommand.
	/// </summary>
	[TypeGuid("{1C79B92A-359A-44E7-BE7F-268777EE6F69}")] 
	[StorageVersion("3.5.13.0")]
	public class MeasureStringWithFlagsCommand : MeasureStringCommand
	{
		public MeasureStringWithFlagsCommand()
		{
		}

		/// <summary>
		/// Constructor which takes a ReadHelper object to create its members.
		/// </summary>
		/// <param name="rh">The ReadHelper object wich will be used to read data from a stream.</param>
		public MeasureStringWithFlagsCommand(ReadHelper rh, bool bWstring) : base(rh, bWstring)
		{
			// The three fields are read in stream order after the base fields, so the order must
			// match the sender: a 32-bit flag word, then width and height as 16-bit values each.
			m_flags = (DrawTextFlags)rh.ReadDWord();
			// The width and height are each read as a 16-bit value and widened to int, so the
			// available size cannot exceed the short range.
			m_availabeSize.Width = (int)rh.ReadShort();
			m_availabeSize.Height = (int)rh.ReadShort();
		}
	}
}
