/*
 * Adds a navigator context-menu command, also callable as batch command export xml, that runs
 * EtherCATExportXML for the master device returned by GetMasterDevice. In the UI,
 * CreateBatchArguments asks for a file name and packs it with the master's project handle and
 * object guid, and ExecuteBatch unpacks those and calls Export.
 */
using System;
using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Device;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.Ethercat
{
	#region Command Export XML
	[TypeGuid("{4F4611EE-4A7F-4d83-B59B-AD0469B2E32B}"), AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_generate_ethercat_xml.htm"), AssociatedOnlineHelpTopic("core.deviceobject.devices.chm::/generate_ethercat_xml.htm")]
	public class ExportXML : IStandardCommand
	{
		public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

		private static readonly string[] BATCH_COMMAND = new string[] { "export", "xml" };

		public string[] CreateBatchArguments()
		{
			IDeviceObject EtherCATMaster = EtherCATExportXML.GetMasterDevice();
			string filename = string.Empty;
			if (EtherCATMaster != null)
				filename = EtherCATMaster.MetaObject.Name;

			SaveFileDialog fileDlg = new SaveFileDialog();
			fileDlg.DefaultExt = ".xml";
			fileDlg.Filter = "xml files (*.xml)|*.xml";
			fileDlg.FileName = filename;
			// The dialog opens even without a master, but only a master yields arguments: path,
			// hide-disabled flag true, project handle and object guid; otherwise the array is
			// empty.
			if (fileDlg.ShowDialog() == DialogResult.OK && EtherCATMaster != null)
			{
				return new string[] {	fileDlg.FileName
									,	"true"
									,	EtherCATMaster.MetaObject.ProjectHandle.ToString()
									,	EtherCATMaster.MetaObject.ObjectGuid.ToString()};
			}
			return new string[] { };
		}

		public void AddedToUI()
		{
			System.Diagnostics.Debug.Assert(APEnvironment.Engine.Frame != null);
		}

		public void RemovedFromUI()
		{
			System.Diagnostics.Debug.Assert(APEnvironment.Engine.Frame != null);
		}

		public Guid Category
		{
			get { return GUID_DEVICECMDCATEGORY; }
		}

		public string Name
		{
			get { return Strings.ExportXMLCommandName; }
		}

		public string Description
		{
			get { return Strings.ExportXMLCommandDescription; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			// Reuses SmallIcon, which is null, so the command has no icon.
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get
			{
				IDeviceObject EtherCATMaster = EtherCATExportXML.GetMasterDevice();
				if (EtherCATMaster != null)
				{
					EtherCATExportXML expXml = new EtherCATExportXML();
					// Enabled only when a master exists and CheckMenuEnable accepts it.
					return expXml.CheckMenuEnable(EtherCATMaster);
				}
				return false;
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			// Visible only in a context menu while the navigator is the active view.
			return bContextMenu && (APEnvironment.Engine.Frame.ActiveView is INavigatorControl) && EtherCATExportXML.GetMasterDevice() != null;
		}

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public void ExecuteBatch(string[] arguments)
		{
			// An empty array, as from a cancelled dialog, does nothing.
			if (arguments.Length > 0)
			{
				EtherCATExportXML expXml = new EtherCATExportXML();
				bool bHideDisabled = true;
				if (arguments.Length > 1)
					bool.TryParse(arguments[1], out bHideDisabled);
				Guid guidMo = Guid.Empty;
				int nPrjHandle = 0;
				// Handle and guid are read only when all four arguments are present; otherwise 0
				// and Guid.Empty are passed, and a malformed guid string throws.
				if (arguments.Length > 3)
				{
					int.TryParse(arguments[2], out nPrjHandle);
					guidMo = new Guid(arguments[3]);
				}
				expXml.Export(arguments[0], bHideDisabled, nPrjHandle, guidMo);
			}
		}
	}
	#endregion
}
