// Written from its callers (no part holds it): the logical I/O editor's page of a safety device's individual (i-)
// parameters. The parameters are edited by the safety parameter tool in the files the device parameter object
// (SafetySPTAuxObject) unpacks into its work folder; the page unpacks them when it is shown, saves them back into the
// device object and removes the files when the editor closes.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using _3S.ElreVia.Safety;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    public class SafetySPTEditor : UserControl, ISafetyLogicalIOEditorPage
    {
        private readonly SafetySPTAuxObject _sptObject;
        private readonly Guid _devObjGuid;
        private readonly int _nProjectHandle;
        private readonly IConnectorEditor _connEditor;
        private readonly Label _labelFolder = new Label();
        private bool _bFilesCreated;
        private bool _bDestroyed;

        public SafetySPTEditor(SafetySPTAuxObject sptObject, Guid devObjGuid, int nProjectHandle, IConnectorEditor connEditor)
        {
            _sptObject = sptObject;
            _devObjGuid = devObjGuid;
            _nProjectHandle = nProjectHandle;
            _connEditor = connEditor;
            _labelFolder.Dock = DockStyle.Top;
            _labelFolder.AutoSize = true;
            Controls.Add(_labelFolder);
        }

        public string PageName
        {
            get { return StringsSafety.LogicalIOCategoryText; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public ISafetyCodeObject AuxObject
        {
            get { return null; }
        }

        /// <summary>Unpacks the device's parameter files for the tool, once.</summary>
        public void Reload()
        {
            if (_bFilesCreated)
                return;
            _sptObject.ReadFromDeviceObject();
            _sptObject.CreateBlobInitially();
            _labelFolder.Text = _sptObject.MyFilePath;
            _bFilesCreated = true;
        }

        /// <summary>Writes the edited parameters back into the device object.</summary>
        public void Save(bool bCommit)
        {
            if (bCommit && _bFilesCreated && !_bDestroyed)
                _sptObject.SaveToDeviceObject();
        }

        /// <summary>Removes the unpacked files; the page shows nothing after it.</summary>
        public void DestroyParameterView()
        {
            if (_bDestroyed)
                return;
            _sptObject.DeleteTempFiles();
            _bDestroyed = true;
        }

        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }
    }
}
