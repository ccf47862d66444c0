/*
 * Wraps a single DeviceConfigControl page as a device editor. The constructor records the project
 * handle and object GUID of the connector's meta object. Reload registers the page once and then
 * reloads it, and Save forwards committed saves to it. Exceptions from either are shown in the
 * message service instead of thrown.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.ProfinetIO
{
	class PNIODeviceConnectorEditor : AbstractDeviceEditor
	{
		private readonly DeviceConfigControl _configPage;

		private readonly IEditorPage[] _pages;
		public override IEditorPage[] Pages { get { return _pages; } }

		private bool _bInit = false;

		public PNIODeviceConnectorEditor(IConnector deviceCon)
		{
			Init(deviceCon); // get mandatory data for derived classes

			// Create pages
			_configPage = new DeviceConfigControl();
			_pages = new IEditorPage[] 
				 {_configPage};
		}

		public override void Reload()
		{
			try
			{
				// Registration happens on the first Reload only; the page unregisters itself when
				// it is disposed.
				if (!_bInit)
				{
					_configPage.register(this);
					_configPage.Disposed += (a, b) =>
											{ _configPage.unregister(this); };
					_bInit = true;
				}

				_configPage.Reload();
			}
			catch(Exception e)
			{
				APEnvironment.MessageService.Error(e.ToString(), "Exception");
			}
		}
		public override void Save(bool bCommit)
		{
			// save to meta object
			if(bCommit)
            {
                try
                {
                    _configPage.Save(bCommit);
                }
                catch (Exception e)
                {
                    APEnvironment.MessageService.Error(e.ToString(), "Exception");
                }
            }
		}

		internal int projectHandle;
		internal Guid objectGuid = Guid.Empty;

		internal void Init(IConnector con)
		{
			IMetaObject meta = null;
			// An explicit connector carries its own meta object; any other connector takes the
			// meta object of its device object.
			if (con is IExplicitConnector)
			{
				IExplicitConnector ec = con as IExplicitConnector;
				meta = ec.MetaObject;
			}
			else
			{
				IDeviceObject device = con.GetDeviceObject();
				meta = device.MetaObject;
			}
			projectHandle = meta.ProjectHandle;
			objectGuid = meta.ObjectGuid;
		}
	} // end class PNIODeviceConnectorEditor
}
