/*
 * Resolves PROFINET device data for the device tree. TextListFactory wraps a text list factory
 * from APEnvironment and, after the wrapped factory creates a text list, fills it with PROFINET
 * diagnosis messages. GsdmlUtil finds a slave connector's device access point item. It first
 * builds a GsdmlItemID from the device's description id, falls back to the connector's interface
 * strings, then loads the device's GSDML file and looks the item up there.
 */
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.DeviceObject;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML_Schema
{
    #region NativeDetails.TextListFactory

    [TypeGuid("{552E2E5E-4100-4422-B7D1-711142525D92}")]
    public class TextListFactory : IObjectFactory
    {
        /// <summary>
        /// May be null when APEnvironment cannot create the wrapped factory; Namespace, the icons,
        /// Create and AcceptsParentObject check for that and return Guid.Empty, null or false
        /// instead.
        /// </summary>
        private IObjectFactory _factory;

        public TextListFactory()
        {
            _factory = APEnvironment.TryCreateTextListObjectFactory();
        }

        #region IObjectFactory Members

        public Guid Namespace
        {
            get { return _factory != null ? _factory.Namespace : Guid.Empty; }
        }


        public string Name
        {
            get { return Strings.CmdAddProfinetDiag; }
        }

        public string Description
        {
            get { return Strings.CmdAddProfinetDiag_Desc; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                if (_factory == null)
                    return null;
                return _factory.SmallIcon;
            }
        }

        public System.Drawing.Icon LargeIcon
        {
            get
            {
                if (_factory == null)
                    return null;
                return _factory.LargeIcon;
            }
        }

        public System.Windows.Forms.Control WizardPage
        {
            get { return _factory.WizardPage; }
        }

        public System.Windows.Forms.Control ObjectNameControl
        {
            get { return _factory.ObjectNameControl; }
        }

        public string ObjectBaseName
        {
            get { return "ProfinetDiagnosisTxt"; }
        }

        public IObject Create()
        {
            // Delegates to the batch overload with an empty argument array.
            return Create(new string[] { });
        }

        public IObject Create(string[] stBatchArguments)
        {
            IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
            // An object is created only when a primary project is open and the wrapped factory
            // exists; otherwise null is returned.
            if (primary != null && _factory != null)
            {
                TextList.ITextListObject2 ob1 = _factory.Create(stBatchArguments) as TextList.ITextListObject2;

                // The diagnosis messages are added under the primary project's handle before the
                // object is handed back.
                GsdmlTextList.CreateDiagMessages(primary.Handle, ob1);
                return ob1;
            }
            return null;
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            _factory.ObjectCreated(nProjectHandle, guidObject);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // Offered only when the wrapped factory accepts the parent and at least one master
            // device guid is configured.
            return (_factory != null && _factory.AcceptsParentObject(parentObject) && APEnvironment.ConfigController.MasterGuids.DeviceGuids.Count > 0);
        }

        public Type ObjectType
        {
            get { return _factory.ObjectType; }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return _factory.EmbeddedObjectTypes; }
        }

        #endregion
    }


    #endregion

    #region internal class GsdmlUtil

    /// <summary>
    /// Verschiedene Convenience Helferklassen
    /// </summary>
    internal class GsdmlUtil
    {
        /// <summary>
        /// liefert zum übergebenen Sklavenkonnektor das dazugehörige DeviceAccessPointItem 
        /// am übergebenen IDeviceObject vom Typ GSDML, gegebenenfalls 'null'
        /// für Konnektoren, bzw. Module, die nicht direkt dem Modul-Baum des Devicess entsprechen.
        /// </summary>
        internal static DeviceAccessPointItemT GetDAP(IConnector slaveCon)
        {
            //with DAP:
            IDeviceObject slaveDevice = slaveCon.GetDeviceObject();
            // Without a device or its identification there is nothing to match, so null is
            // returned.
            if (slaveDevice != null && slaveDevice.DeviceIdentification != null)
            {
                // The description id is tried first; only if it yields no item id is the
                // connector's interface inspected.
                GsdmlItemID itemID = GetItemID(slaveDevice.DeviceIdentification.Id);
                if (itemID == null)
                    itemID = GetItemIDFromConnector(slaveCon);
                if (itemID != null)
                {
                    // A missing GSDML file also ends in null.
                    GSDML.ISO15745Profile itemSet = GsdmlBuffer.LoadGsdmlFile(slaveDevice);
                    if (itemSet != null)
                        return itemSet.GetDeviceAccessPointItem(itemID.ItemID);
                }
            }
            return null;
        }
        #region itemID from devdesption/connector
        internal static GsdmlItemID GetItemID(string devdescID)
        {
            // Two id formats are tried in order: the extended form gives path, vendor, device and
            // GSD file name, the plain form gives vendor, device and module strings.
            string vendorID = string.Empty, deviceID = string.Empty, moduleID = string.Empty;

            ushort v1, d1;
            string devdescPath, fileName;

            if (Scan.DevdescUtil.TrySplitExtDevdescID(devdescID, out v1, out d1, out devdescPath, out fileName))
            {
                // Only the extended form sets GsdName.
                return new GsdmlItemID(devdescPath, v1, d1, fileName);
            }

            if (Scan.DevdescUtil.SplitDevdescID(devdescID, ref vendorID, ref deviceID, ref moduleID))
            {
                // A vendor or device string that fails to parse makes the whole lookup return null
                // instead of throwing.
                try
                {
                    ushort vendor = Import.Primitives.ReadUInt16Hex(vendorID),
                        device = Import.Primitives.ReadUInt16Hex(deviceID);


                    GsdmlItemID itemID = new GsdmlItemID(moduleID, vendor, device);
                    
                    return itemID;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }
        /// <summary>
        /// Handles two connector shapes; anything else returns null.
        /// </summary>
        internal static GsdmlItemID GetItemIDFromConnector(IConnector con)
        {
            // konn ist entweder Controller-Kopfmodul (dann passt er nicht) oder ein
            // unter dem Kopfmodul verborgener AccessPoint (dann könnte es passen):
            if (con.Interface.StartsWith("PNIO2-Module"))
            {
                // The id starts one character past the "PNIO2-Module" prefix, so "PNIO2-Module.X"
                // is resolved from "X".
                GsdmlItemID itemID = GetItemID(con.Interface.Substring("PNIO2-Module".Length + 1));
                return itemID;
            }
            else if (con.ModuleType == ((byte)ModuleType.PnIo2_HeadModule) &&
                con.ConnectorRole == ConnectorRole.Plug &&
                con.Interface.StartsWith("Common.PNIO2"))
            {
                // Only connectors that implement IConnector5 can enumerate child modules; others
                // fall through to null.
                IConnector5 vcon = con as IConnector5;
                if (vcon != null)
                {
                    // The iterator and each editor helper are disposed once used.
                    using (IIoModuleIterator iter = vcon.CreateModuleIterator())
                    {
                        // Children are visited in sibling order, and the first PNIO2 module
                        // connector whose id resolves wins.
                        if (iter.MoveToFirstChild())
                        {
                            do
                            {
                                if (iter.Current.IsConnector)
                                {
                                    using (IIoModuleEditorHelper h = iter.Current.CreateEditorHelper())
                                    {
                                        IConnector c = h.GetConnector(false);
                                        string interf_ = c.Interface;
                                        if ((c.ModuleType == (byte)ModuleType.PnIo2_Module) &&
                                            interf_.StartsWith("PNIO2-Module") &&
                                            interf_.Length >= "PNIO2-Module".Length + 1)
                                        {
                                            GsdmlItemID itemID = GetItemID(interf_.Substring("PNIO2-Module".Length + 1));
                                            if (itemID != null)
                                            {
                                                // Any bracketed suffix is cut off, so "DAP1[2]"
                                                // becomes "DAP1" before the item lookup.
                                                if (itemID.ItemID.Contains("["))
                                                    itemID.ItemID = itemID.ItemID.Substring(0, itemID.ItemID.IndexOf("["));
                                                return itemID;
                                            }
                                        }
                                    }
                                }
                            } while (iter.MoveToNextSibling());
                        }
                    }
                }
            }
            return null;
        }
        #endregion

    }
    /// <summary>
    /// ProfinetIO Modul
    /// </summary>
    internal class GsdmlItemID
    {
        // message/submodule-referenceID in gsdml-Datei
        internal string ItemID { get; set; }
        // Hersteller-ID
        internal ushort VendorID { get; private set; }
        // Gerätenummer
        internal ushort DeviceID { get; private set; }
        // name of the gsd, need for devdesid from external gsd's 
        internal string GsdName { get; set; }

        /// <summary>
        /// Leaves GsdName null; used for ids in the plain format.
        /// </summary>
        internal GsdmlItemID(string itemID, ushort vendorID, ushort deviceID)
        {
            ItemID = itemID;
            VendorID = vendorID;
            DeviceID = deviceID;
        }
        /// <summary>
        /// Chains to the three-argument constructor, then records the GSD file name from an
        /// extended id.
        /// </summary>
        public GsdmlItemID(string itemID, ushort vendorID, ushort deviceID, string gsdName)
            : this(itemID, vendorID, deviceID)
        {
            this.GsdName = gsdName;
        }
    }
    #endregion
}
