/*
 * Holds one row of a safety variable declaration table: scope, name, type, initial value, comment,
 * an out-commented flag and a numeric Id, each stored in a serialized field that is copied on
 * duplication. The constructor and the Type setter upper-case a type that SafetyTypes.IsBaseType
 * accepts. A null initial value is replaced by SafetyTypes.GetDefaultValue for the stored type.
 * GetColumnContents exposes five of these values in display-column order.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Engine;

namespace PELTELOR.ElreVia.Safety.VarDecl
{
    [TypeGuid("{E733C172-85EF-4C70-8BE7-0E7205399FCD}")]
    [StorageVersion("3.4.4.70")]
    public class SafetyDeclarationTableEntry : GenericObject2, ISafetyDeclarationTableEntry, ISafetyTableEntry
    {
        /// <summary>
        /// Starts at -1 and keeps that value until Id is set.
        /// </summary>
        [DefaultSerialization("IdLong"), StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private long _lId = -1;

        [DefaultSerialization("ScopeString"), StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stScope = string.Empty;
        [DefaultSerialization("NameString"), StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stName = string.Empty;
        [DefaultSerialization("TypeString"), StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stType = string.Empty;
        [DefaultSerialization("InitialValueString"), StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stInitialValue = string.Empty;
        [DefaultSerialization("CommentString"), StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stComment = string.Empty;
        [DefaultSerialization("OutCommentedBool"), StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _bOutCommented = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyDeclarationTableEntry"/> class.
        /// </summary>
        public SafetyDeclarationTableEntry()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyDeclarationTableEntry"/> class.
        /// </summary>
        public SafetyDeclarationTableEntry(string stScope, string stName, string stType, string stInitialValue, string stComment, bool bOutCommented)
        {
            _stScope = stScope;
            _stName = stName;
            // The type is normalized before the next line, so the default value is looked up for
            // the stored form; for instance, "bool" would be stored and defaulted as "BOOL" if
            // IsBaseType accepts it.
            _stType = SafetyTypes.IsBaseType(stType) ? stType.ToUpperInvariant() : stType;
            // Only null triggers the default; an empty string is kept as given.
            _stInitialValue = stInitialValue == null ? SafetyTypes.GetDefaultValue(_stType) : stInitialValue;
            _stComment = stComment;
            _bOutCommented = bOutCommented;
        }

        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                _stName = value;
            }
        }

        public string Type
        {
            get
            {
                return _stType;
            }
            set
            {
                // Changing the type does not recompute InitialValue, so a value set for the old
                // type stays.
                _stType = SafetyTypes.IsBaseType(value) ? value.ToUpperInvariant() : value;
            }
        }

        public string Scope
        {
            get
            {
                return _stScope;
            }
            set
            {
                _stScope = value;
            }
        }

        public string InitialValue
        {
            get
            {
                return _stInitialValue;
            }
            set
            {
                // The default comes from the type stored at the time of this call.
                _stInitialValue = value == null ? SafetyTypes.GetDefaultValue(_stType) : value;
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

        public bool OutCommented
        {
            get
            {
                return _bOutCommented;
            }
            set
            {
                _bOutCommented = value;
            }
        }

        public long Id
        {
            get
            {
                return _lId;
            }
            set
            {
                _lId = value;
            }
        }
        #region ISafetyTableEntry Members

        /// <summary>
        /// Returns scope, name, type, initial value and comment in that order, without the
        /// out-commented flag or Id; the method is virtual, so a derived entry can supply its own
        /// columns.
        /// </summary>
        public virtual string[] GetColumnContents()
        {
            return new string[] { _stScope, _stName, _stType, _stInitialValue, _stComment };
        }

        #endregion
    }

}
