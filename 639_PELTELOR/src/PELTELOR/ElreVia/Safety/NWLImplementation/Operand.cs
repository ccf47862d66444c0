/*
 * Holds one NWL operand: its expression text, normalized type name, comments, flag set and several
 * boolean markers, persisted through the serialization attributes on the fields. Operand joins
 * visitor traversal through Accept. BoxTreeOperand wraps a single Operand as a leaf of a box tree,
 * forwards its Flags and calls the operand callback of a tree visitor. The symbol comment and the
 * address are kept twice: the serialized fields hold fixed strings, while TheSymbolComment and
 * TheAddress hold the values callers assign.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    #region Operand

    [TypeGuid("{834C5BC2-815C-439b-9342-FBD54D781713}")]
    [StorageVersion("3.4.4.70")]
    class Operand : AbstractNWLItem, IOperand5, ISafetyOperand
    {
        [DefaultSerialization("Operand")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stOperand="???";

        [DefaultSerialization("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stType = "";

        [DefaultSerialization("Comment")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stComment = "";

        [DefaultSerialization("SymbolComment")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stSymbolComment = "";

        [DefaultSerialization("Address")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stAddress = "";

        [DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.TypeDuplication)]
        private Flags _flags=new Flags();

        [DefaultSerialization("LValue")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _bIsLValue = false;

        [DefaultSerialization("Boolean")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _bBoolean = false;

        /// <summary>
        /// Merker, ob der Operand eine Instanz darstellt
        /// </summary>
        [DefaultSerialization("IsInstance")]
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue(false)]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _bIsInstance = false;

        /// <summary>
        /// Internal property for empty pins.
        /// Pins that have borrowed their type from the other pin.
        /// </summary>
        [DefaultSerialization("EmptyPin")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.TypeDuplication)]
        private bool _bEmptyPin = false;


        public Operand()
            : base()
        {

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

        public string Type
        {
            get
            {
                // Maps "BIT" to "BOOL" and "SAFEBIT" to "SAFEBOOL" both on write and again on
                // read, so a value loaded straight into the field still comes out normalized. Any
                // other name passes through unchanged.
                return _stType == "BIT" ? "BOOL" :
                       _stType == "SAFEBIT" ? "SAFEBOOL" :
                       _stType;
            }
            set
            {
                _stType = value == "BIT" ? "BOOL" :
                          value == "SAFEBIT" ? "SAFEBOOL" :
                          value;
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
                // The getter overwrites the field with a fixed string before returning it, and the
                // setter discards its argument the same way. A caller's symbol comment is kept
                // only in TheSymbolComment.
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
                // Same pattern as SymbolComment: the stored and returned address is always this
                // fixed string, and the caller's value lives in TheAddress.
                _stAddress = "Constant_Address_Serialization_Value";
                return _stAddress;
            }
            set
            {
                _stAddress = "Constant_Address_Serialization_Value";
            }
        }

        public IFlags Flags
        {
            get
            {
                // Returns the owned Flags instance itself, so changes made through the interface
                // stay with this operand.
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


        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "AvoidReservedWords")]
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

        #endregion

        #region INWLItem Members

        public void Accept(INWLItemVisitor visitor)
        {
            // Double dispatch: the visitor's overload for Operand receives this object.
            visitor.Visit(this);
        }

        #endregion

        #region ISafetyOperand Members

        /// <summary>
        /// Attribut, ob der Operand eine Instanz darstelle
        /// </summary>
        public bool IsInstance
        {
            get { return _bIsInstance; }
            set { _bIsInstance = value;}
        }

        /// <summary>
        /// Gets or sets the symbol comment.
        /// </summary>
        /// <value>The symbol comment.</value>
        public string TheSymbolComment
        {
            // Auto-property with no serialization attributes, kept apart from the symbol comment
            // field, and null until assigned.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public string TheAddress
        {
            // Auto-property with no serialization attributes, kept apart from the address field,
            // and null until assigned.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [empty pin].
        /// </summary>
        /// <value><c>true</c> if [empty pin]; otherwise, <c>false</c>.</value>
        public bool EmptyPin
        {
            get { return _bEmptyPin; }
            set { _bEmptyPin = value; }
        }
    #endregion
    }
    #endregion

    #region IBoxTreeOperand
    [TypeGuid("{C40C8C53-D061-4611-B830-313A150F6368}")]
    [StorageVersion("3.4.4.70")]
    class BoxTreeOperand : AbstractNWLItem, IBoxTreeOperand
    {
        [DefaultSerialization("Operand")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.TypeDuplication)]
        private Operand _operand = new Operand();

        public BoxTreeOperand() : base() {}

        #region IBoxTreeOperand Members

        public IOperand Operand
        {
            get { return _operand; }
        }

        #endregion

        #region IFlags Members

        public IFlags Flags
        {
            // Delegates to the wrapped operand, so the wrapper and the operand share one Flags
            // object.
            get { return _operand.Flags; }
        }
        #endregion

        #region IBoxTree Members

        public bool IsOperand()
        {
            // Always true, because this node type only ever holds an operand.
            return true;
        }

        public void Visit(IBoxTreeVisitor ibtv)
        {
            ibtv.VisitOperand(this);
        }

        public void ClearID()
        {
            // Sets the id of the wrapper and the id of its wrapped operand to -1 together.
            this.Id = -1;
            this.Operand.Id = -1;
        }

        /// <summary>
        /// Does nothing: an operand leaf takes no input trees, so any index and tree passed in are
        /// ignored.
        /// </summary>
        public void SetInputTree(int iIndex, IBoxTree ibtTree)
        {
        }

        #endregion
    }
    #endregion
}
