/*
 * Clipboard payloads for the data source editor: one carries mapping instance entries together
 * with the editor page they came from, the other carries mapping type entries. Each payload
 * returns a fixed KeyWord string and keeps its entries in a list that is marked for serialization.
 * The internal constructors fill that list from a caller's collection, and StoredInfo hands the
 * list back as a read-only view. Each instance entry stores a clone of the given mapping instance,
 * not the passed object, together with an update-by-default path and flag.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    [TypeGuid("{58457EFC-213B-411E-8651-0BB4F348A4E8}")]
    [StorageVersion("3.5.10.0")]
    public class ClipboardDataMappingInstance : GenericObject2, IClipboardData
    {
        #region "Constant Decls"

        /// <summary>
        /// KeyWord returns this constant, and the mapping type payload returns a different one, so
        /// the two payload kinds can be told apart.
        /// </summary>
        public const string ConstKeyWord = "DataSourceDataMappingInstance";

        #endregion

        #region "Member Decls"

        /// <summary>
        /// Add stores each entry by reference, so the payload shares the entry objects with the
        /// collection passed to the constructor.
        /// </summary>
        [DefaultSerialization("MappingInstanceInfos")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private System.Collections.Generic.List<DataSourceMappingInstanceInformation> _lstStoredInfo = new System.Collections.Generic.List<DataSourceMappingInstanceInformation>();

        /// <summary>
        /// The parameterless constructor leaves this default in place.
        /// </summary>
        private DataSourceEditorPageType _pageType = DataSourceEditorPageType.TopLevelInstances;

        #endregion

        #region "Constructor"

        public ClipboardDataMappingInstance()
        {
        }

        #endregion

        #region "Serialization Properties"

        [DefaultSerialization("DataSourceEditorPageType")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private object DataSourceEditorPageTypeForSerialize
        {
            // The page type is stored as an int, and the setter casts the stored object back to
            // the enum.
            get { return (int)_pageType; }
            set { _pageType = (DataSourceEditorPageType)value; }
        }

        #endregion

        #region "Functions"

        internal ClipboardDataMappingInstance(
            System.Collections.Generic.ICollection<DataSourceMappingInstanceInformation> mappingInstancesToStore,
            DataSourceEditorPageType pageType)
        {
            // A null collection throws before anything is stored, while an empty collection gives
            // an empty list.
            if (null == mappingInstancesToStore)
            {
                throw new ArgumentNullException("mappingInstancesToStore");
            }

            // Entries are copied one at a time in enumeration order, and duplicates and null
            // entries are kept.
            foreach (DataSourceMappingInstanceInformation mii in mappingInstancesToStore)
            {
                _lstStoredInfo.Add(mii);
            }

            _pageType = pageType;
        }

        #endregion

        #region "Properties"

        public System.Collections.Generic.ICollection<DataSourceMappingInstanceInformation> StoredInfo
        {
            get
            {
                // AsReadOnly wraps the list without copying it, so callers cannot add or remove
                // entries but still see the same entry objects.
                return _lstStoredInfo.AsReadOnly();
            }
        }

        public string KeyWord
        {
            get { return ConstKeyWord; }
        }

        internal DataSourceEditorPageType PageType
        {
            get { return _pageType; }
        }

        #endregion
    }

    [TypeGuid("{E526CE57-9654-4221-AFCD-AA8403AB0F6A}")]
    [StorageVersion("3.5.10.0")]
    public class ClipboardDataMappingType : GenericObject2, IClipboardData
    {
        #region "Constant Decls"

        public const string ConstKeyWord = "DataSourceDataMappingType";

        #endregion

        #region "Member Decls"

        [DefaultSerialization("MappingTypeInfos")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private System.Collections.Generic.List<DataSourceMappingTypeInformation> _lstStoredInfo = new System.Collections.Generic.List<DataSourceMappingTypeInformation>();
        #endregion

        #region "Constructor"

        public ClipboardDataMappingType()
        {
        }

        #endregion

        #region "Functions"

        internal ClipboardDataMappingType(
            System.Collections.Generic.ICollection<DataSourceMappingTypeInformation> mappingTypesToStore)
        {
            // The same null rule applies here, and an empty collection gives an empty payload.
            if (null == mappingTypesToStore)
            {
                throw new ArgumentNullException("mappingTypesToStore");
            }
            foreach(DataSourceMappingTypeInformation mti in mappingTypesToStore)
            {
                _lstStoredInfo.Add(mti);
            }
        }

        #endregion

        #region "Properties"

        public System.Collections.Generic.ICollection<DataSourceMappingTypeInformation> StoredInfo
        {
            get
            {
                // This returns a read-only view over the live list, not a snapshot.
                return _lstStoredInfo.AsReadOnly();
            }
        }


        public string KeyWord
        {
            get { return ConstKeyWord; }
        }

        #endregion
    }

    [TypeGuid("{EBBE614F-32A1-492E-933C-F7D6A49A9C66}")]
    [StorageVersion("3.5.10.0")]
    public class DataSourceMappingInstanceInformation:GenericObject2
    {
        /// <summary>
        /// This field has no serialization attribute of its own and is stored through
        /// MappingInstanceForSerialize.
        /// </summary>
        private IMappingInstanceBase _mappingInstance;

        /// <summary>
        /// These two fields carry a newer storage version than the class, with declared defaults of
        /// null and false.
        /// </summary>
        [DefaultSerialization("UpdateByDefaultPath")]
        [StorageVersion("3.5.12.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private string _stUpdateByDefaultPath;

        [DefaultSerialization("UpdateByDefault")]
        [StorageVersion("3.5.12.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private bool _bUpdateByDefault;

        public DataSourceMappingInstanceInformation() { }

        internal DataSourceMappingInstanceInformation(IMappingInstanceBase mappingInstanceToEdit, string stUpdateByDefaultPath, bool bUpdateByDefault)
        {
            // A null instance leaves the field null, and only the path and flag are set.
            if (null != mappingInstanceToEdit)
            {
                // The instance must implement ICloneable, or this cast throws
                // InvalidCastException.
                _mappingInstance = (IMappingInstanceBase)((ICloneable)mappingInstanceToEdit).Clone();
            }
            _stUpdateByDefaultPath = stUpdateByDefaultPath;
            _bUpdateByDefault = bUpdateByDefault;
        }

        [DefaultSerialization("MappingInstance")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        private object MappingInstanceForSerialize
        {
            get { return _mappingInstance; }
            // Assigning an object that is not an IMappingInstanceBase throws InvalidCastException.
            set { _mappingInstance = (IMappingInstanceBase)value; }
        }
        public IMappingInstanceBase MappingInstance
        {
            get { return _mappingInstance; }
        }
        public string UpdateByDefaultPath
        {
            get { return _stUpdateByDefaultPath; }
        }
        public bool UpdateByDefault
        {
            get { return _bUpdateByDefault; }
        }
    }

}
