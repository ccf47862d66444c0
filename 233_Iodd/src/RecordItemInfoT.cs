using System.Globalization;

namespace Iodd
{
    /// <summary>
    /// Iodd1.1.3 additional information for RecordItems.
    /// </summary>
    public class RecordItemInfoT : ElementT
    {
        /// <summary>
        /// Constant value that represents the XML element
        /// e.g.&lt;RecordItemInfo>
        /// </summary>
        public const string ConstRecordItemInfo = "RecordItemInfo";

        /// <summary>
        /// Constant value for the XML element
        /// </summary>
        public const string ConstSubIndex = "subindex";

        /// <summary>
        /// Constant value of the XML element
        /// </summary>
        public const string ConstDefaultValue = "defaultValue";

        /// <summary>
        /// Constant value of the XML element
        /// </summary>
        public const string ConstModifiesOtherVariables = "modifiesOtherVariables";

        /// <summary>
        /// Constant value of the XML element
        /// </summary>
        public const string ConstExcludedFromDataStorage = "excludedFromDataStorage";

        /// <summary>
        /// Constructor to create an instance of RecordItemInfoT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public RecordItemInfoT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public override string ElementName
        {
            get
            {
                // Falls back to the default element name when none was set at construction.
                return _elementName ?? ConstRecordItemInfo;
            }
        }

        /// <summary>
        /// When this element is used,
        /// it indicates which item of a record (Constant index)the description is related to.
        ///
        /// </summary>
        public byte SubIndex
        {
            get
            {
                string value = GetAttributeValue(ConstSubIndex);
                // Missing subindex reads as 0; values above 255 throw.
                return (value != null) ? byte.Parse(value) : default(byte);
            }
            // Written with invariant culture so the number format stays the same on every machine.
            set { AddAttribute(ConstSubIndex, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// This attribute describes the initial or default
        /// content and functional value of the record item. In case of a device replacement and
        /// the configuration in Configuration state the default value should be written into the
        /// device. This attribute is used by the user interface of a master unit to verify
        /// deviations between default item and element.
        /// </summary>
        public string DefaultValue
        {
            get { return GetAttributeValue(ConstDefaultValue); }
            set { AddAttribute(ConstDefaultValue, value); }
        }

        /// <summary>
        /// The value of this attribute shall be set to true, if the writing of an item of the Constant index
        /// modifies one or multiple other items of same Constant index.
        /// </summary>
        public bool ModifiesOtherVariables
        {
            get
            {
                string value = GetAttributeValue(ConstModifiesOtherVariables);
                // Missing attribute reads as false; text other than "true" or "false" throws.
                return value != null && bool.Parse(value);
            }
            set
            {
                AddAttribute(ConstModifiesOtherVariables, value ? "true" : "false");
            }
        }

        /// <summary>
        /// If Excluded from data storage is set to true, the related item or data object shall
        /// not changes the save behavior for this item or data.
        /// If the value is "true";the item shall be excluded from the data storage state-machine.
        /// If the value is "false"; parameter shall be included in the data storage state-machine.
        /// If this element is not available the default value shall be "false",
        /// </summary>
        public bool ExcludedFromDataStorage
        {
            get
            {
                string value = GetAttributeValue(ConstExcludedFromDataStorage);
                // Missing attribute reads as false, matching the stated default.
                return value != null && bool.Parse(value);
            }
            set
            {
                // Stores "true" or "false" as lower case schema booleans, which bool.Parse reads back.
                AddAttribute(ConstExcludedFromDataStorage, value ? "true" : "false");
            }
        }
    }
}
