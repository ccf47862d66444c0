/*
 * Decides whether and how the host shows an appearance page for a connector. It walks from the
 * connector to its parent device through the device manager and the object manager, then scans the
 * parent's connectors for a child of the gateway module type. For a CAN bus connector on an
 * appearance page it always asks for the editor. When that page is the CANBusPage and a gateway
 * was found, it also hides the network ID spinner and puts a label and an empty placeholder in its
 * place.
 */
using System;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using IxteVo;


namespace IxteVo
{
    [TypeGuid("{86415F8B-311D-44CB-BCBB-767BF5A47FCB}")]
    public class DeviceInformation : IAppearancePageFactory
    {

        public int ShowEditor(int nProjectHandle, System.Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {

            if (connector != null)
            {
                var deviceManagerInfo = APEnvironment.DeviceMgr.GetParent(connector);

                // Each lookup step is guarded, so a missing parent, an unreadable object or an
                // object that is not IDeviceObject2 leaves connectorIList null and foundModuleType
                // false.
                IMetaObject mtoEthercatMaster = null;
                IDeviceObject2 deviceObject = null;
                IConnectorCollection connectorIList = null;

                //// .... get the parent object of the connector
                if (deviceManagerInfo != null)
                {
                    mtoEthercatMaster = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceManagerInfo.ObjectGuid);
                }
                if(mtoEthercatMaster != null)
                {
                    deviceObject = mtoEthercatMaster.Object as IDeviceObject2;
                }
                if (deviceObject != null)
                {
                    connectorIList = deviceObject.Connectors;
                }

                bool foundModuleType = false;

                //// ... search for possible GateWay device on the same connector
                
                if (connectorIList != null)
                {
                    foreach (IConnector iConnector in connectorIList)
                    {
                        if ((iConnector.ModuleType == Constants.ESDGateway_TYPE)  && (iConnector.ConnectorRole == ConnectorRole.Child)) 
                        {
                            foundModuleType = true;
                            break;
                        }
                        else
                        {
                            // Only reached before a match, because a match breaks the loop. The
                            // flag therefore ends true exactly when any connector is a child of
                            // the gateway type.
                            foundModuleType = false;
                        }
                    }
                }

                // Pages that are not appearance pages, and connectors of another module type, fall
                // through to bShowEditor false and a return of -1.
                if(page is IEditorPageAppearance && connector.ModuleType == Constants.CANbus_TYPE)
                {
                    if(((page as IEditorPageAppearance).PageIdentifier =="CANBusPage") && (foundModuleType == true))
                    {
                        // ... hide Network - Id field.
                        try
                        {
                            // Find with true searches all nested controls, not only the direct
                            // children.
                            var numctrl = page.Control.Controls.Find("_numNetID",true);
                            if(numctrl.Length >0)
                            {
                                var c = numctrl[0];
                                c.Visible = false;
                                
                                // ... insert new label for item in the place where _numNetID was.

                                var labels = page.Control.Controls.Find("_lblNetId", true);
                                // If _lblNetId is absent, the spinner stays hidden with nothing
                                // put in its place.
                                if (labels.Length > 0)
                                {
                               
                                    var label_new = new System.Windows.Forms.Label();
                                    var description_new = new System.Windows.Forms.Label();
                                    // The placeholder takes the exact position and size of the
                                    // hidden spinner and has no text, so it only fills the gap.
                                    description_new.Location = c.Location;
                                    description_new.Width = c.Width;
                                    description_new.Height = c.Height;
                                    label_new.Text = Properties.Strings._NetworkDescription;
                                    label_new.Location = new System.Drawing.Point(c.Location.X, labels[0].Location.Y);
                                    label_new.AutoSize = true;
                                    c.Parent.Controls.Add(label_new);
                                    c.Parent.Controls.Add(description_new);
                                    // Child index 0 is the front of the z-order. Moving the
                                    // placeholder first and the label second leaves the label in
                                    // front of the placeholder, and both above the existing
                                    // controls.
                                    label_new.Parent.Controls.SetChildIndex(description_new, 0);
                                    label_new.Parent.Controls.SetChildIndex(label_new, 0);
                                }
                            }
                        }
                        catch(Exception)
                        {
                            // Any failure while finding or adding controls is rethrown as a new
                            // Exception with this fixed message.
                            throw new Exception("Lanrovel Plugin: remove of Network numeric UpDown was not successful.");
                        }

                        bShowEditor = true;
                        return 1000;
                    }
                    else
                    {
                        // ... connected page device is not a CanOpenMaster - hide no page of that Device

                        bShowEditor = true;
                        return 1000;
                        
                    }
                }
            }
            
            // ... do not show a page in the configurator
            bShowEditor = false;
            return -1;
        }
    }
}
