/*
 * Tree row for one submodule of a PROFINET device; the control adds the channel and status rows
 * under it. Its NodeID combines the device guid, slot, subslot and a zero posId, and RestoreNodes
 * uses it to match rows across rebuilds. The row shows an icon with the submodule name and the
 * subslot, and none of its columns is editable.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal class SubmoduleNode : IOxSNodeBase
	{
		private readonly IOxSController model;
		private readonly PNIODevice pnDevice;
		internal PNIODevice PnDevice
		{
			get
			{
				return this.pnDevice;
			}
		}
		private readonly Submodule submodule;
		internal Submodule Submodule
		{
			get
			{
				return submodule;
			}
		}
		private readonly ushort slot;
		private static System.Drawing.Icon s_icon = Strings.SubmoduleIcon;

		internal SubmoduleNode( IOxSController model, PNIODevice pnDevice, Submodule submodule )
		{
			this.model = model;
			this.pnDevice = pnDevice;
			this.submodule = submodule;

			// The slot stays 0 for any device that is neither a SlaveConfig nor a ModuleConfig.
			if( pnDevice is SlaveConfig )
			{
				SlaveConfig config = pnDevice as SlaveConfig;
				slot = config.module.slotNumber;
			}
			else if( pnDevice is ModuleConfig )
			{
				ModuleConfig config = pnDevice as ModuleConfig;
				slot = config.module.slotNumber;
			}
		}
		/// <summary>
		/// Two submodule rows match only if guid, slot and subslot are all equal; for example, the
		/// same submodule after a reload yields an equal ID and keeps its expansion.
		/// </summary>
		protected override NodeID GetID()
		{
			NodeID id = new NodeID();
			id.guid = pnDevice.guid;
			if( pnDevice is ModuleConfig )
			{
				id.slot = ( (ModuleConfig)pnDevice ).module.slotNumber;
			}
			else
				if( pnDevice is SlaveConfig )
			{
				id.slot = ( (SlaveConfig)pnDevice ).module.slotNumber;
			}
			id.subslot = submodule.subslotNumber;

			id.posId = 0;
			return id;
		}

		/// <summary>
		/// Column 1 (Slot) falls through to the default and shows an empty string, while column 2
		/// shows the subslot number.
		/// </summary>
		public override object GetValue( int nColumnIndex )
		{
			switch( nColumnIndex )
			{
				case 0:
					return new IconLabelTreeTableViewCellData( s_icon.ToBitmap(), submodule.submoduleName );
				case 2:
					return submodule.subslotNumber;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Edits are ignored, and IsEditable reports false for every column.
		/// </summary>
		public override void SetValue( int nColumnIndex, object value )
		{
		}

		public override bool IsEditable( int nColumnIndex )
		{
			return false;
		}
	}
}
