/*
 * A leaf row for one UpdateInformation, showing its update flag, device name and current version.
 * Only the checkbox column can be edited. SetValue stores a bool into the shared
 * UpdateInformation.UpdateDevice and then raises a root-level change on the owning model. Every
 * child operation throws, because the row never has children.
 */
using System;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCIP.UpdateDevice
{
    public class UpdateDeviceNode : ITreeTableNode
    {
        private readonly UpdateDeviceModel _model;
        private readonly UpdateInformation _updateInformation;

        internal UpdateDeviceNode(UpdateDeviceModel model, UpdateInformation updateInformation)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            this._model = model;
            this._updateInformation = updateInformation;
            // A null updateInformation throws ArgumentNullException; model has already been
            // checked above.
            if (updateInformation == null)
            {
                throw new ArgumentNullException("updateInformation");
            }
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            // no children
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // Any index throws, since ChildCount is always 0.
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            // no children
            return -1;
        }

        /// <summary>
        /// Column 0 returns the bool flag, column 1 the stub's name, column 2 the version from
        /// DevId; any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case UpdateDeviceModel.COLIDX_UPDATE:
                    return this._updateInformation.UpdateDevice;
                case UpdateDeviceModel.COLIDX_DEVICE:
                    return this._updateInformation.DeviceStub.Name;
                case UpdateDeviceModel.COLIDX_CURRENTVERSION:
                    return this._updateInformation.DevId.Version;

            }
            // index out of range so throw an exception
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            // no children
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == UpdateDeviceModel.COLIDX_UPDATE;
        }

        public ITreeTableNode Parent
        {
            // is always the root for this model
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Writing to any other column throws InvalidOperationException before a change event
            // is raised.
            if (nColumnIndex != UpdateDeviceModel.COLIDX_UPDATE)
            {
                throw new InvalidOperationException("This cell is not editable.");
            }
            else
            {
                // Values that are not bool are ignored, but the change event below is still
                // raised.
                if(value is bool)
                {
                    this._updateInformation.UpdateDevice = (bool)value;
                }

            }
            // Null parent and index -1 report the change as a root-level change of this row.
            this._model.RaiseChanged(new TreeTableModelEventArgs((ITreeTableNode)null, -1, this));
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Throws for any indexes because the row has no children.
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        #endregion
    }
}
