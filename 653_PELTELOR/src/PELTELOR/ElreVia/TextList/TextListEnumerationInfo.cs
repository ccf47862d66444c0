using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;



#pragma warning disable
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Stores information for a text lists enumeration to help us creating/editing a text lists enumeration.</summary>
    /// <remarks>Usually the engine automagically handles this class when a TextListEnumerationObject gets serialized.</remarks>

    [StorageVersion("3.5.9.0")]
    [TypeGuid("{DAC349F5-1AA4-42ED-9997-BD76E930A734}")]
    public class TextListEnumerationInfo : GenericObject2, ITextListEnumerationInfo2, ITextListEnumerationInfo
    {

        /// <summary>
        /// Field names in DefaultSerialization are storage keys; renaming them breaks loading of
        /// saved projects.
        /// </summary>
        [DefaultSerialization("TextListEnumerationName")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _name;

        [DefaultSerialization("TextListEnumerationType")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        IType _type;

        [DefaultSerialization("TextListEnumerationUseAsEnum")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _useAsEnum;
        
        /// <summary>
        /// Added in a later storage version; projects stored earlier load with false.
        /// </summary>
        [DefaultSerialization("TextListEnumerationForTable")]
        [StorageVersion("3.5.13.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bForTable;
        
        /// <summary>
        /// Added with the table flag; earlier projects load with null, so TextlistName may be null.
        /// </summary>
        [DefaultSerialization("TextListEnumerationTextlistName")]
        [StorageVersion("3.5.13.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _sTextlistName;
        

        /// <summary>Empty constructor. Configure class members some other way.</summary>
        public TextListEnumerationInfo()
        {
        }

        /// <summary>Constructor.</summary>
        /// <param name="name">Name of the enumeration in the meta object.</param>
        /// <param name="type">Points to enumeration in the data structur that is attached to this textlists enumeration meta object, that is on which this info class is attached to.</param>
        public TextListEnumerationInfo(string name, IType type)
        {
            _name = name;
            _type = type;
        }

        /// <summary>Initializes the info for every enum that will be converted and is therefore not for the table.</summary>
        /// <param name="name">Name of the enumeration in the meta object.</param>
        /// <param name="type">Points to enumeration in the data structur that is attached to this textlists enumeration meta object, that is on which this info class is attached to.</param>
        public void Initialize(string name, IType type)
        {
            // Passing false leaves TextlistName unchanged from any earlier value.
            Initialize(name, type, false);
        }

        /// <summary>Pointer to the enumeration (<see cref="IEnumType"/>) in the data structur of the text list.</summary>
        public IType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>Name of the enumeration in the meta object that is described by this info class.</summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>Flag that determines if the enumeration can be used in projects in a normal fashion, i.e. without the utilization of textlist functions and textlist variables.</summary>
        public bool UseAsNormalEnum
        {
            get
            {
                return _useAsEnum;
            }
            set
            {
                _useAsEnum = value;
            }
        }

        /// <summary>Initializes the info for every enum that will be converted. Needed when an enum for a table will be added because of the _bForTable flag.</summary>
        /// <param name="name">Name of the enumeration in the meta object.</param>
        /// <param name="type">Points to enumeration in the data structur that is attached to this textlists enumeration meta object, that is on which this info class is attached to.</param>
        /// <param name="bForTable">Flag to mark that this info is used for a table.</param>
        public void Initialize(string name, IType type, bool bForTable)
        {
            _name = name;
            _type = type;
            _bForTable = bForTable;
            // The text-list name is the last space-separated word of the type's string form, e.g.
            // "ENUM MyList" gives "MyList". A type text without spaces yields the whole text.
            if (_bForTable)
            {
                // _type must not be null here when bForTable is true.
                string[] seperator = (_type.ToString() as string).Split(new char[] { ' '});
                _sTextlistName = seperator[seperator.Length - 1];
            }

        }

        /// <summary>Gets a flag, that determines if the info class is used for a table.</summary>
        public bool IsForTableElement
        {
            get { return _bForTable; }
        }

        /// <summary>Gets the name of the textlist, if the default textlist is an inconsistent textlist and should be stored if this converted textlist enumeration is used in a table.</summary>
        public string TextlistName
        {
            get { return _sTextlistName; }
        }

        /// <summary>Gets a string representation of this info, just for debugging purpose.</summary>
        /// <returns>String representaion of this class.</returns>
        public override string ToString()
        {
            // Throws when _type is null.
            return string.Format("Name:{0} TextlistName:{1} Type:{2} IsForTableElement:{3} UseAsNormalEnum:{4}", _name, _sTextlistName, _type.ToString(), _bForTable, _useAsEnum);
        }
    }
}
#pragma warning restore
