/*
 * Supplies one row of the identification table: column 0 gives a fixed label for the property and
 * column 1 its current value. GetValueText shows the pending "In" value of a tag once its Updated
 * flag is set, so an edit is visible before it is written. IsEditable asks IdentObjects.CanUpdate.
 * SetValue stores text only for the three tag properties and then raises a model change event so
 * the view redraws the row. The renderer reads CanUpdate and IsUpdated on the same shared object
 * to gray out or italicize cells.
 */
using PELTELOR.ElreVia.Controls.Controls;
using _3S.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.IM;
using _3S.ElreVia.ProfinetIO.Scan;

namespace _3S.ElreVia.ProfinetIO.IOLink
{
    internal class IoLinkPropertyNode : AbstractTreeNode, ITreeTableNode2
    {
        /// <summary>
        /// Set once by the constructor; it selects the label, the value and the edit rules of this
        /// row.
        /// </summary>
        internal IOLinkProperty PropertyType { get; private set;}
        /// <summary>
        /// The same instance is shared by all rows and the form, so an edit stored here is what the
        /// form later sends.
        /// </summary>
        internal DialogIdentificationObjects IdentObjects { get; private set; }

        public IoLinkPropertyNode(IOLinkProperty propertyType, DialogIdentificationObjects identObjects, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.PropertyType = propertyType;
            this.IdentObjects = identObjects;
        }

        public override object GetValue(int nColumnIndex)
        {
            // Any index other than 0 or 1 falls through to an empty string.
            switch (nColumnIndex)
            {
                // Index
                case 0:
                    switch (PropertyType)
                    {
                        case IOLinkProperty.VendorID: return "Vendor ID";
                        case IOLinkProperty.DeviceID: return "Device ID";
                        case IOLinkProperty.VendorName: return "Vendor Name";
                        case IOLinkProperty.VendorText: return "Vendor Text";
                        case IOLinkProperty.ProductName: return "Product Name";
                        case IOLinkProperty.ProductID: return "Product ID";
                        case IOLinkProperty.ProductText: return "Product Text";
                        case IOLinkProperty.SerialNumber: return "Serial Number";
                        case IOLinkProperty.HardwareRevision: return "Hardware Revision";
                        case IOLinkProperty.FirmwareRevision: return "Software Revision";
                        case IOLinkProperty.ApplicationSpecificTag: return "Application Specific Tag";
                        case IOLinkProperty.FunctionTag: return "Function";
                        case IOLinkProperty.LocationTag: return "Location";
                        // Property values without a label show an empty name.
                        default: return string.Empty;
                    }
                // Value
                case 1:

                    var text = GetValueText();
                    // GetValueText may return null when a source string is null, so the cell shows
                    // empty text instead.
                    return text ?? string.Empty;
            }
            return string.Empty;
        }

        internal string GetValueText()
        {
            switch (this.PropertyType)
            {
                // The two ID values are converted with ToString; the remaining fields are returned
                // as stored.
                case IOLinkProperty.VendorID: return IdentObjects.VendorID.ToString();
                case IOLinkProperty.DeviceID: return IdentObjects.DeviceID.ToString();
                case IOLinkProperty.VendorName: return IdentObjects.VendorName;
                case IOLinkProperty.VendorText: return IdentObjects.VendorText;
                case IOLinkProperty.ProductName: return IdentObjects.ProductName;
                case IOLinkProperty.ProductID: return IdentObjects.ProductID;
                case IOLinkProperty.ProductText: return IdentObjects.ProductText;
                case IOLinkProperty.SerialNumber: return IdentObjects.SerialNumber;
                case IOLinkProperty.HardwareRevision: return IdentObjects.HardwareRevision;
                case IOLinkProperty.FirmwareRevision: return IdentObjects.FirmwareRevision;
                // Example: after the user types "X", ApplicationSpecificTagUpdated is true and the
                // cell shows "X" from ApplicationSpecificTagIn while ApplicationSpecificTag keeps
                // the old value.
                case IOLinkProperty.ApplicationSpecificTag: return (this.IdentObjects.ApplicationSpecificTagUpdated ? this.IdentObjects.ApplicationSpecificTagIn : this.IdentObjects.ApplicationSpecificTag);
                case IOLinkProperty.FunctionTag: return (this.IdentObjects.FunctionTagUpdated ? this.IdentObjects.FunctionTagIn : this.IdentObjects.FunctionTag);
                case IOLinkProperty.LocationTag: return (this.IdentObjects.LocationTagUpdated ? this.IdentObjects.LocationTagIn : this.IdentObjects.LocationTag);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only column 1 of the three tag rows stores anything; edits on other rows change no data.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            if ((nColumnIndex == 1) && this.PropertyType == IOLinkProperty.ApplicationSpecificTag)
            {
                var valueText = value as string;

                // A null or non-string value leaves both the pending text and its flag unchanged.
                if (valueText != null)
                {
                    this.IdentObjects.ApplicationSpecificTagIn = valueText;
                    this.IdentObjects.ApplicationSpecificTagUpdated = true;
                }
            }

            if ((nColumnIndex == 1) && this.PropertyType == IOLinkProperty.FunctionTag)
            {
                var valueText = value as string;

                if (valueText != null)
                {
                    this.IdentObjects.FunctionTagIn = valueText;
                    this.IdentObjects.FunctionTagUpdated = true;
                }
                
            }

            if ((nColumnIndex == 1) && this.PropertyType == IOLinkProperty.LocationTag)
            {
                var valueText = value as string;

                if (valueText != null)
                {
                    this.IdentObjects.LocationTagIn = valueText;
                    this.IdentObjects.LocationTagUpdated = true;
                }
            }

            // Raised for every column 1 call, even when nothing was stored; the args carry the
            // parent, this node's index and the node itself.
            if(nColumnIndex == 1)
                _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
        }

        /// <summary>
        /// Column 0 is never editable; column 1 is editable only when CanUpdate allows this
        /// property.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == 1 && this.IdentObjects.CanUpdate(this.PropertyType);
        }

        /// <summary>
        /// Returning an empty string for every column gives no tooltip text.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            return string.Empty;
        }

    }
}
