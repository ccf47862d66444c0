/*
 * Supplies the diagnostic editor for an EtherCAT master connector. The factory claims a device and
 * connector pair through GetMatch, and in Create it swaps in the device's EtherCAT master
 * connector before building the editor. The editor builds four pages in its constructor, and all
 * of them share the editor and that connector. After that it only fans out calls: assigning or
 * clearing ConnectorEditorFrame, Reload and Save are passed to each page that implements
 * IMyEditorPage, and other pages are left alone.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATTabPages
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{3EF5D670-9078-45c0-A61E-7B4C03695064}")]
    public class EtherCATTabPageDiagnosticFactory : IConnectorEditorFactory
    {
        /// <summary>
        /// Scans the device's connectors for the first one whose module type is the EtherCAT master
        /// number and builds the editor on that connector instead of the one passed in. If none
        /// matches, the passed connector is kept, so all four pages always get the same connector
        /// either way.
        /// </summary>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            foreach (IConnector conn in deviceObject.Connectors)
            {
                if (conn.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster)
                {
                    connector = conn;
                    break;
                }
            }

            return new ETCDiagnosticConnectorEditor(deviceObject, connector, paramFilter);
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // Claims the pair with priority 100 only when the device identification type is 64 and
            // the connector role is Child; every other pair gets -1.
            if (deviceObject.DeviceIdentification.Type == 64 && connector.ConnectorRole == ConnectorRole.Child)
                return 100;
            else
                return -1;
        }
    }

    public class ETCDiagnosticConnectorEditor : IConnectorEditor
    {
        /// <summary>
        /// Constructor for ETCDiagnosticConnectorEditor.
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="connector"></param>
        /// <param name="paramFilter"></param>
        public ETCDiagnosticConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;
            // The order of this array is the order of Pages, and each page receives this editor
            // and the chosen connector.
            _pages = new IEditorPage[] {
                new EtherCATTabPageDiagnosticMaster(this, connector),
                new EtherCATTabPageDiagnosticSlaves(this, connector),
                new EtherCATTabPageMasterSettings(this, connector),
                new EtherCATTabPageHotConnect(this, connector)
            };
        }

        #region IConnectorEditor Members

        IConnectorEditorFrame _edFrame;
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _edFrame;
            }
            // A null value tells each IMyEditorPage page that the frame was released, and any
            // other value tells them it was assigned. The field is stored before the pages are
            // notified, so a page that reads ConnectorEditorFrame during the call already sees the
            // new value.
            set
            {
                _edFrame = value;
                if (_edFrame == null)
                {
                    // unregister
                    foreach (IEditorPage page in _pages)
                    {
                        if (page is IMyEditorPage)
                        {
                            ((IMyEditorPage)page).ConnectorEditorFrameReleased();
                        }

                    }
                }
                else
                {
                    foreach (IEditorPage page in _pages)
                    {
                        if (page is IMyEditorPage)
                        {
                            ((IMyEditorPage)page).ConnectorEditorFrameAssigned();
                        }
                    }
                }

            }
        }

        int _iConnId;
        public int ConnectorId
        {
            get
            {
                return _iConnId;
            }
            set
            {
                _iConnId = value;
            }
        }

        HideParameterDelegate _paramFilter;
        public HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }

        /// <summary>
        /// Always returns false, so the host is never asked to hide its generic editor for this
        /// connector.
        /// </summary>
        public bool HideGenericEditor
        {
            get
            {
                return false;
            }
        }
        IEditorPage[] _pages = null;
        public IEditorPage[] Pages
        {
            get
            {
                return _pages;
            }
        }


        public void Reload()
        {
            foreach (IEditorPage page in _pages)
            {
                if (page is IMyEditorPage)
                {
                    ((IMyEditorPage)page).Reload();
                }
            }
        }

        /// <summary>
        /// Passes bCommit unchanged to each page that implements IMyEditorPage, in array order;
        /// pages without that interface are not saved.
        /// </summary>
        public void Save(bool bCommit)
        {
            foreach (IEditorPage page in _pages)
            {
                if (page is IMyEditorPage)
                {
                    ((IMyEditorPage)page).Save(bCommit);
                }
            }
        }
        #endregion


    }
}
