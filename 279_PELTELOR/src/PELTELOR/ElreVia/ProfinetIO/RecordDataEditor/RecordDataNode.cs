/*
 * Defines the rows of the parameter record editor tree, each bound to one GSD profile, one
 * submodule and one record data buffer. Group nodes stand for a whole record and can reset its
 * bytes from the GSD defaults. Menu nodes only show a name. Parameter nodes read and format one
 * data reference from the record buffer. Editing a parameter value raises change notifications on
 * the model; for IO-Link submodules, the port configuration IDs may first be aligned with the
 * loaded device description.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.IOLink;

#endregion

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    #region RecordDataNode base class

    /// <summary>
    /// Base class holding the context every row needs. Its fields are set once in the constructor
    /// and exposed read-only, but the RecordData object stays mutable through its data array.
    /// </summary>
    internal abstract class RecordDataNode : AbstractTreeNode
    {
        #region Private Members

        // Members
        private readonly ISO15745Profile _gsd;
        private readonly PNIOUsrPrmTreeModel _prmModel;

        private readonly RecordData _recordData;
        private readonly Submodule _submodule;

        #endregion Private Members

        #region Constructors
        // Constructor
        internal RecordDataNode(PNIOUsrPrmTreeModel model, ITreeTableNode parent,
            ISO15745Profile gsd, Submodule submodule, RecordData recordData)
            : base(model, parent)
        {
            _gsd = gsd;
            // The model is kept with its PNIOUsrPrmTreeModel type, so subclasses reach Symbolic,
            // Controller and the notification methods without a cast.
            _prmModel = model;
            _submodule = submodule;
            _recordData = recordData;
        }
        #endregion Constructors
        #region Properties
        public ISO15745Profile Gsd {
            get { return _gsd; }
        }
        internal PNIOUsrPrmTreeModel Model
        {
            get { return _prmModel; }
        }

        internal RecordData RecordData {
            get { return _recordData; }
        }

        internal Submodule Submodule {
            get { return _submodule; }
        }
        #endregion Properties
    }

    #endregion RecordDataNode base class

    #region UsrPrmGroupNode

    /// <summary>
    /// Row for a whole parameter record: it shows the record's index and GSD name, and ignores
    /// edits.
    /// </summary>
    internal class UsrPrmGroupNode : RecordDataNode
    {
        private readonly GsdRecordData gsdRecordData;

        internal UsrPrmGroupNode(PNIOUsrPrmTreeModel model, ITreeTableNode parent, 
            ISO15745Profile gsd, Submodule submodule, RecordData recordData, GsdRecordData gsdRecordData)
            : base(model, parent, gsd, submodule, recordData)
        {
            this.gsdRecordData = gsdRecordData;
        }

        #region ITreeTableNode Members

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == ColumnConfig.INDEX)
            {
                return RecordData.index;
            }
            else if (nColumnIndex == ColumnConfig.NAME)
            {
                // Resolves the text id to its display string from the GSD external texts.
                string textId = Gsd.GetExternalText(this.gsdRecordData.Name.TextId);
                return textId;
            }
            return string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        #endregion ITreeTableNode Members

        #region

        /// <summary>
        /// Uses the default record data byte values provided as record data preset if available to initialize all usr prm data.
        /// </summary>
        internal void SetDefaultValue()
        {
            // Copies the shorter of the two lengths, so neither array is overrun. For example, an
            // 8-byte record with 6 default bytes gets bytes 0 to 5 replaced and keeps bytes 6 and
            // 7.
            int len = RecordData.data.Length;
            if (this.gsdRecordData.data.Length < len)
            {
                len = this.gsdRecordData.data.Length;
            }
            Array.Copy(this.gsdRecordData.data, RecordData.data, len);
        }

        #endregion
    }

    #endregion UsrPrmGroupNode

    /// <summary>
    /// Row for a GSD menu entry; only the NAME column has content, and edits are ignored.
    /// </summary>
    internal class MenuNode : RecordDataNode
    {
        private readonly MenuItemT _menuItem;

        internal MenuNode(PNIOUsrPrmTreeModel model, ITreeTableNode parent, 
            ISO15745Profile gsd, Submodule submodule, RecordData recordData, MenuItemT menuItem)
            : base(model, parent, gsd, submodule, recordData)
        {
            _menuItem = menuItem;
        }

        #region ITreeTableNode Members

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == ColumnConfig.NAME)
            {
                string textId = Gsd.GetExternalText(_menuItem.Name.TextId);
                return textId;
            }
            return string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        #endregion ITreeTableNode Members
    }

    #region UsrPrmNode

    /// <summary>
    /// Row for one data reference inside a record. Its VALUE is read and formatted from the record
    /// bytes, and its other columns show the reference's GSD attributes.
    /// </summary>
    internal class UsrPrmNode : RecordDataNode
    {
        #region Private Member

        // Members
        private readonly RecordDataRefT _recordDataRef;

        #endregion Private Member

        #region Constructors / Destructors

        // Constructor / Destructor
        internal UsrPrmNode(PNIOUsrPrmTreeModel model, ITreeTableNode parent,
            ISO15745Profile gsd, Submodule submodule, RecordData recordData, RecordDataRefT recordDataRef)
            : base(model, parent, gsd, submodule, recordData)
        {
            this._recordDataRef = recordDataRef;
            // Tooltip and enum values come only from a referenced value item; without
            // ValueItemTarget, both keep their empty defaults.
            if (recordDataRef.ValueItemTarget != null)
            {
                ValueItemT valueItem = gsd.GetValueItem(recordDataRef.ValueItemTarget);
                if (valueItem != null && valueItem.Help != null)
                {
                    Tooltip = gsd.GetExternalText(valueItem.Help.TextId);
                }
                DataRef dRef = DataRef.Create(recordDataRef);
                if (dRef.IsNumeric)
                {
                    // Numeric references get their enum list from the GSD. The ALLOWEDVALUE column
                    // shows allowed values only while this list is empty.
                    enumValues = dRef.CreateEnumValues(gsd);
                }
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Starts as an empty list rather than null, so EnumValues.Count can be read for every
        /// node.
        /// </summary>
        List<KeyValuePair<IConvertible, string>> enumValues = new List<KeyValuePair<IConvertible, string>>();
        public List<KeyValuePair<IConvertible, string>> EnumValues
        {
            get { return enumValues; }
            set { enumValues = value; }
        }

        string tooltip = string.Empty;
        public string Tooltip
        {
            get { return tooltip; }
            set { tooltip = value; }
        }

        public RecordDataRefT RecordDataRef {
            get { return _recordDataRef; }
        }

        #endregion

        #region ITreeTableNode Members

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == ColumnConfig.NAME)
            {
                return Gsd.GetExternalText(_recordDataRef.TextId);
            }
            else if (nColumnIndex == ColumnConfig.VALUE)
            {
                return GetValue();
            }
            else if (nColumnIndex == ColumnConfig.DATATYPE)
            {
                PNDataType dataType = PNDataTypeConverter.GetDataType(_recordDataRef.DataType);
                return PNDataTypeConverter.GetDataTypeName(dataType);
            }
            else if (nColumnIndex == ColumnConfig.BYTEOFFSET)
            {
                return _recordDataRef.ByteOffset.ToString();
            }
            else if (nColumnIndex == ColumnConfig.BITOFFSET)
            {
                // Bit offset and bit length are shown only for Bit and BitArea references; other
                // types leave these cells blank.
                if (_recordDataRef.DataType == RecordDataRefTypeEnumT.BitArea || _recordDataRef.DataType == RecordDataRefTypeEnumT.Bit)
                {
                    return _recordDataRef.BitOffset.ToString();
                }
                return string.Empty;
            }
            else if (nColumnIndex == ColumnConfig.BITLENGTH)
            {
                if (_recordDataRef.DataType == RecordDataRefTypeEnumT.BitArea || _recordDataRef.DataType == RecordDataRefTypeEnumT.Bit)
                {
                    return _recordDataRef.BitLength.ToString();
                }
                return string.Empty;
            }
            else if (nColumnIndex == ColumnConfig.DEFAULT)
            {
                return GetDefaultValue();
            }
            else if (nColumnIndex == ColumnConfig.ALLOWEDVALUE)
            {
                // When enum values exist they already list the choices, so the allowed value text
                // is shown only when there are none.
                if (_recordDataRef.AllowedValues != null && EnumValues.Count == 0)
                {
                    return GetAllowedValues();
                }
                else
                {
                    //allowed values == enum values
                    return string.Empty;
                }
            }
            else if (nColumnIndex == ColumnConfig.DESCRIPTION)
            {
                return Tooltip;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the allowed values text of the data reference. If building that text throws, the
        /// exception text is returned instead, so it appears in the cell.
        /// </summary>
        public string GetAllowedValues()
        {
            try
            {
                if (_recordDataRef.AllowedValues != null)
                {
                    DataRef d = DataRef.Create(RecordDataRef);
                    return d.AllowedValues.ToString();
                }
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Formats the current value read from the record buffer, symbolically or numerically
        /// according to the model's Symbolic flag.
        /// </summary>
        private object GetValue()
        {
            ValueEncoder enc = new ValueEncoder(RecordData.data);
            DataRef d = DataRef.Create(RecordDataRef);
            ValueFormatter valFormatter = new ValueFormatter(Gsd);
            valFormatter.SymbolicValues = Model.Symbolic;
            return valFormatter.FormatIEC(d, enc);
        }

        /// <summary>
        /// Formats the GSD default value without touching the record buffer. Parse, encode and
        /// formatting failures, including exceptions, give an empty string.
        /// </summary>
        private object GetDefaultValue()
        {
            DataRef d = DataRef.Create(RecordDataRef);
            ValueFormatter valFormatter = new ValueFormatter(Gsd);
            valFormatter.SymbolicValues = Model.Symbolic;

            string val = RecordDataRef.DefaultValue;
            if (!string.IsNullOrEmpty(val))
            {
                try
                {
                    GSDMLValue v = new GSDMLValue(d.DataType);
                    byte[] b = null;
                    if (d.IsBitfield)
                    {
                        ushort newVal = 0;
                        if (ushort.TryParse(val, out newVal))
                        {
                            return ValueFormatter.FormatNumeric(Gsd, d, newVal, Model.Symbolic);
                        }
                    }
                    else if (v.TryEncode(val, d.Length, out b))
                    {
                        // b holds only this value, so it is formatted through its own encoder
                        // rather than the record buffer.
                        ValueEncoder enc = new ValueEncoder(b);
                        ValueRef vr = new ValueRef(RecordDataRef, 0);
                        return valFormatter.FormatIEC(vr, enc);
                    }
                }
                catch (Exception)
                {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Acts only on the VALUE column with a non-null value, and raises the change notifications
        /// that lead listeners to re-read the record.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == ColumnConfig.VALUE && value != null)
            {
                // IO-Link submodules get an extra step. When ID adjustment is enabled and a device
                // description is loaded, the port configuration's vendor and device IDs are
                // compared with that description.
                if (Submodule.api == IOLinkConstants.IOL_Profile)
                {
                    IOLinkConfig ioLinkConfig = Model.Controller.IoLinkConfig;
                    IODD_DeviceData iodd = Model.Controller.IoLinkIODD;
                    if (ioLinkConfig != null && ioLinkConfig.AdjustID)
                    {
                        if (iodd != null)
                        {
                            IOLinkPortConfigRecord portConfigRecord = IOLinkData.GetPortConfigRecord(Submodule);
                            if (portConfigRecord != null)
                            {
                                bool isConsistent = portConfigRecord.PortConfig.DeviceID == iodd.DeviceID && portConfigRecord.PortConfig.VendorID == iodd.VendorID;
                                // The IDs are rewritten only when they differ and validation is
                                // not NoCheck. The record bytes are then rebuilt from the changed
                                // port configuration and replace RecordData.data.
                                if (!isConsistent && portConfigRecord.PortConfig.ValidationBackup != IOLinkValidationBackup.NoCheck)
                                {
                                    // Keeps only the low 16 bits of the vendor ID, to fit the
                                    // ushort field.
                                    portConfigRecord.PortConfig.VendorID = (ushort)(iodd.VendorID & 0xFFFF);
                                    portConfigRecord.PortConfig.DeviceID = iodd.DeviceID;

                                    byte[] newRecordData = IOLinkData.AdjustPortConfigRecord(RecordData, portConfigRecord);
                                    RecordData.data = newRecordData;

                                    Model.NotifyPropertyChanged("RecordData");
                                    Model.Controller.DisplayData();

                                    // Returns early after redisplaying the controller data, so the
                                    // row change event below is not raised on this path.
                                    return;
                                }
                            }

                        }
                    }

                }
                Model.NotifyPropertyChanged("RecordData");
                Model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
            }
        }//SetValue()

        /// <summary>
        /// Only the VALUE cell is editable, and only when the GSD marks the reference as
        /// Changeable.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == ColumnConfig.VALUE && _recordDataRef.Changeable)
            {
                return true;
            }
            return false;
        }

        #endregion ITreeTableNode Members

        /// <summary>
        /// Raises the same row change event as SetValue, but without the RecordData property
        /// notification, so only this row is refreshed.
        /// </summary>
        internal void UpdateValue()
        {
            _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
            return;
        }
    }

    #endregion UsrPrmNode
}
