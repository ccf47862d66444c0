/*
 * Base for the alarm configuration context menu commands. It fixes the category to
 * AlarmConfigCommandCategory's type GUID, enables commands, has no large icon, uses Name as the
 * tooltip and has no batch arguments. Subclasses supply the name, description, small icon, batch
 * command, execution and visibility.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands{
	internal abstract class AbstractContextMenuCommand: IStandardCommand{
		/// <summary>
		/// UI add and remove notifications are ignored.
		/// </summary>
		public void AddedToUI(){}

		public void RemovedFromUI(){}

		public Guid Category{
			get{return AlarmConfigurationEditors.Common.Utils.GetTypeGuid(typeof(AlarmConfigCommandCategory));}
		}

		public virtual bool Enabled{
			get{return true;}
		}

		public Icon LargeIcon{
			get{return null;}
		}

		public abstract string[] BatchCommand{
			get;
		}

		public abstract string Description{
			get;
		}

		public abstract void ExecuteBatch(string[] arguments);

		public abstract string Name{
			get;
		}

		public abstract Icon SmallIcon{
			get;
		}

		public string ToolTipText{
			get{return this.Name;}
		}

		public virtual string[] CreateBatchArguments(){
			return new string[0];
		}

		public abstract bool IsVisible(bool bContextMenu);
	}
}
