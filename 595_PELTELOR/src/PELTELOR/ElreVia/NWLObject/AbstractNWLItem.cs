using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Framework for NWL items
    /// </summary>
    public abstract class AbstractNWLItem : GenericObject2, INWLItem, IModification2, ISafetyNWLItem
    {
        /// <summary>
        /// -1 means no id is assigned. BoxTreeOperand.ClearID resets items to this value.
        /// </summary>
        [DefaultSerialization("Id")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(-1L)]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields", Justification = "Cannot be changed due to storage version compatibility")]
        protected long _id = -1;


        #region INWLItem Members
        /// <summary>
        /// installation unique identification of item
        /// </summary>
        public long Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        #endregion
        #region IModification2 Members
        /// <summary>
        /// The change-tracking markers below carry no storage attributes, so they are not persisted
        /// and start false on every new instance.
        /// </summary>
        private bool _bAdded = false;
        public bool Added
        {
            get
            {
                return _bAdded;
            }
            set
            {
                _bAdded = value;
            }
        }
        private bool _bDeleted = false;
        public bool Deleted
        {
            get
            {
                return _bDeleted;
            }
            set
            {
                _bDeleted = value;
            }
        }
        private bool _bChanged = false;
        /// <summary>
        /// true, if the operand (one operand of a tuple of operands) is changed
        /// </summary>
        public bool Changed
        {
            get
            {
                return _bChanged;
            }
            set
            {
                _bChanged = value;
            }
        }
        private bool _bAccepted = false;
        /// <summary>
        /// true, if the operand is accepted
        /// </summary>
        public bool Accepted
        {
            get
            {
                return _bAccepted;
            }
            set
            {
                _bAccepted = value;
            }
        }
        private bool _bDeletedAfter = false;
        /// <summary>
        /// true, if one or more operands are deleted after this operand
        /// </summary>
        public bool DeletedAfter
        {
            get
            {
                return _bDeletedAfter;
            }
            set
            {
                _bDeletedAfter = value;
            }
        }
        private bool _bDeletedBefore = false;
        /// <summary>
        /// true, if one or more operands are deleted before this operand
        /// </summary>
        public bool DeletedBefore
        {
            get
            {
                return _bDeletedBefore;
            }
            set
            {
                _bDeletedBefore = value;
            }
        }
        private bool _bInserted = false;
        /// <summary>
        /// true, if one or more operands are inserted
        /// </summary>
        public bool Inserted
        {
            get
            {
                return _bInserted;
            }
            set
            {
                _bInserted = value;
            }
        }
        bool _bChangedContents = false;
        /// <summary>
        /// true, if operands were changed in content
        /// </summary>
        public bool ChangedContents
        {
            get
            {
                return _bChangedContents;
            }
            set
            {
                _bChangedContents = value;
            }
        }
        #endregion
        #region ISafetyNWLItem Members
        /// <summary>
        /// Is this operand a 'safe' operand?
        /// Safe operands should be shown in different color in the network and their type is fixed to SAFEBOOL
        /// </summary>
        public bool Safe { get; set; }
        #endregion
    }
}
