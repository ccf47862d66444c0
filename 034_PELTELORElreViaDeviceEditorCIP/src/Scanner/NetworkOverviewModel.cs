/*
 * Holds the state behind the scanner's network overview: one NORemoteAdapter per child of the
 * scanner connector, plus an adapter tree model and a connection tree model. LoadData fills
 * RemoteAdapters and then loads both tree models, which read from this object. SaveData walks the
 * same children in the same order, opens each device object for modification, lets both tree
 * models write into its adapter connector, and hands the object back with a modified flag. The
 * constructor subscribes to object-modified events and sets Reload when an adapter-type device
 * changes.
 */
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.NonDeviceReferenceManager;
using PELTELOR.ElreVia.Core.MultiLanguage;
using PELTELOR.ElreVia.Core.Log;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Scanner
{
	public class NetworkOverviewModel : AbstractViewModel
	{
        /// <summary>
        /// Created in the constructor and cleared by FillAdapterList; AdapterTreeModel builds one
        /// root node per entry, in this order.
        /// </summary>
        public List<NORemoteAdapter> RemoteAdapters { get; set; }
        public AdapterTreeModel AdapterModel { get; set; }
        public ConnectionsTreeModel ConnectionModel { get; set; }
        public bool IsHidden { get; set; }
        /// <summary>
        /// Set to true by ObjectMgr_ObjectModified; while it is true, further modification events
        /// are not examined.
        /// </summary>
        public bool Reload { get; set; }

		public override void LoadData(IConnector con)
		{
            if (con == null)
            {
                return;
            }

            // Must run before AdapterModel.Load, because AdapterRefill builds its nodes from
            // RemoteAdapters.
            FillAdapterList(con);

            AdapterModel.Load(con);
            ConnectionModel.Load(con);
		}

        public void FillAdapterList(IConnector con)
        {
            RemoteAdapters.Clear();
            // The connector must be an IIoProvider and each child an IConnector10; otherwise the
            // casts throw InvalidCastException.
            foreach (IIoProvider remoteAdapter in ((IIoProvider)con).Children)
            {
                // no scan on remoteAdapter!->generate empty configEIPManager
                IConnector10 adapterConnector = (IConnector10)remoteAdapter;

                var adapterDevice = new EthernetIPDevice(adapterConnector);
                // The generic connection is set up on the device options before the configured
                // connections are read.
                adapterDevice.DeviceOptions.GenericConnection.GenericConnection();
                // Connections are read from the adapter connector's stored configuration and kept
                // with the adapter for the connection model.
                ArrayList list = adapterDevice.ReadAllConnectionsFromConfig(adapterConnector);

                var nORemoteAdapter = new NORemoteAdapter();
                nORemoteAdapter.Device = adapterDevice;
                nORemoteAdapter.Connections = list;
                RemoteAdapters.Add(nORemoteAdapter);
            }
        }

		public override void SaveData(IConnector con)
		{
			if (con == null)
			{ return; }

			bool modified = false;
            IMetaObject devObj = null;

            // Position of the current child; it must line up with the root-node order that
            // AdapterRefill built, since AdapterModel.Save looks the node up by it.
            int index = 0;
			foreach (IIoProvider child in ((IIoProvider)con).Children)
			{
				try
				{
                    // get device object                    
                    devObj = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToModify(child.GetMetaObject());
                    if (devObj != null)
                    {
                        IDeviceObject deviceObj = CIPHelper.GetDeviceObject(devObj);
                        if (deviceObj != null)
                        {
                            IConnector devconnector = EtherNetIPHelper.GetAdapterConnector(deviceObj);

                            
                            //adapter->ip
                            bool modifiedAdressSettings = AdapterModel.Save(devconnector, index);

                            //connections
                            bool modifiedConnections = ConnectionModel.Save(devconnector);

                            // Both saves have already run before the results are combined, so
                            // connections are written even when the address changed. The flag is
                            // the value for this child, not a running total.
                            modified = modifiedAdressSettings | modifiedConnections;
                        }
                    }
                    index++;
				}
				finally
				{
					// Runs even when a save throws, so an object opened for modification is handed
					// back. The exception then still propagates and ends the loop.
					if (devObj != null && devObj.IsToModify)
                        ((IObjectManager)APEnvironment.ObjectMgr).SetObject(devObj, modified, null);
				}
			}

		}
        /// <summary>
        /// The list is created before the tree models, which keep a reference to this object and
        /// read RemoteAdapters when they load.
        /// </summary>
        public NetworkOverviewModel(IConnector con)
        {
            ((IObjectManager)APEnvironment.ObjectMgr).ObjectModified += new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
            RemoteAdapters = new List<NORemoteAdapter>();

            AdapterModel = new AdapterTreeModel(con, this);
            ConnectionModel = new ConnectionsTreeModel(con, this);
        }

        public void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Any exception from the stub lookup or the type check is swallowed, leaving Reload
            // unchanged.
            try
            {
                // Once Reload is true, later events skip the stub lookup.
                if (!Reload)
                {
                    IMetaObjectStub ms = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                    if (typeof(IDeviceObject).IsAssignableFrom(ms.ObjectType))
                    {
                        // Only a device of type 101 sets Reload; other device objects are ignored.
                        if (EtherNetIPHelper.IsDeviceTypeOf(ms, 101)) // adapter
                        {
                            // out of scan
                            this.Reload = true;
                        }
                    }
                }
            }
            catch
            {}
        }
	}


}
