/*
 * Provides a connector editor with one soft PLC parameter page and keeps that page in step with
 * adapter changes to its controller. Assigning a non-null frame resolves the connector's host
 * object and looks up its object GUID in the adapter. Only a controller device makes the editor
 * record that GUID, notify the page that the frame is set and subscribe to the device-changed
 * event. Assigning null unsubscribes. Each change event for the recorded GUID takes the page
 * offline and then replaces its control.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using System;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    public class LES_SoftPlcParameterEditor : IConnectorEditor, IBaseDeviceEditor
    {
        PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame _edFrame;
        int _iConnId;
        PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate _paramFilter;
        PELTELOR.ElreVia.DeviceEditor.IEditorPage[] _pages;

        Guid guidMainDevice;

        /// <summary>One page: the soft PLC parameter settings of the node's controller.</summary>
        public LES_SoftPlcParameterEditor(IDeviceObject deviceObject, IConnector connector, PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;
            // The page exists from construction but is only notified of the frame after the host
            // is confirmed to be a controller.
            _pages = new PELTELOR.ElreVia.DeviceEditor.IEditorPage[] { new SoftPlcParameterTabPageCtrl(this, deviceObject) };
        }

        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _edFrame; }
            set
            {
                _edFrame = value;

                if(_edFrame != null)
                {
                    // ConnectorId should already hold the right id when the frame is assigned,
                    // because otherwise the default id 0 is looked up.
                    IObject objTmp = (IObject)((IConnector5)_edFrame.GetConnector(this.ConnectorId, false)).GetHost();

                    Guid guidObj = objTmp.MetaObject.ObjectGuid;

                    LesDevice les = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidObj) as LesDevice;

                    // A null lookup result also fails this test, so hosts that are not controllers
                    // leave guidMainDevice unset and get neither the page notice nor the event
                    // subscription.
                    if (!(les is LesControllerDevice))
                    {
                        return;
                    }


                    this.guidMainDevice = guidObj;

                    if (_pages != null)
                    {
                        foreach (IEditorPage ip in _pages)
                        {
                            if (ip is SoftPlcParameterTabPageCtrl)
                            {
                                ((SoftPlcParameterTabPageCtrl)ip).ConnectorEditorFrameAssigned();
                            }
                        }
                    }

                    // Delegates compare equal by target and method, so the new delegate created in
                    // the else branch removes this subscription.
                    APEnvironment.LanrovelLesAdapter.OnLesDeviceChanged += new EventHandler<LesDeviceChangedEventArgs>(lesAdapter_LesDeviceChanged);

                }
                else
                {
                    APEnvironment.LanrovelLesAdapter.OnLesDeviceChanged -= new EventHandler<LesDeviceChangedEventArgs>(lesAdapter_LesDeviceChanged);
                }
            }
        }

        void lesAdapter_LesDeviceChanged(object sender, LesDeviceChangedEventArgs e)
        {
            // Events for other devices are ignored, and until a controller frame is assigned,
            // guidMainDevice still holds the default Guid value.
            if (e.ObjectGuidDevice != guidMainDevice) return;

            foreach (IEditorPage ip in _pages)
            {
                if (ip is SoftPlcParameterTabPageCtrl)
                {
                    SoftPlcParameterTabPageCtrl spptpc = (SoftPlcParameterTabPageCtrl)ip;

                    // The page is switched offline for this device before its control is rebuilt
                    // from the event data.
                    spptpc.SetOffline(this.guidMainDevice);

                    spptpc.ReplaceControl(e);
                }
            }
        }



        public int ConnectorId
        {
            get { return _iConnId; }
            set { _iConnId = value; }
        }

        public PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }

        public bool HideGenericEditor { get { return false; } }

        public PELTELOR.ElreVia.DeviceEditor.IEditorPage[] Pages
        {
            get { return _pages; }
        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }
    }
}
