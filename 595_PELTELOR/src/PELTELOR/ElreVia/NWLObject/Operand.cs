/*
 * Models one operand of a network: its expression text, data type, comment, flags and a few
 * Boolean markers, each field marked for storage and duplication. Constructors chain so that null
 * arguments become empty strings or a fresh Flags, and the type getter and setter normalise the
 * BIT spellings to BOOL spellings. Flags is cloned on duplication while the other fields copy by
 * value, and ToString prefixes the expression with its flag symbols.
 */
using System;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{C9B2F165-48A2-4a45-8326-3952D8A3D708}")]
    [StorageVersion("3.3.0.0")]
    [DebuggerDisplay("{ToString(),nq}")]
    public class Operand : AbstractNWLItem, IOperand5
    {
        /// <summary>
        /// The "???" placeholder is kept only by the parameterless constructor; the other
        /// constructors replace it.
        /// </summary>
        [DefaultSerialization("Operand")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stOperand = "???";

        [DefaultSerialization("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stType = "";

        [DefaultSerialization("Comment")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stComment = ""; //no default->empty

        [DefaultSerialization("SymbolComment")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stSymbolComment = "";

        [DefaultSerialization("Address")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stAddress = "";

        /// <summary>
        /// Owned instance, cloned when the operand is duplicated, so copies do not share flag
        /// state.
        /// </summary>
        [DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private Flags _flags = new Flags();

        [DefaultSerialization("LValue")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bIsLValue = false;

        /// <summary>
        /// Read by BoxTreeOperand.ToString to choose between the bar form and the question-mark
        /// form.
        /// </summary>
        [DefaultSerialization("Boolean")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bBoolean = false;

        [DefaultSerialization("IsInstance")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(false)]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bIsInstance = false;

        public Operand()
        {
        }

        /// <summary>
        /// A null expression becomes an empty string instead of keeping the "???" placeholder.
        /// </summary>
        public Operand(string operandExpression)
            : this()
        {
            _stOperand = operandExpression ?? string.Empty;
        }

        public Operand(string operandExpression, string type)
            : this(operandExpression)
        {
            _stType = type ?? string.Empty;
        }

        /// <summary>
        /// A null flags argument gets a fresh Flags, so Flags is not null after this constructor.
        /// </summary>
        public Operand(string operandExpression, string type, Flags flags)
            : this(operandExpression, type)
        {
            _flags = flags ?? new Flags();
        }

        #region IOperand Members
        public string OperandExpr
        {
            get
            {
                return _stOperand;
            }
            set
            {
                _stOperand = value;
            }
        }

        /// <summary>
        /// Maps BIT to BOOL and SAFEBIT to SAFEBOOL on both read and write; the read mapping also
        /// covers a raw spelling loaded straight into the field. Matching is exact and
        /// case-sensitive, so "bit" is stored as given.
        /// </summary>
        public string Type
        {
            get
            {
                if (_stType == "BIT")
                {
                    return "BOOL";
                }
                if (_stType == "SAFEBIT")
                {
                    return "SAFEBOOL";
                }
                return _stType;
            }
            set
            {
                if (value == "BIT")
                {
                    _stType = "BOOL";
                    return;
                }
                if (value == "SAFEBIT")
                {
                    _stType = "SAFEBOOL";
                    return;
                }
                _stType = value;
            }
        }

        public string Comment
        {
            get
            {
                return _stComment;
            }
            set
            {
                _stComment = value;
            }
        }

        public string SymbolComment
        {
            get
            {
                _stSymbolComment = "Constant_SymbolComment_Serialization_Value";
                return _stSymbolComment;
            }
            set
            {
                _stSymbolComment = "Constant_SymbolComment_Serialization_Value";
            }
        }

        public string Address
        {
            get
            {
                _stAddress = "Constant_Address_Serialization_Value";
                return _stAddress;
            }
            set
            {
                _stAddress = "Constant_Address_Serialization_Value";
            }
        }

        /// <summary>
        /// Read-only reference to the owned Flags; callers change flags by mutating the returned
        /// object, e.g. through CopyFrom or Modifier.
        /// </summary>
        public IFlags Flags
        {
            get
            {
                return _flags;
            }
        }

        public bool IsLValue
        {
            get
            {
                return _bIsLValue;
            }
            set
            {
                _bIsLValue = value;
            }
        }

        [SuppressMessage("AP.Naming", "AvoidReservedWords", Justification = "Required by interface")]
        public bool Boolean
        {
            get
            {
                return _bBoolean;
            }
            set
            {
                _bBoolean = value;
            }
        }

        /// <summary>
        /// The cast to IOperand selects the visitor's IOperand overload.
        /// </summary>
        public void Accept(INWLItemVisitor visitor)
        {
            visitor.Visit((IOperand)this);
        }

        /// <summary>
        /// Stored under IsInstance and, unlike the other fields, marked ignorable for storage.
        /// </summary>
        public bool IsInstance
        {
            get
            {
                return _bIsInstance;
            }
            set
            {
                _bIsInstance = value;
            }
        }
        #endregion
        #region IOperand5 Members
        /// <summary>
        /// Plain auto-properties with no storage attributes, separate from the SymbolComment and
        /// Address fields.
        /// </summary>
        public string TheSymbolComment { get; set; }

        public string TheAddress { get; set; }
        #endregion
        /// <summary>
        /// Flag symbols come first, e.g. Negation with a rising edge on xStart gives "!&gt;xStart".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}{1}", Flags, OperandExpr);
        }
    }
}
