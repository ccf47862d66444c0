/*
 * Attribute names and allowed attribute values for code generation, kept as string constants and
 * grouped by topic in nested static classes. Two helpers build names that carry a number: each
 * takes the absolute value of a long and appends its decimal digits to a fixed prefix. Public
 * consts are copied into compiled callers, so a changed value takes effect only once those callers
 * are rebuilt. The VisuUtilities namespace also declares classes named Attributes and
 * AttributeValues, so code that imports both namespaces has to qualify them.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  internal static class Attributes
  {
    /// <summary>
    /// Holds the fixed texts for attributes placed on generated visualizations, together with the
    /// two helpers that derive numbered variants of them.
    /// </summary>
    public static class GeneratedVisuAttributes
    {
      public const string HasInterfaceChecksum = "visuattr_hasinterfacechecksum";
      public const string EmptyInterface = "visuattr_emptyinterface";
      public const string InterfaceChecksum_Prefix = "visuattr_interfacechecksum_";
      public const string HasProfileCompatibilityAttribute = "visuattr_hasprofilecompatibility";

      /// <summary>
      /// The prefix ends in an underscore, so -42 and 42 both give "visuattr_interfacechecksum_42"
      /// and the sign is lost. For long.MinValue, Math.Abs throws OverflowException.
      /// </summary>
      public static string GetInterfaceChecksumAttribute(long lChecksum)
      {
        return InterfaceChecksum_Prefix + Math.Abs(lChecksum);
      }

      /// <summary>
      /// The flag name itself is the prefix, with no separator. Id 7 gives
      /// "visuattr_hasprofilecompatibility7", and -7 gives the same text. For long.MinValue,
      /// Math.Abs throws OverflowException.
      /// </summary>
      public static string GetProfileCompatibilityAttribute(long lProfileCompatibilityId)
      {
        return string.Format("{0}{1}", HasProfileCompatibilityAttribute, Math.Abs(lProfileCompatibilityId));
      }
    };

    public const string AddedForOverlayVisuOnly = "AddedForOverlayVisuOnly";
    public const string IntegratedVisuOnly = "IntegratedVisuOnly";

    public const string Input = "Input";
    public const string InputEvent = "InputEvent";
    /// <summary>
    /// The field names differ from the values: the obsolete one is "EventSink" and the current one
    /// is "EventSink2".
    /// </summary>
    public const string EventTargetMethodObsolete = "EventSink";
    public const string EventTargetMethod = "EventSink2";
    public const string OwningElement = "OwningElement";
    public const string BitOffsetNode = "BitOffsetNode";

    public const string OmitAssign = "OmitAssign";
    public const string AddressAssign = "AddressAssign";
    public const string OptionalPropertyAssign = "OptionalPropertyAssign";
    public const string OnlyVarAccess = "OnlyVarAccess";
    public const string UseOnlyVarAccess = "UseOnlyVarAccess";
    public const string PossibleOnlyVarAccess = "PossibleOnlyVarAccess";
    /// <summary>
    /// Attributes is itself internal, so this internal member and the public ones around it are all
    /// reachable only within this assembly.
    /// </summary>
    internal const string UseDefaultToggleTapVariable = "UseDefaultToggleTapVariable";

    public const string ExactType = "ExactType";
    public const string DescriptionUseFromParent = "DescriptionUseFromParent";
    public const string StringAllowAnyType = "StringAllowAnyType";
    public const string ComplexElementInitProvider = "ComplexElementInitProvider";

    public const string RefStandardInputDialogs = "RefStandardInputDialogs";
    public const string AllocateText = "AllocateText";
    public static class AllocateTextValues
    {
      // erlaubte Werte für AllocateText:
      public const string AllocateString = "String";
      public const string AllocateWString = "WString";
    }

    public const string IgnoreOffline = "IgnoreOffline";

    public const string DataServerInstance = "DataServerInstance";
    public const string DataServerImage = "DataServerImage";

    public const string MultipleUsage = "MultipleUsage";

    public const string Editable = "Editable";
    /// <summary>
    /// The field names end in Childs, but the stored values are "EditableChildren" and
    /// "VisibleChildren". The value, not the field name, is the attribute text.
    /// </summary>
    public const string EditableChilds = "EditableChildren";

    public const string Visible = "Visible";
    public const string VisibleChilds = "VisibleChildren";

    /// <summary>
    /// Abstract and holding only constants. It can't be instantiated, yet its constants are reached
    /// as Attributes.TypeAssignment.Source without an instance.
    /// </summary>
    public abstract class TypeAssignment
    {
      public const string Source = "TypeAssignSource";
      public const string Destination = "TypeAssignDest";
      public const string UseSystemTypeClass = "TypeAssignUseSystemTypeClass";
    }

    public const string VisuBlobInit = "VisuBlobInit";

    public const string PreventBlobInitRec = "PreventBlobInitRec";

    public const string ParameterStringOf = "ParameterStringOf";
    
    /// <summary>
    /// The field name and value differ: the attribute text is "ChildElementsList".
    /// </summary>
    public const string NestedElementsList = "ChildElementsList";

    public const string EditorType = "EditorType";
    /// <summary>
    /// Font appears here and again in AttributeValues.EditorType, with the same value "Font" in
    /// both.
    /// </summary>
    public static class EditorTypeValues
    {
      public const string Font = "Font";
      public const string Application = "Application";
      public const string Application2 = "Application2";
    }

    public const string ReferencedImageScaleType = "ReferencedImageScaleType";

    public const string AssignConversionSource = "AssignConversionSource";
    public const string AssignConversionDest = "AssignConversionDest";

    /// <summary>
    /// Distringuish readwrite/readonly unit conversions
    /// </summary>
    public const string UnitConversionReadOnly = "UnitConversionReadOnly";

    public const string TapAwarenessDerivation = "tapawarenessderivation";

    public const string IncludeWebvisuExtensions = "includewebvisualizationextensions";

    public const string RequiresValue = "RequiresValue";
    public const string PossibleRequiredValue = "PossibleRequiredValue";
    public const string UseRealCoordinatesPaintFb = "UseRealCoordinatesPaintFb";
    public const string RealCoordinatesPaintFb = "RealCoordinatesPaintFb";
    public const string RealCoordinatesTapAwareFb = "RealCoordinatesTapAwareFb";
    public const string PossibleRealCoordinates = "PossibleRealCoordinates";

    public const string ConstantWithOptionalExpression = "ConstantWithOptionalExpression";

    public const string AnimationData = "AnimationData";
    public const string ClientAnimation = "ClientAnimation";
    public const string RequiresAnimationData = "RequiresAnimationData";

    public const string HierarchicalPropertiesDescription = "HierarchicalPropertiesDescription";

    public const string Html5ControlMethodNode = "Html5ControlMethodNode";
    public const string Html5ControlMethodTypeInit = "Html5ControlMethodTypeInit";

    /// <summary>
    /// Counterpart of TypeAssignment for sizes, but declared static rather than abstract. Both
    /// forms only hold constants.
    /// </summary>
    public static class SizeAssignment
    {
      public const string Source = "SizeAssignSource";
      public const string Destination = "SizeAssignDest";
    }

    public static class Compiler
    {
      public const string InitNamespace = "init_namespace";
      public const string NoCopy = "no_copy";
    }

    public static class FlagHandling
    {
      public const string Value = "FlagValue";
      public const string Base = "FlagBase";
      public const string Variable = "FlagVariable";
      public const string Offset = "FlagOffset";
    }

    /// <summary>
    /// Each value repeats its field name exactly, so the field name and the attribute text are the
    /// same string.
    /// </summary>
    public static class NodeIdentificationAttributes
    {
      public const string ComboBoxIntegerAnalyzeNumVar = "ComboBoxIntegerAnalyzeNumVar";
      public const string ComboBoxIntegerSubRange = "ComboBoxIntegerSubRange";
      public const string ComboBoxIntegerVisuStructDynamicTexts = "ComboBoxIntegerVisuStructDynamicTexts";
      public const string SubRangeShowOnlyExistingTexts = "SubRangeShowOnlyExistingTexts";
      public const string TextListEnumName = "TextListEnumName";
      public const string StaticElementAngle = "StaticElementAngle";
      public const string StaticPolygonAngle = "StaticPolygonAngle";
      public const string ComboBoxArrayAnalyzeNumVar = "ComboBoxArrayAnalyzeNumVar";
      public const string TableBaseElementDataArray = "TableBaseElementDataArray";
      public const string VisuElemsWinControlsVisuTableElementsTextChanges = "VisuElemsWinControlsVisuTableElementsTextChanges";
      public const string VisuElemsVisuFbElemSimpleTextChanges = "VisuElemsVisuFbElemSimpleTextChanges";
      public const string VisuElemsWinControlsVisuFbElemTextFieldTextChanges = "VisuElemsWinControlsVisuFbElemTextFieldTextChanges";
      public const string AcceptsTextListEnum = "AcceptsTextListEnum";
    }

    /// <summary>
    /// Declare the generated visualization as explicitely dialog visualization.
    /// </summary>
    internal const string VisualizationIsDialog = "dialogvisualization";
  };

  internal static class AttributeValues
  {
    public abstract class EditorType
    {
      public const string GradientColor = "GradientColor";
      public const string Font = "Font";
      public const string Image = "Image";
      public const string ImageWithDefaultValue = "ImageWithDefaultValue";
      public const string ImageConstantOrVariable = "ImageConstantOrVariable";
      public const string DynamicTextList = "DynamicTextList";
    }

    /// <summary>
    /// "True" and "False" match what bool.ToString() produces, so a bool converted to text compares
    /// equal to one of these.
    /// </summary>
    public static class Boolean
    {
      public const string True = "True";
      public const string False = "False";
    }
  }
}
