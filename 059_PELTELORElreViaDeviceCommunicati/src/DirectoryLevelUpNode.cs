/*
 * Represents the ".." row of the host file list. It holds the parent path as its name, always
 * shows ".." with a shared level-up icon, leaves size and date blank, and refuses every edit.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class DirectoryLevelUpNode : AbstractFSONode
	{
		public DirectoryLevelUpNode(string stPath) : base(stPath)
		{ }

		public override object GetValue(Int32 nColumnIndex)
		{
			Object result = String.Empty;

			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					result = new IconLabelTreeTableViewCellData(IMAGE_LEVELUP, "..");
					break;
				case COLIDX_SIZE:
				case COLIDX_CHANGEDATE:
					result = String.Empty;
					break;
			}
			return result;
		}

		public override bool IsEditable(Int32 nColumnIndex)
		{
			return false;
		}

		public override void SetValue(Int32 nColumnIndex, object value)
		{
			throw new InvalidOperationException(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.NodeIsReadOnly);
		}

		/// <summary>
		/// Loaded once, when the type is first used, and shared by all instances, so every level-up
		/// row draws the same image.
		/// </summary>
		private static readonly Image IMAGE_LEVELUP = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(DirectoryLevelUpNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.LevelUpSmall.ico").Handle);
	}
}
