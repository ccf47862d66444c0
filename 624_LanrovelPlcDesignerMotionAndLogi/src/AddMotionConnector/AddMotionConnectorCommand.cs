using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode;
using System.Linq;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.AddMotionConnector
{
	[TypeGuid("{03DDB2EC-0B45-46E6-9DAF-818D5EF3E783}")]
	public abstract class AddMotionConnectorCommand
	{
		/// <summary>
		/// Static, so the last device id is shared by all command instances for the lifetime of the
		/// process.
		/// </summary>
		private static string s_sLastAttachedConnector = "";

		// the command's category
		public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

		#region IStandardCommand
		// command display name
		public abstract string Name { get; }

		public Guid Category { get { return GUID_DEVICECMDCATEGORY; } }

		// tooltip text
		public string ToolTipText
		{
			get { return Name; }
		}

		// icons (16x16 and 32x32)
		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}

		// command availability
		public bool Enabled
		{
			get { return true; }
		}

		protected abstract IEnumerable<int> ModuleTypes { get; }

		// called when the command gets added to the UI
		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
		#endregion IStandardCommand

		#region IStandardBatchCommand
		// the batch command string when used on the command line
		public string[] BatchCommand
		{
			get { return null; }
		}

		// called when the batch command is executed
		public void ExecuteBatch(string[] arguments)
		{
			// get selected device
			IDeviceObject devObj = Helper.GetSelectedDevice();
			IGenericInterfaceExtensionProvider provider = devObj as IGenericInterfaceExtensionProvider;
			if (devObj != null && provider != null)
			{
				if (provider.IsFunctionAvailable("AddConnector"))
				{
					// remember last attached connector because current selection is cleared when the InputBox is shown
					if (s_sLastAttachedConnector != devObj.DeviceIdentification.Id)
					{
						s_sLastAttachedConnector = devObj.DeviceIdentification.Id;
					}

					// detect next connector id
					int iConnectorNo = Fun.Count<IConnector>(Fun.Filter<IConnector>(IsGenericConnector, Fun.Cast<IConnector>(devObj.Connectors)));

					// create connector XML string.
					bool addMotionReference = false;
					string motionReferenceDefaultName = "";
					string sConnector = ChooseAndCreateConnector(devObj.DeviceIdentification.Type, iConnectorNo, devObj, out addMotionReference, out motionReferenceDefaultName);

					// A null connector string is not an error. The flow goes on to the motion
					// reference and the refresh without adding a connector.
					if (sConnector != null && !Helper.AddConnector(devObj, sConnector, Helper.CONNECTORSTARTID + iConnectorNo))
					{
						// something failed
						APEnvironment.MessageService.Error("AddingConnectorFailed", "AddingConnectorFailed");
						return;
					}

					if (addMotionReference == true)
					{
						// Runs only after the connector was added, or when none was requested.
						MotionNodeUtilities.AddSoftMotionNodeReference(devObj.MetaObject.ObjectGuid, devObj.MetaObject.ProjectHandle, true, motionReferenceDefaultName);
					}

					// Axis connections may have changed, so refresh
					AxisConnectionHelper.Refresh();
				}
			}

		}

		private bool IsGenericConnector(IConnector con)
		{
			return con.ConnectorRole == ConnectorRole.Parent && Fun.Exists<int>(ModuleTypes, t => t == con.ModuleType);
		}

		// create batch arguments (optional)
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public abstract string CreateConnector(int iType, int iConnectorNo);

		public abstract string ChooseAndCreateConnector(int iType, int iConnectorNo, IDeviceObject Dev, out bool AddMotionReference, out string MotionReferenceDefaultName);
		#endregion IStandardBatchCommand
	}
}
