using System;

namespace Iodd.Abstractions
{
    /// <summary>
    /// IO-Link variable item description class.
    /// </summary>
    public class VariableItemDescription
    {
        /// <summary>
        /// Enum for encoding of strings like "us-ascii" or "UTF-8".
        /// </summary>
        public enum StringEncoding
        {
            /// <summary>
            /// UTF-8 encoding
            /// </summary>
            Utf8,

            /// <summary>
            /// Simple ASCII encoding, chars up to 0x7F are being used.
            /// </summary>
            UsAscii,

            // Names other parts read the encodings under.
            UTF8 = Utf8,
            ASCII = UsAscii,
            Ascii = UsAscii
        }

        /// <summary>
        /// Enumeration of variable item data types. Note that array and records do not have a data type, since they are
        /// handled by the variable object.
        /// </summary>
        public enum VariableItemDataType
        {
            /// <summary>
            /// Boolean data type: 0 or 1.
            /// </summary>
            Boolean,

            /// <summary>
            /// Unsigned integer data type.
            /// </summary>
            UInteger,

            /// <summary>
            /// Signed integer data type.
            /// </summary>
            Integer,

            /// <summary>
            /// Floating point date type.
            /// </summary>
            Float32,

            /// <summary>
            /// String data type with potentially variable length, but fix number of bytes.
            /// </summary>
            String,

            /// <summary>
            /// Byte array with fix length (fix number of bytes).
            /// </summary>
            OctetString,

            /// <summary>
            /// Represents a point in time.
            /// </summary>
            Time,

            /// <summary>
            /// Represents time interval.
            /// </summary>
            TimeSpan,

            // Names other parts read the data types under (the IODD datatype names).
            BooleanT = Boolean,
            UIntegerT = UInteger,
            UnsignedInteger = UInteger,
            IntegerT = Integer,
            Float32T = Float32,
            Float = Float32,
            StringT = String,
            OctetStringT = OctetString,
            TimeT = Time,
            TimeSpanT = TimeSpan,

            /// <summary>
            /// Byte array of variable length, up to the bit length
            /// </summary>
            ByteArrayVariable
        }

        /// <summary>
        /// Nullable or plain backing fields let an item hold its own value while the getters decide
        /// whether to use it or the enclosing variable's.
        /// </summary>
        private VariableDescription.AccessRights? accessRights;
        private string defaultValue;
        private string description;
        private StringEncoding? encoding;
        private bool excludedFromDataStorage;
        private int? fixedLength;
        private bool modifiesOtherVariables;
        private string name;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableItemDescription"/> class.
        /// </summary>
        /// <param name="variableDescription">parent variable description</param>
        internal VariableItemDescription(VariableDescription variableDescription)
        {
            // Every item must have an enclosing description, because several getters read through
            // it.
            this.EnclosingVariableDescription = variableDescription ?? throw new ArgumentNullException(nameof(variableDescription));
        }

        /// <summary>
        /// Internal constructor for copying another variable description.
        /// </summary>
        /// <param name="variableDescription">parent variable description</param>
        /// <param name="original">variable description to be copied</param>
        internal VariableItemDescription(VariableDescription variableDescription, VariableItemDescription original)
            : this(variableDescription)
        {
            this.accessRights = original.accessRights;
            this.BitLength = original.BitLength;
            this.BitOffset = original.BitOffset;
            this.DataType = original.DataType;
            this.defaultValue = original.defaultValue;
            this.description = original.description;
            this.encoding = original.encoding;
            this.excludedFromDataStorage = original.excludedFromDataStorage;
            this.fixedLength = original.fixedLength;
            this.modifiesOtherVariables = original.modifiesOtherVariables;
            // Repeats the assignment through the property setter, which writes the same backing
            // field.
            this.ModifiesOtherVariables = this.modifiesOtherVariables;
            this.name = original.name;
            this.SubIndex = original.SubIndex;

            if (original.ValueConstraints != null)
            {
                // Constraints are copied into a new object instead of shared between original and
                // copy.
                this.ValueConstraints = new ValueConstraints(original.ValueConstraints);
            }
        }

        /// <summary>
        /// Gets access to definition for access rights to variable.
        /// </summary>
        public VariableDescription.AccessRights Access
        {
            // With no restriction of its own, an item inherits the access rights of its variable.
            get => this.accessRights ?? this.EnclosingVariableDescription.Access;

            internal set => this.accessRights = value;
        }

        /// <summary>
        /// Gets bit length of variable.
        /// </summary>
        public int BitLength { get; internal set; }

        /// <summary>
        /// Gets bit offset of variable within encompassing structure.
        /// </summary>
        public int BitOffset { get; internal set; }

        /// <summary>
        /// Gets data type of variable.
        /// </summary>
        public VariableItemDataType DataType { get; internal set; }

        /// <summary>
        /// Gets default value of variable as string.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                // For simple variables and arrays the value is per variable, so any value stored
                // on the item is ignored; only record items answer with their own.
                if ((this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Simple) ||
                    (this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Array))
                {
                    return this.EnclosingVariableDescription.DefaultValue;
                }

                return this.defaultValue;
            }

            internal set => this.defaultValue = value;
        }

        /// <summary>
        /// Gets description of the variable. This description is optional.
        /// </summary>
        public string Description
        {
            get
            {
                if (this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Simple)
                {
                    return this.EnclosingVariableDescription.Description;
                }

                // Array items get the variable description tagged with their subindex, e.g. "Range
                // [2]"; with no variable description they fall through to the item's own, normally
                // null.
                if (this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Array &&
                    this.EnclosingVariableDescription.Description != null)
                {
                    return $"{this.EnclosingVariableDescription.Description} [{this.SubIndex}]";
                }

                return this.description;
            }

            internal set => this.description = value;
        }

        /// <summary>
        /// Gets parent variable description.
        /// </summary>
        public VariableDescription EnclosingVariableDescription { get; }

        /// <summary>
        /// Gets encoding type of string element; otherwise null.
        /// </summary>
        public StringEncoding? Encoding
        {
            // Non-string items report null even if an encoding was stored.
            get => this.DataType == VariableItemDataType.String ? this.encoding : null;

            internal set => this.encoding = value;
        }

        /// <summary>
        /// Gets value of flag that indicates if variable has to be excluded from the configuration storage (data storage).
        /// </summary>
        public bool ExcludedFromDataStorage
        {
            get
            {
                // Same rule as DefaultValue: only record items keep their own storage flag.
                if ((this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Simple) ||
                    (this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Array))
                {
                    return this.EnclosingVariableDescription.ExcludedFromDataStorage;
                }

                return this.excludedFromDataStorage;
            }

            internal set => this.excludedFromDataStorage = value;
        }

        /// <summary>
        /// Gets string or array fixed length; otherwise null.
        /// </summary>
        public int? FixedLength
        {
            // Only strings and octet strings report a length in bytes; every other type returns
            // null.
            get => (this.DataType == VariableItemDataType.String) || (this.DataType == VariableItemDataType.OctetString) ? this.fixedLength : null;

            internal set => this.fixedLength = value;
        }

        /// <summary>
        /// Gets value of flag that indicates if variable may affect other variables.
        /// </summary>
        public bool ModifiesOtherVariables
        {
            get
            {
                // Same rule as DefaultValue: only record items keep their own flag.
                if ((this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Simple) ||
                    (this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Array))
                {
                    return this.EnclosingVariableDescription.ModifiesOtherVariables;
                }

                return this.modifiesOtherVariables;
            }

            internal set => this.modifiesOtherVariables = value;
        }

        /// <summary>
        /// Gets variable name, i.e., value of NameText tag.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Simple)
                {
                    return this.EnclosingVariableDescription.Name;
                }

                // Array items are named after their variable plus subindex, e.g. "Range [3]", even
                // when a name was stored.
                if (this.EnclosingVariableDescription.StructureType == VariableDescription.VariableStructureType.Array)
                {
                    return $"{this.EnclosingVariableDescription.Name} [{this.SubIndex}]";
                }

                // A record item without a localized name gets the same "Name [subindex]" form.
                return this.name ?? $"{this.EnclosingVariableDescription.Name} [{this.SubIndex}]";
            }

            internal set => this.name = value;
        }

        /// <summary>
        /// Gets subindex of variable.
        /// </summary>
        public byte SubIndex { get; internal set; }

        /// <summary>
        /// Gets value constraints for variable.
        /// </summary>
        public ValueConstraints ValueConstraints { get; internal set; }
    }
}
