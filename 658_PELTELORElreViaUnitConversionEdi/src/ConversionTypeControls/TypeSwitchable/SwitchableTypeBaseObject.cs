/*
 * Serializable entry of a switchable conversion, holding a referenced conversion name, a switch
 * condition and an entry id. Each field is stored under its own name through the storage
 * attributes, and each is copied by value on duplication. The parameterless constructor leaves the
 * id at -1 and both strings unset.
 */
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls.TypeSwitchable
{
    [TypeGuid("{9DA0AC87-C8DD-4BAE-BE9C-9A21B95EFD8F}")]
    [StorageVersion("3.5.4.0")]
    public class SwitchableTypeBaseObject : GenericObject2, ISwitchableTypeEntry
    {
        public SwitchableTypeBaseObject()
        { }

        public SwitchableTypeBaseObject(string RefConvName, string SwitchCondVal,int index)
        {
            Initialize(RefConvName, SwitchCondVal, index);
        }

        /// <summary>
        /// Returns the instance so it can be chained. It writes the fields directly, so it is not
        /// bound by the empty-name check in the property setter.
        /// </summary>
        SwitchableTypeBaseObject Initialize(string RefConvName, string SwitchCondVal, int index)
        {
            this._RefConversionName = RefConvName;
            this._SwitchConditionValue = SwitchCondVal;
            this._EntryId = index;
            return this;
        }

        #region ISwitchableTypeEntry Members

        #region private members
        [DefaultSerialization("RefConversionName")]
        [StorageVersion("3.5.4.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        string _RefConversionName;

        [DefaultSerialization("SwitchConditionValue")]
        [StorageVersion("3.5.4.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        string _SwitchConditionValue;

        [DefaultSerialization("EntryId")]
        [StorageVersion("3.5.4.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        int _EntryId = -1;
        #endregion

        public int EntryId
        {
            get { return this._EntryId; }
            set { this._EntryId = value; }
        }

        public string RefConversionName
        {
            get
            {
                return this._RefConversionName;
            }
            set
            {
                // An empty string is ignored and the old name is kept, while null is accepted. For
                // example, setting "" after "Temp" leaves "Temp".
                if (value != string.Empty)
                    this._RefConversionName = value;
            }
        }

        public string SwitchConditionValue
        {
            get
            {
                return this._SwitchConditionValue;
            }
            set
            {
                this._SwitchConditionValue = value;
            }
        }

        #endregion
    }
}
