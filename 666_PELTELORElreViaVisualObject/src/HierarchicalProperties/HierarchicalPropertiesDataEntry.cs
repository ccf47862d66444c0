    using System;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using Tobi = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute;

    namespace PELTELOR.ElreVia.VisualObject.HierarchicalProperties
    {

		/// <summary>
        /// Defines a data entry for the information needed for 
        /// the variables and other properties of a visualization object with hierarchical properties.
        /// </summary>
        [Tobi("{36C29C7F-F2B6-44B2-B62F-0A5C394CFBFE}")]
        [StorageVersion("4.2.0.0")]
        public class HierarchicalPropertiesDataEntry : GenericObject2, IHierarchicalPropertiesDataEntry, ICloneable
        {
            #region local var
            /// <summary>
            /// The property type is stored as an int so the serializer writes a plain number;
            /// PropertyType casts it back, and a missing stored value reads as 0.
            /// </summary>
            [DefaultSerialization("HierarchicalPropertiesDataEntryPropertyType"), StorageVersion("4.2.0.0")]
            [StorageDefaultValue(0)]
            [DefaultDuplication(DuplicationMethod.Deep)]
            private int _propertyType;

            /// <summary>
            /// Holds the declared type text as typed; CanonicalVariableType parses it on each read
            /// rather than storing the parsed form.
            /// </summary>
            [DefaultSerialization("HierarchicalPropertiesDataEntryVariableType"), StorageVersion("4.2.0.0")]
            [DefaultDuplication(DuplicationMethod.Deep)]
            private string _variableType;

            /// <summary>
            /// Stored as an int like _propertyType; MappingType converts it, and a missing stored
            /// value reads as 0.
            /// </summary>
            [DefaultSerialization("HierarchicalPropertiesDataEntryMappingType"), StorageVersion("4.2.0.0")]
            [StorageDefaultValue(0)]
            [DefaultDuplication(DuplicationMethod.Deep)]
            private int _mappingType;

            /// <summary>
            /// Kept as the concrete class so deep duplication and serialization see its stored
            /// fields; the GenericValue setter casts any assigned value to this type.
            /// </summary>
            [DefaultSerialization("HierarchicalGenericValue"), StorageVersion("4.2.0.0")]
            [StorageDefaultValue(null)]
            [DefaultDuplication(DuplicationMethod.Deep)]
            private HierarchicalGenericValue _genericValue;
            #endregion

            #region public properties

	        /// <summary>
	        /// Gets/Sets the display name of the property. <c> Specific for an object instance.</c> <br/>
	        /// For e.g. "Grid", "Control", "Items" ...
	        /// </summary>
	        /// <value>The name of the entry.</value>
	        [DefaultSerialization("HierarchicalPropertiesDataEntryName"), StorageVersion("4.2.0.0")]
	        [DefaultDuplication(DuplicationMethod.Deep)]
	        public string Name { get; set; }

	        /// <summary>
	        /// Gets/Sets the textid for the property. It is used as a layer for the localization of the property. <c> Specific for an object instance.</c> <br/>
	        /// For e.g. "IDS_Grid", "IDS_Control", "IDS_Items" ...
	        /// </summary>
	        /// <value>The name of the entry.</value>
	        [DefaultSerialization("HierarchicalPropertiesDataEntryTextId"), StorageVersion("4.2.0.0")]
            [DefaultDuplication(DuplicationMethod.Deep)]
	        public string TextId { get; set; }

	        /// <summary>
	        /// Gets/Sets the variable name of the data entry. <c> Specific for an object instance.</c> <br/>
	        /// For e.g. "Grid", "Control.Desing", "Items" ...
	        /// </summary>
	        /// <value>The name of the variable.</value>
	        [DefaultSerialization("HierarchicalPropertiesDataEntryVariable"), StorageVersion("4.2.0.0")]
	        [DefaultDuplication(DuplicationMethod.Deep)]
	        public string Variable { get; set; }

	        /// <summary>
	        /// Gets or sets the description ID.
	        /// </summary>
	        /// <value>The description ID.</value>
	        [DefaultSerialization("HierarchicalPropertiesDataEntryDescriptionId"), StorageVersion("4.2.0.0")]
	        [DefaultDuplication(DuplicationMethod.Deep)]
	        public string DescriptionId { get; set; }

	        /// <summary>
	        /// Gets the generic value.
	        /// </summary>
	        /// <value>The generic value.</value>
	        public IHierarchicalGenericValue GenericValue
	        {
		        get { return _genericValue; }
				// The cast throws InvalidCastException when another IHierarchicalGenericValue
				// implementation is assigned; null passes through, after which IsEqual throws on
				// this entry.
				set { _genericValue = (HierarchicalGenericValue)value; }
	        }
            #endregion

            #region public constructor

            /// <summary>
            /// Initializes a new instance of the <see cref="HierarchicalPropertiesDataEntry"/> class.
            /// </summary>
            public HierarchicalPropertiesDataEntry()
            {
                // Values that can be overwritten
                Name = "HierarchicalPropertiesDataEntry";
                // Assigned before PropertyType and the strings so the entry never starts with a
                // null value, which IsEqual would dereference.
                GenericValue = new HierarchicalGenericValue();
                TextId = String.Empty;
                DescriptionId = String.Empty;
                PropertyType = PropertyNodeUpdateType.Automatic;
                _variableType = String.Empty;
                Variable = String.Empty;
            }

            #endregion

            #region public properties
            /// <summary>
            /// Gets the canonical variable type.
            /// </summary>
            /// <value>The canonical variable type.</value>
            public string CanonicalVariableType
            {
                get
                {
                    // A new scanner and parser are built on every read, so callers in loops pay
                    // the parse cost each time.
                    IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(_variableType, false, false, false, false);
                    // Create Parser   
                    IParser parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanner);
                    // parse variable type
                    IType type = parser.ParseTypeDeclaration();
                    // Unparsable or empty type text yields an empty string rather than null, so
                    // callers can compare the result directly.
                    if (type != null)
                        return type.ToString();
                    else
                        return string.Empty;
                }
            }

			/// <summary>
			/// Gets/Sets the type of the values entry.
			/// </summary>
			/// <value>The type of the property.</value>
			public PropertyNodeUpdateType PropertyType
			{
				get { return (PropertyNodeUpdateType)_propertyType; }
				set { _propertyType = (int)value; }
			}

			/// <summary>
			/// Gets or sets the type of the mapping.
			/// </summary>
			/// <value>The type of the mapping.</value>
			public MappingType MappingType
			{
				get { return (MappingType)_mappingType; }
				set { _mappingType = (int)value; }
			}

			/// <summary>
			/// Gets/Sets the variable type. <c> It can be an enumeration, a structure or a basic variable type.</c> <br/>
			/// For the enumeration variable type Item_ enumValues would be 'Item_ enumValue1' <br/>
			/// For the structure variable type Item_ structVaraiable would be Item_ variableName_ variableType; <br/>
			/// For basic type variables Item_ basicVariableType
			/// </summary>
			/// <value> For e.g. "INT", "ST_GridItem","e_Input" ...</value>
			public string VariableType
			{
				get { return _variableType; }
				set { _variableType = value; }
			}
            #endregion

            /// <summary>
            /// Determines whether [is equal] [the specified other data entry].
            /// </summary>
            public bool IsEqual(IHierarchicalPropertiesDataEntry otherDataEntry)
            {
                if (otherDataEntry == null)
                {
                    return false;
                }
                // All string fields compare ordinally and case-sensitively, so "int" and "INT" as
                // VariableType count as different entries.
                return
                    (String.Equals(Name, otherDataEntry.Name, StringComparison.Ordinal)
                     && String.Equals(TextId, otherDataEntry.TextId, StringComparison.Ordinal)
                     && String.Equals(DescriptionId, otherDataEntry.DescriptionId, StringComparison.Ordinal)
                     && String.Equals(Variable, otherDataEntry.Variable, StringComparison.Ordinal)
                     && PropertyType == otherDataEntry.PropertyType
                     && String.Equals(VariableType, otherDataEntry.VariableType, StringComparison.Ordinal)
                     && MappingType == otherDataEntry.MappingType
                     && _genericValue.IsEqual(otherDataEntry.GenericValue)
                        );
            }

			/// <summary>
			/// Checks if variable type of property is readonly
			/// </summary>
			/// <returns>
			/// <c>true</c> if readonly; else <c>false</c>.
			/// </returns>
			public bool IsVariableTypeReadonly(out string TypeName)
			{
				TypeName = String.Empty;
				// Returns true and sets TypeName for editors whose stored value has a fixed PLC
				// type; editors not listed here also fall through to true with an empty TypeName.
				switch (GenericValue.EditorType)
				{
					case EditorType.BooleanCheckbox:
						// TypeClass.Bool gives "BOOL" after upper-casing; the name is derived from
						// the enum member, so renaming the member changes this text.
						TypeName = TypeClass.Bool.ToString().ToUpper();
						break;
					case EditorType.Color:
						TypeName = TypeClass.DWord.ToString().ToUpper();
						break;
					case EditorType.Font:
						// Fonts have no basic type, so the structure name is given in full.
						TypeName = @"VisuElems.VisuStructFont";
						break;
					case EditorType.Input:
					case EditorType.Dropdown:
					case EditorType.BooleanDropdown:
						TypeName = TypeClass.String.ToString().ToUpper();
						break;
					case EditorType.NoneProperty:
					case EditorType.GenericEditor:
					case EditorType.DefaultEditor:
						// These editors accept any variable type, so the type stays editable and
						// TypeName stays empty.
						return false;
				}
				return true;
			}
        }
    }
