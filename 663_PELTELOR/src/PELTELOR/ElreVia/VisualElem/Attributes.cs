/*
 * Registers the attribute names of the VisualElement language. Attributes holds most of them as
 * string constants, GenericAttribute wraps a single name as an IAttribute, and
 * VisualElemAttributeProvider gathers them all in its constructor. The provider first uses
 * reflection to read public static string fields of Attributes and two member-attribute types. It
 * then reads non-public fields of Table.TreeBuilder whose names start with "ATTRIBUTE_", and
 * finally adds a long run of names written as literals. The list is filled once and handed out by
 * ProvidedAttributes, so a name appears in this provider's list only if one of these steps adds
 * it.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// All attributes for the VisualElement need to be registered here
	/// </summary>
	public abstract class Attributes
	{
		/// <summary>
		/// Each public const string declared directly in this class is registered by the provider's
		/// reflection scan, so declaring one is enough. The registered name is the constant's
		/// value, not the field name.
		/// </summary>
		public const string VisualElement = "VisualElement";
        public const string Animation = "Animation";
        public const string Assigndestination = "Assigndestination";
        public const string Input = "Input";
		/// <summary>
		/// Field name and value differ: the registered name is "DirectlyAssignable", and code
		/// looking the attribute up by string must use that value.
		/// </summary>
		public const string DirectAssignPossible = "DirectlyAssignable";
		public const string Category = "Category";
		/// <summary>
		/// Its value "Name" is the same as ComplexInputName's, so the reflection scan adds "Name"
		/// to the provider's list twice. The provider does not filter out repeats.
		/// </summary>
		public const string ElementName = "Name";
		public const string ElementType = "ElementType";
		public const string EditorType = "EditorType";
		public const string Storable = "Storable";
		public const string Editable = "Editable";
		/// <summary>
		/// Registered as "EditableChildren", not as the field name.
		/// </summary>
		public const string EditableChilds = "EditableChildren";
		public const string Visible = "Visible";
		/// <summary>
		/// Registered as "VisibleChildren", not as the field name.
		/// </summary>
		public const string VisibleChilds = "VisibleChildren";
        public const string DynamicArray = "DynamicArray";
        public const string ProvideInsertButton = "ProvideInsertButton";
        public const string PolygonPoints = "PolygonPoints";
		public const string FrameReferences = "FrameReferences";
		public const string TableColumns = "TableColumns";
        public const string ExpressionAllowed = "ExpressionAllowed";
        public const string FlagBase = "FlagBase";
        public const string FlagOffset = "FlagOffset";
        public const string FlagValue = "FlagValue";
        public const string FlagVariable = "FlagVariable";
        public const string FrameSelectedIndex = "FrameSelectedIndex";
        public const string InputEvent = "InputEvent";
        public const string AnimationBasic = "AnimationBasic";
        public const string OverlayVisuOnly = "OverlayVisuOnly";    // Attribute for nodes that are only used in the overlay visualization
        public const string AddedForOverlayVisuOnly = "AddedForOverlayVisuOnly";
        public const string DefinedInHierarchicalInterface = "DefinedInHierarchicalInterface";
        public const string ComplexEditor = "ComplexEditor";
        public const string ComplexRenderer = "ComplexRenderer";
        public const string ComplexInput = "ComplexInput";
        /// <summary>
        /// Shares the value "Name" with ElementName; the two fields cannot be told apart by their
        /// attribute string.
        /// </summary>
        public const string ComplexInputName = "Name";
        public const string ComplexInputDescription = "Description";
        /// <summary>
        /// Registered as "ComplexInputs"; the field name is longer than the value.
        /// </summary>
        public const string AllowedComplexInputs = "ComplexInputs";
        public const string ExpandFully = "ExpandFully";
        public const string TriggerStandardInput = "TriggerStandardInput";
        public const string TextIdNode = "TextIdNode";
        public const string TooltipIdNode = "TooltipIdNode";
        public const string IgnoreOffline = "IgnoreOffline";
        public const string ImageIdNode = "ImageIdNode";
        public const string ComplexElementInitProvider = "ComplexElementInitProvider";
        public const string VariableValueType = "VariableValueType";

        // In Editor: When this type of node is created, the parent isn't displayed in the project explorer
        // if there is only one node
        public const string SubElement = "SubElement";


        public const string DisplayValue = "DisplayValue";
        public const string DisplayValueId = "DisplayValueId";

        public const string ConfigurationType = "ConfigurationType";
        public const string ConfigurationDefault = "ConfigurationDefault";

        public const string AssignDest = "AssignDest";
        public const string Apply = "Apply";
        public const string ApplySource = "ApplySource";
        public const string ApplyTarget = "ApplyTarget";

        public const string I18nText = "I18nText";
        public const string I18nId = "I18nId";

        public const string ComplexPropertyChangeListener = "ComplexPropertyChangeListener";

        public const string VisualElemDelegate = "VisualElemDelegate";

        public const string ParameterStringOf = "ParameterStringOf";

        public const string UseInitValue = "UseInitValue";
        /// <summary>
        /// Field and value differ: the string that is registered and matched is "HideChildByName".
        /// </summary>
        public const string RecursivelyHideByName = "HideChildByName";
        /// <summary>
        /// Registered as "HideChildByNameLegacyVisuOnly", which differs from the field name.
        /// </summary>
        public const string RecursivelyHideByNameInLegacyVisuOnly = "HideChildByNameLegacyVisuOnly";
        public const string RequiredConfiguration = "RequiredConfiguration";
        public const string DisplayTextId = "DisplayTextId";
        public const string NameTextId = "NameTextId";
        public const string DescriptionTextId = "DescriptionTextId";
        public const string DescriptionUseFromParent = "DescriptionUseFromParent";
        /// <summary>
        /// The registered value ends in "ByName", which the field name leaves out.
        /// </summary>
        public const string DescriptionRecursiveOverride = "DescriptionRecursiveOverrideByName";

        public const string VisuFbAnalyzeNumVar = "VisuFbAnalyzeNumVar";
        public const string DisplayName = "DisplayName";
        public const string DisplayNameId = "DisplayNameId";

        public const string NoLocalization = "NoLocalization";

        public const string CreateArrayInfo = "CreateArrayInfo";

        public const string SortFlag = "SortFlag";

        public const string StyleTypes = "StyleTypes";

        public const string SetValueRange = "SetValueRange";

        public const string CheckSupportGradientFill = "CheckSupportGradientFill";  // Check function: CheckSupportGradientFill
        public const string UseVariableForTextOutput = "UseVariableForTextOutput";  // Check function: check runtime of textbox elements

        public const string ChecksumId = "ChecksumId";
        public const string ChecksumIdChild = "ChecksumIdChild";
        public const string UserManagement = "UserManagement";

        public const string DisplayFrameReferencesConfiguration = "DisplayFrameReferencesConfiguration";
        public const string StyleDefaultValue = "StyleDefaultValue";

        public const string VariableWithConversion = "VariableWithConversion";
        public const string ShowTransparencyNode = "ShowTransparencyNode";

        /// <summary>
        /// Being internal, this field is skipped by the provider's public-only reflection scan. The
        /// provider adds the same string again as a literal in its constructor.
        /// </summary>
        internal const string UseDefaultToggleTapVariable = "UseDefaultToggleTapVariable";
        public const string RefStandardInputDialogs = "RefStandardInputDialogs";

        // if new bitmap with different size is assigned to existing image element: element isn't resized automatically
        public const string NoResizeOnValueChange = "NoResizeOnValueChange";

        /// <summary>
        /// identifier: child by name in editor
        /// meaning: add child by the name stored in the attribute value and hide children with the same name
        /// </summary>
        public const string AddChildByName = "AddChildByName";

        /// <summary>
        /// identifier: child by attribute in editor
        /// meaning: add child by the name stored in the attribute value and hide children with the same attribute
        /// </summary>
        public const string AddChildByAttribute = "AddChildByAttribute";

        public const string VisualElem_Rotatable = "VisualElem_Rotatable";
        public const string VisualElem_Rotatable_Overlay = "VisualElem_Rotatable_Overlay";

        public const string ConstantWithOptionalExpression = "ConstantWithOptionalExpression";
        public const string ConstantOrExpression = "ConstantOrExpression";

        // Check real paint command config with target settings
        public const string CheckSupportRealPaintCommands = "CheckSupportRealPaintCommands";

        public const string CheckTVSupport = "CheckTVSupport";  // add Target Visualization support check on this node

        public const string UseInitValueNewInstances = "UseInitValueNewInstances";  // use init value on new instances
        public const string RequiresConfiguredVariableValue = "RequiresConfiguredVariableValue";    // this element needs an Symbolic configured variable at runtime, ElreVia mustn't replace it with constants

        // identify the parameter node for rotatable elements
        public const string RotationAngle = "RotationAngle";
        /// <summary>
        /// Unlike the other constants, the value is lower case with an underscore ("memory_check"),
        /// so it does not match the field name.
        /// </summary>
        public const string MemoryCheck = "memory_check";   // check on currently used memory

        // "true" if analyze FB for this type also provides symbolic configured variable
        public const string VisuFbAnalyzeTimeVar = "VisuFbAnalyzeTimeVar";

        public const string OriginalDataSourceType = "OriginalDataSourceType";
        public const string DataSourceHiddenItem = "DataSourceHiddenItem";
        public const string DataSourceIgnoreChilds = "DataSourceIgnoreChilds";
        public const string DataSourceIgnore = "DataSourceIgnore";
        public const string DataSource = "DataSource";

        // specially generated code for text list i18n to be possible to get a text for the id at compile time
        public const string UseTextListLocalization = "UseTextListLocalization";
        public const string UseTextListLocalizationProjectHandle = "UseTextListLocalizationProjectHandle";

        public const string IsHierarchicalCategoryNode = "IsHierarchicalCategoryNode";

        public const string VariableNameToGenerate = "VariableNameToGenerate";
        public const string HierarchicalPropertiesDescription = "HierarchicalPropertiesDescription";

        public const string Html5ControlMethodNode = "Html5ControlMethodNode";
        public const string HierarchicalNodeId = "HierarchicalNodeId";

        /// <summary>
		/// to be used if "Table" is intended e.g. for historic underlying data
		/// points to a node within the description of the combo box template that defines
		/// the templates of sub elements
		/// </summary>
        public const string TableSubElemTemplatePath = "TableSubElemTemplatePath";

        /// <summary>
        /// This base name reaches the list through the scan; the numbered forms "AddNodeAttribute1"
        /// and "AddNodeAttribute2" are added only as literals in the provider.
        /// </summary>
        public const string AddNodeAttribute = "AddNodeAttribute";
        /// <summary>
        /// Base name only; the provider adds "RemoveNodeAttribute1" and "RemoveNodeAttribute2"
        /// separately as literals.
        /// </summary>
        public const string RemoveNodeAttribute = "RemoveNodeAttribute";

        /// <summary>
        /// Together with the abstract modifier, this protected constructor means Attributes is
        /// never created directly. Its constants are reached through the type itself, as the
        /// provider's reflection does.
        /// </summary>
        protected Attributes()
		{
		}

        /// <summary>
        /// These constants are fields of a nested type, and GetFields on Attributes does not search
        /// nested types. They are therefore not part of the reflection scan. Two of the values,
        /// StaticElementAngle and StaticPolygonAngle, are added by name as literals in the
        /// provider.
        /// </summary>
        public static class NodeIdentificationAttributes
        {
            public const string AcceptsTextListEnum = "AcceptsTextListEnum";
            public const string StaticElementAngle = "StaticElementAngle";
            public const string StaticPolygonAngle = "StaticPolygonAngle";
        }
    }

    // for identifier attributes that don't need any kind of attribute value
    internal class GenericAttribute : IAttribute
    {
        private string _name;

        /// <summary>
        /// Stores the name exactly as given, with no check for null, empty or repeated names.
        /// </summary>
        public GenericAttribute(string name)
        {
            _name = name;
        }

        public string Name { get { return _name; } }
    }


    /// <summary>
    /// Attrbute provider for the VisualElement language
    /// </summary>
    [TypeGuid("{DBEA85BB-C041-42C0-A347-281AC4C24197}")]
    class VisualElemAttributeProvider : IAttributeProvider
    {
        /// <summary>
        /// Filled only by the constructor and never cleared. ProvidedAttributes returns this same
        /// instance on every call.
        /// </summary>
        private readonly LList<IAttribute> _attributes = new LList<IAttribute>();

        public VisualElemAttributeProvider()
        {
            // Only public static string fields declared on the type itself are taken. Inherited
            // static fields, fields of nested types and non-public constants are left out.
            AddAttributes(typeof(Attributes), System.Reflection.BindingFlags.Public);
            // Only the fields of VisuElemMemberAttributes itself are read; its nested
            // FontAttributes type needs the separate call on the next line.
            AddAttributes(typeof(VisuElemMemberAttributes), System.Reflection.BindingFlags.Public);
            AddAttributes(typeof(VisuElemMemberAttributes.FontAttributes), System.Reflection.BindingFlags.Public);
            // NonPublic selects private, internal and protected static fields, and the
            // "ATTRIBUTE_" prefix narrows them further. For example, a field named ATTRIBUTE_Foo
            // contributes its string value, not "ATTRIBUTE_Foo".
            AddAttributes(typeof(Table.TreeBuilder), System.Reflection.BindingFlags.NonPublic, "ATTRIBUTE_");

            // add attributes from LANG_ExtInterface_VisuelemDialogs.iec
            _attributes.Add(new GenericAttribute("ArrayIndex"));
            // The literals are appended in the order written, after every reflected constant. Some
            // of them, such as AnimationBasic, CheckTVSupport and AddChildByName, also exist as
            // Attributes constants and are therefore in the list twice.
            _attributes.Add(new GenericAttribute("ColumnAlignment"));

            _attributes.Add(new GenericAttribute("ColumnConfiguration"));

            _attributes.Add(new GenericAttribute("ColumnTextVar"));

            _attributes.Add(new GenericAttribute("ColumnType"));

            _attributes.Add(new GenericAttribute("RowCount"));

            _attributes.Add(new GenericAttribute("RowHeaderCells"));

            _attributes.Add(new GenericAttribute("RowHeaderColumn"));

            _attributes.Add(new GenericAttribute("RowHeaderLabels"));

            _attributes.Add(new GenericAttribute("TemplateSelectionNode"));

            _attributes.Add(new GenericAttribute("FirstCell"));

            _attributes.Add(new GenericAttribute("FirstRowIndex"));

            _attributes.Add(new GenericAttribute("SecondCell"));

            _attributes.Add(new GenericAttribute("ParentElement"));

            // Also the value of the Attributes.AnimationBasic constant, so this name is already in
            // the list from the reflection scan.
            _attributes.Add(new GenericAttribute("AnimationBasic"));

            _attributes.Add(new GenericAttribute("AttachedInstanceType"));

            _attributes.Add(new GenericAttribute("AttachedInstanceVariable"));

            _attributes.Add(new GenericAttribute("ElementOrientation"));

            _attributes.Add(new GenericAttribute("VisibleIf"));

            _attributes.Add(new GenericAttribute("RebuildPropertiesOnChanges"));

            _attributes.Add(new GenericAttribute("ProvideDeleteButton"));

            _attributes.Add(new GenericAttribute("DragDropHandler"));

            // The same string as the earlier ProvideDeleteButton line; both calls append it.
            _attributes.Add(new GenericAttribute("ProvideDeleteButton"));

            _attributes.Add(new GenericAttribute("Resolution"));

            _attributes.Add(new GenericAttribute("StaticElementHeight"));

            _attributes.Add(new GenericAttribute("StaticElementWidth"));

            _attributes.Add(new GenericAttribute("TwoDimensionalArray"));

            _attributes.Add(new GenericAttribute("OptionalComplexElementInitProvider"));

            // Same value as NodeIdentificationAttributes.StaticElementAngle, which the reflection
            // scan does not reach because it sits in a nested type.
            _attributes.Add(new GenericAttribute("StaticElementAngle"));

            // Same value as NodeIdentificationAttributes.StaticPolygonAngle; as a nested-type
            // constant it enters the list only through this literal.
            _attributes.Add(new GenericAttribute("StaticPolygonAngle"));

            // The four numbered conditions are separate names. A fifth one would need its own
            // line, because nothing here generates them.
            _attributes.Add(new GenericAttribute("VisibleIfCondition1"));
            _attributes.Add(new GenericAttribute("VisibleIfCondition2"));
            _attributes.Add(new GenericAttribute("VisibleIfCondition3"));
            _attributes.Add(new GenericAttribute("VisibleIfCondition4"));

            // Numbered forms of the AddNodeAttribute constant; the base name itself comes from the
            // scan of Attributes.
            _attributes.Add(new GenericAttribute("AddNodeAttribute1"));
            _attributes.Add(new GenericAttribute("AddNodeAttribute2"));

            // Numbered forms of the RemoveNodeAttribute constant, added here because only the base
            // name is a field.
            _attributes.Add(new GenericAttribute("RemoveNodeAttribute1"));
            _attributes.Add(new GenericAttribute("RemoveNodeAttribute2"));

            _attributes.Add(new GenericAttribute("ExplicitOnlineHelpUrl"));

            _attributes.Add(new GenericAttribute("DefaultArraySize"));

            _attributes.Add(new GenericAttribute("Internal"));

            _attributes.Add(new GenericAttribute("NrClientEntries"));

            _attributes.Add(new GenericAttribute("NumberOfLmGuids"));

            _attributes.Add(new GenericAttribute("InitialValueProvider"));

            _attributes.Add(new GenericAttribute("CompactTimestamps"));

            _attributes.Add(new GenericAttribute("ShowCursor"));

            _attributes.Add(new GenericAttribute("VisuFbAnalyzeBoolVar"));

            _attributes.Add(new GenericAttribute("VisuFbAnalyzeParameter"));

            _attributes.Add(new GenericAttribute("StaticColors"));

            _attributes.Add(new GenericAttribute("StoreTypeNode"));

            _attributes.Add(new GenericAttribute("StyleOrOwnValue"));

            _attributes.Add(new GenericAttribute("UseInvalidTypeNodeIDrecursively"));

            // Runs for i = 1 through 31 inclusive and adds 62 names, from "initfromstyle1" and
            // "visustyle_recommended1" up to "initfromstyle31" and "visustyle_recommended31".
            for (int i = 1; i <= 31; i++)
            {
                _attributes.Add(new GenericAttribute(string.Format("initfromstyle{0}", i)));
                _attributes.Add(new GenericAttribute(string.Format("visustyle_recommended{0}", i)));
            }

            // Only the two numbered required-style names exist, unlike the 31 recommended ones
            // generated by the loop above.
            _attributes.Add(new GenericAttribute("visustyle_required1"));
            _attributes.Add(new GenericAttribute("visustyle_required2"));

            _attributes.Add(new GenericAttribute("DragDropTarget"));

            _attributes.Add(new GenericAttribute("DragDropTargetFormatString"));

            _attributes.Add(new GenericAttribute("AdditionalPlaceholder"));

            _attributes.Add(new GenericAttribute("ChecksumIdChildpVarNumber"));

            _attributes.Add(new GenericAttribute("ElementBehaviour"));

            _attributes.Add(new GenericAttribute("MinimumOfflinePaintBufferSize"));

            _attributes.Add(new GenericAttribute("Polygon"));

            _attributes.Add(new GenericAttribute("preventassignmentcheck"));

            _attributes.Add(new GenericAttribute("ScaleTypeScrollable"));

            _attributes.Add(new GenericAttribute("SelectedNode"));

            _attributes.Add(new GenericAttribute("StringSize"));

            _attributes.Add(new GenericAttribute("SubElementMember"));

            _attributes.Add(new GenericAttribute("UsesIEmbeddedVisualElement"));

            _attributes.Add(new GenericAttribute("VariableForConversion"));

            _attributes.Add(new GenericAttribute("VariableUsingConversion"));

            _attributes.Add(new GenericAttribute("additionalcheck1"));

            _attributes.Add(new GenericAttribute("EffectiveDynamicArrayCount"));

            _attributes.Add(new GenericAttribute("ElementStyleImage"));

            _attributes.Add(new GenericAttribute("HistogramType"));

            _attributes.Add(new GenericAttribute("ImageIdSuffixNode"));

            _attributes.Add(new GenericAttribute("VAR_IN_OUT_AS_POINTER"));

            _attributes.Add(new GenericAttribute("ValidArrayType"));

            _attributes.Add(new GenericAttribute("UpdateDataArray"));

            _attributes.Add(new GenericAttribute("UseOnlyVarAccess"));

            _attributes.Add(new GenericAttribute("PossibleOnlyVarAccess"));

            _attributes.Add(new GenericAttribute("NotUsableInIntegratedVisu"));

            _attributes.Add(new GenericAttribute("FontCheckForValue"));

            _attributes.Add(new GenericAttribute("UsedStyleFont"));

            _attributes.Add(new GenericAttribute("ClippingGroupBox"));

            // Also an Attributes constant, so this name appears a second time in the list.
            _attributes.Add(new GenericAttribute("RefStandardInputDialogs"));

            _attributes.Add(new GenericAttribute("CheckSupportRealPaintCommands"));  // check if F.Painting is Real in TargetSettings

            // Also declared as Attributes.AddChildByName, so this adds a second entry with the
            // same string.
            _attributes.Add(new GenericAttribute("AddChildByName"));

            _attributes.Add(new GenericAttribute("RealCoordinatesPaintFb"));
            _attributes.Add(new GenericAttribute("RealCoordinatesTapAwareFb"));
            _attributes.Add(new GenericAttribute("PossibleRealCoordinates"));
            _attributes.Add(new GenericAttribute("UseRealCoordinatesPaintFb"));

            _attributes.Add(new GenericAttribute("Textlistname"));

            _attributes.Add(new GenericAttribute("MoveComplete"));

            _attributes.Add(new GenericAttribute("ScaleOptic"));

            _attributes.Add(new GenericAttribute("AnalogClockType"));

            _attributes.Add(new GenericAttribute("TimeOfRuntimeSetting"));

            _attributes.Add(new GenericAttribute("CalendarType"));

            _attributes.Add(new GenericAttribute("CalendarScaleMode"));

            _attributes.Add(new GenericAttribute("DateTimePickerType"));

            _attributes.Add(new GenericAttribute("CalendarPlacingPosition"));

            _attributes.Add(new GenericAttribute("RectSettingExplicit"));

            _attributes.Add(new GenericAttribute("RadiusSettingExplicit"));

            _attributes.Add(new GenericAttribute("ImageId"));

            _attributes.Add(new GenericAttribute("RequiredFeature"));

            // This literal is how the internal constant of the same value gets into the list,
            // since the reflection scan reads public fields only.
            _attributes.Add(new GenericAttribute("UseDefaultToggleTapVariable"));
            _attributes.Add(new GenericAttribute("NoDefaultToggleTapVariable"));

            _attributes.Add(new GenericAttribute("VisuFbAnalyzeStringVar"));

            _attributes.Add(new GenericAttribute("ChecksumIdChildpVariable"));

            _attributes.Add(new GenericAttribute("ChecksumIdChildRealValue"));

            _attributes.Add(new GenericAttribute("NodeForFont"));

            _attributes.Add(new GenericAttribute("OptimizedBackgroundDrawing"));

            _attributes.Add(new GenericAttribute("ShowBaseNode"));

            _attributes.Add(new GenericAttribute("XYChartFramePenStyle"));

            _attributes.Add(new GenericAttribute("HideFontColor"));

            _attributes.Add(new GenericAttribute("XYChartShadowType"));

            _attributes.Add(new GenericAttribute("ElementLookLineWidth"));
            
            _attributes.Add(new GenericAttribute("VisuElemsVisuFbElemButtonTextChanges"));
            // CheckTVSupport and UseInitValueNewInstances are also public Attributes constants, so
            // each of them is in the list twice.
            _attributes.Add(new GenericAttribute("CheckTVSupport"));
            _attributes.Add(new GenericAttribute("UseInitValueNewInstances"));
            _attributes.Add(new GenericAttribute("Width"));
            _attributes.Add(new GenericAttribute("Height"));
            _attributes.Add(new GenericAttribute("VisuCategoryTable"));
            _attributes.Add(new GenericAttribute("VisuElementInterface"));
            _attributes.Add(new GenericAttribute("VisuTypesTable"));
            _attributes.Add(new GenericAttribute("TypeNodeIDStartOffset"));
            _attributes.Add(new GenericAttribute("handlemousedown"));

            _attributes.Add(new GenericAttribute("NumberOfRowsExplicit"));
            _attributes.Add(new GenericAttribute("AllowedInputEvents"));
            _attributes.Add(new GenericAttribute("DynamicEnumMemberVisibilityChecker"));

            // Differs only in letter case from the Attributes.Assigndestination value; both
            // strings are appended as separate entries.
            _attributes.Add(new GenericAttribute("AssignDestination"));

            _attributes.Add(new GenericAttribute("StaticElementPosition"));

            _attributes.Add(new GenericAttribute("HandleEventsWithinCycle"));

            _attributes.Add(new GenericAttribute("NotSupportedInIV"));
        }

        /// <summary>
        /// adds all of the strings in type as attributes
        /// </summary>
        private void AddAttributes(Type type, System.Reflection.BindingFlags eConstantVisibility)
        {
            // A null prefix makes the overload below accept every string field it finds.
            AddAttributes(type, eConstantVisibility, null);
        }

        /// <summary>
        /// adds all of the strings in type as attributes
        /// </summary>
        private void AddAttributes(Type type, System.Reflection.BindingFlags eConstantVisibility, string stOptionalConstantPrefix)
        {
            // Const fields are static literal fields, so Static together with the visibility flag
            // finds them. Instance fields and inherited static fields are not returned. Reflection
            // does not guarantee declaration order, so the order of these entries is unspecified.
            foreach (System.Reflection.FieldInfo fInfo in type.GetFields(eConstantVisibility | System.Reflection.BindingFlags.Static))
            {
                // Constants of other types, such as numbers, are skipped; only string fields can
                // become attribute names.
                if (fInfo.FieldType == typeof(string))
                {
                    string fieldname = fInfo.Name;
                    bool accepted = false;
                    // An empty prefix would also accept every field, because StartsWith with an
                    // empty string returns true.
                    if (stOptionalConstantPrefix == null)
                    {
                        // if no prefix is given take all values
                        accepted = true;
                    }
                    else
                    {
                        // The test is on the field's name, not its value, and is case-sensitive:
                        // "ATTRIBUTE_X" passes, "Attribute_X" does not.
                        accepted = fieldname.StartsWith(stOptionalConstantPrefix);
                    }

                    if (accepted)
                    {
                        // A null target reads a static field. The cast yields null only if the
                        // field holds no string.
                        string attributeValue = fInfo.GetValue(null) as string;
                        // The assertion runs only in debug builds. In a release build a null value
                        // would still be wrapped and appended on the next line.
                        System.Diagnostics.Debug.Assert(attributeValue != null, string.Format("Failed to get string value from {0}.{1}", type.Name, fieldname));
                        _attributes.Add(new GenericAttribute(attributeValue));
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the list built in the constructor as it stands, including any repeated names, in
        /// insertion order.
        /// </summary>
        public IEnumerable<IAttribute> ProvidedAttributes
        {
            get
            {
                return _attributes;
            }
        }
    }
}
