/*
 * Supplies the connector editor for logic-drive devices. The factory accepts a device only by its
 * identification type, and the editor it builds holds a single parameter page. Assigning a
 * non-null editor frame is passed on to that page, so the page can react once a frame exists.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors
{
	[TypeGuid("{7BCD3037-7F6E-44e7-B5CD-D72655D4E588}")]
internal class EditorFactory : IConnectorEditorFactory
	{
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new LogicDeviceTabPageConnectorEditor(deviceObject, connector, paramFilter);
        }

        /// <summary>
        /// Only the device identification type decides; the connector argument is not consulted.
        /// Either of the two connector ids scores 100, and any other type gets -1.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (	deviceObject.DeviceIdentification.Type == Common.CONNECTOR_ID_LENZELOGICDRIVE_ETC
            	 || deviceObject.DeviceIdentification.Type == Common.CONNECTOR_ID_LENZELOGICDRIVE_CAN)
                return 100;

            return -1;
        }
    }

	public class LogicDeviceTabPageConnectorEditor : IConnectorEditor
	{
        private IConnectorEditorFrame _edFrame;

        /// <summary>
        /// Only stored and returned here; no other member of this class reads it.
        /// </summary>
        private int _iConnId;

        private HideParameterDelegate _paramFilter;

        private IEditorPage[] _pages;

        public LogicDeviceTabPageConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;

            // The array holds exactly one page, and the frame setter casts _pages[0] to
            // LogicDeviceParameterEditor. Reordering the pages or replacing this one would make
            // that cast throw.
            _pages = new IEditorPage[] {new LogicDeviceParameterEditor(this, connector) };
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _edFrame;
            }

            set
            {
                _edFrame = value;

                // Clearing the frame with null stores it without notifying the page.
                if (_edFrame != null)
                    ((LogicDeviceParameterEditor)_pages[0]).ConnectorEditorFrameAssigned();
            }
        }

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

        public HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }

        public bool HideGenericEditor
        {
            get
            {
                return true;
            }
        }

        public IEditorPage[] Pages
        {
            get
            {
                return _pages;
            }
        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }
	}
}
