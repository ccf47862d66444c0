/*
 * Wraps one mapping type in a serializable object. The internal constructor stores the result of
 * Clone() rather than the instance passed in. The private MappingTypeForSerialize property exposes
 * that same field to the serialization and duplication attributes. MappingType gives read-only
 * access to it. With the parameterless constructor, the field stays null until serialization
 * assigns it.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    #region DataSourceMappingTypeInformation

    [TypeGuid("{D0F2010E-EE85-4B02-BFCF-2FE6F35CE24D}")]
    [StorageVersion("3.5.10.0")]
    public class DataSourceMappingTypeInformation : GenericObject2
    {
        IMappingTypeBase _mappingType;

        [DefaultSerialization("MappingType")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Duplicate)]
        private Object MappingTypeForSerialize
        {
            get { return _mappingType; }
            // The cast throws InvalidCastException if the assigned value does not implement
            // IMappingTypeBase; a null value is stored as null.
            set { _mappingType = (IMappingTypeBase)value; }
        }

        /// <summary>
        /// Constructor just used for serialization
        /// </summary>
        public DataSourceMappingTypeInformation()
        {
        }
        
        /// <summary>
        /// Initializes the information with a copy of the given mapping type
        /// </summary>
        /// <param name="mappingTypeToEdit"></param>
        internal DataSourceMappingTypeInformation(IMappingTypeBase mappingTypeToEdit)
        {
            // Throws InvalidCastException if the argument is not ICloneable, and
            // NullReferenceException if it is null.
            _mappingType = (IMappingTypeBase)((ICloneable)(mappingTypeToEdit)).Clone();
        }

        /// <summary>
        /// Get the mapping type
        /// </summary>
        public IMappingTypeBase MappingType
        {
            get
            {
                return _mappingType;
            }
        }
    }
    #endregion // DataSourceMappingTypeInformation
}
