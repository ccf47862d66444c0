using System;

using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.IO;

using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    #region Class Utilities

    /// <summary>
    /// Static helpers for the generated screen code. The three service fields are filled lazily and
    /// without locking, so concurrent first access may create more than one instance; the last
    /// assignment wins.
    /// </summary>
    public static class Utilities
    {

        #region Private Static Fields

        private static VisualPaintCommands.ILinebreakProcessor s_LinebreakProcessor;
        private static VisualElem.IComplexInputsVariableSearcher s_ComplexInputsVariableSearcher;
        private static ITypeNodeCollector5 s_TypeNodeCollector5;

        #endregion

        #region Internal Static Properties

        /// <summary>
        /// Returns the line break processor, creating it on first access
        /// </summary>
        internal static VisualPaintCommands.ILinebreakProcessor LinebreakProcessor
        {
            get
            {
                // Created once per process and then reused; a null result from the factory makes
                // the next access try again.
                if (null == s_LinebreakProcessor)
                {
                    s_LinebreakProcessor = APEnvironment.CreateLinebreakProcessor();
                }
                return s_LinebreakProcessor;
            }
        }

        /// <summary>
        /// Returns the searcher for complex input variables, creating it on first access
        /// </summary>
        internal static VisualElem.IComplexInputsVariableSearcher ComplexInputsVariableSearcher
        {
            get
            {
                if (null == s_ComplexInputsVariableSearcher)
                {
                    s_ComplexInputsVariableSearcher = APEnvironment.CreateComplexInputsVariableSearcher();
                }
                return s_ComplexInputsVariableSearcher;
            }
        }

        /// <summary>
        /// Returns the complete type node collector, creating it on first access
        /// </summary>
        internal static ITypeNodeCollector5 TypeNodeCollector5
        {
            get
            {
                if (null == s_TypeNodeCollector5)
                {
                    s_TypeNodeCollector5 = APEnvironment.CreateTypeNodeCollectorComplete();
                }
                return s_TypeNodeCollector5;
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns the Guid of the application, to which the given project object belongs
        /// </summary>
        /// <param name="mosAppChild">The project objects to query</param>
        /// <returns>The Guid of the application for the given project object; an empty Guid, if there is no such application</returns>
        //======================================================================================
        public static System.Guid GetApplicationGuid(IMetaObjectStub mosAppChild)
        {
            if (null == mosAppChild)
            {
                throw new ArgumentNullException("mosAppChild");
            }

            // Walks up the parent chain until a stub whose object type implements
            // IApplicationObject is found. The given stub itself counts, so an application object
            // returns its own Guid.
            IMetaObjectStub moCurrent = mosAppChild;
            while ((null != moCurrent) &&
                (false == typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(moCurrent.ObjectType)))
            {
                // An empty parent Guid marks the top of the chain. Setting the cursor to null ends
                // the loop and makes the method return Guid.Empty.
                if (Guid.Empty != moCurrent.ParentObjectGuid)
                {
                    // The parent is looked up within the same project handle as the current stub.
                    // If that lookup returns null, the loop also ends with Guid.Empty.
                    moCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(moCurrent.ProjectHandle,
                        moCurrent.ParentObjectGuid);
                }
                else
                {
                    moCurrent = null;
                }
            }

            if (null == moCurrent)
            {
                return System.Guid.Empty;
            }

            return moCurrent.ObjectGuid;
        } // GetApplicationGuid


        /// <summary>
        /// Return whether the given type node has the given attribute.
        /// </summary>
        /// <param name="node">The node to query.</param>
        /// <param name="ca">Parameter relevant with interface version 3.4.3.30 and below.</param>
        /// <param name="currentLmVersion">Parameter relevant with interface version 3.4.3.40 and above.</param>
        /// <param name="stAttr">The attribute to query.</param>
        /// <returns>True iff the given attribute is declared on this type node.</returns>
        public static bool NodeHasAttribute(ITypeNode node, CommonAttributes ca, uint currentLmVersion, string stAttr)
        {
            // Newer attribute interfaces can answer by common attribute and language model
            // version. The string lookup below is used when the interface is absent or when it
            // reports that it cannot decide.
            ITypeNodeAttributes3 typeNodeAttr3 = node.Attributes as ITypeNodeAttributes3;

            if (typeNodeAttr3 != null)
            {
                bool bAttributeIsSupported;
                bool bAttrResult = typeNodeAttr3.HasAttribute(ca, currentLmVersion, out bAttributeIsSupported);

                // The code returns the versioned result only when bAttributeIsSupported is false.
                // When it is true, control falls through to the string lookup, so keep this
                // condition exactly as it is unless the meaning of that flag has been checked.
                if (bAttributeIsSupported == false)
                {
                    return bAttrResult;
                }
            }
            return node.Attributes.HasAttribute(stAttr);
        }

        /// <summary>
        /// Compares the given strings ignoring case
        /// </summary>
        /// <param name="stString1">First string to compare</param>
        /// <param name="stString2">Second string to compare</param>
        /// <returns>True iff both strings are equal, ignoring case</returns>
        //======================================================================================
        public static bool EqualsIgnoreCase(string stString1, string stString2)
        {
            // Ordinal comparison, so the result does not depend on culture. A null first argument
            // throws NullReferenceException, while a null second argument only yields false.
            return stString1.Equals(stString2, StringComparison.OrdinalIgnoreCase);
        } // EqualsIgnoreCase


        /// <summary>
        /// DateTime values are turned into numbers before generic conversion. Every other object is
        /// passed through unchanged.
        /// </summary>
        private static object ConvertDateTimeValue(object obj)
        {
            if (obj is System.DateTime)
            {
                DateTime date = (DateTime) obj;
                // A date in year 1 (the year of DateTime.MinValue) is treated as a duration: its
                // ticks become whole milliseconds. For example, 1.5 s is 15,000,000 ticks, which
                // gives 1500.0. The integer division drops any remainder below one millisecond.
                if ((DateTime.MinValue.Year == date.Year))
                {
                    return Convert.ToDouble(date.Ticks / 10000); //  is rendered as TIME in Symbol Configurator
                }
                else
                {
                    // Any other date becomes whole seconds since 1970-01-01. date.Kind is ignored,
                    // so a local time is counted as if it were UTC. The result is a boxed long,
                    // for example 1970-01-02 00:00:00 gives 86400.
                    DateTime datetime1970_01_01 = new DateTime(1970, 1, 1, 
                                                                0, 0, 0,
                                                                DateTimeKind.Utc);
                    long lTimeStart = datetime1970_01_01.Ticks;
                    return (date.Ticks - lTimeStart) / 10000000; //  is rendered as DT in Symbol Configurator
                }
            }
            return obj;
        }

        /// <summary>
        /// Convertes the given object value into a double.
        /// </summary>
        public static double ConvertToDouble(object obj)
        {
            obj = ConvertDateTimeValue(obj);
            return Convert.ToDouble(obj);
        }

        /// <summary>
        /// Convertes the given object value into a long
        /// </summary>
        // ======================================================================
        public static long ConvertToLong(object obj)
        {
            // Convert.ToInt64 rounds fractional values to the nearest integer, with ties to even,
            // and throws OverflowException outside the long range.
            obj = ConvertDateTimeValue(obj);
            return Convert.ToInt64(obj);
        }


        /// <summary>
        /// Converts the given string to a double.
        /// </summary>
		//======================================================================================
        public static bool TryParseDouble(string stString, out double dDouble)
        {
            // Parses with the current culture, so the decimal separator depends on the machine
            // settings.
            return double.TryParse(stString, out dDouble);
        } // TryParseDouble

        /// <summary>
        /// Converts the given string to a long.
        /// </summary>
		//======================================================================================
        public static bool TryParseLong(string stString, out long lLong)
        {
            return long.TryParse(stString, out lLong);
        } // TryParseLong

        /// <summary>
        /// Displays an assertion box depending on the condition
        /// This method is included only in debug mode
        /// </summary>
        /// <param name="bCondition">False displays the assertion box</param>
        /// <param name="stMessage">Message to be displayed in the box</param>
        [ConditionalAttribute("DEBUG")]
        public static void Assert(bool bCondition, string stMessage)
        {
            Debug.Assert(bCondition, stMessage);
        } // Assert

        public static object ChangeType(object value, Type conversionType)
        {
            return Convert.ChangeType(value, conversionType);
        } // ChangeType

        /// <summary>
        /// Determines whether the given expression is a complex expression. 
        /// </summary>
        /// <param name="expression">The varexp to test</param>
        /// <param name="exp">out: the parsed expression</param>
        /// <returns>True if the expression is complex</returns>
        public static bool IsComplexExpression(IOnlineVarRefCreateArguments expression,
                out IExpression exp)
        {
            bool bIsComplex = false;
            // The parsed expression is always handed back through exp, even when the method
            // returns false. A null parse result counts as not complex.
            exp = expression.ParseExpression();
            if (exp != null)
            {
                // Operators, calls, conversions and assignments count as complex. Plain variable
                // or constant references do not.
                bIsComplex = (exp is IOperatorExpression) ||
                    (exp is ICallExpression) ||
                    (exp is IConversionExpression) ||
                    (exp is IAssignmentExpression);
            }
            return bIsComplex;
        }

        public static void AddOnlineExpressionExceptionError(OnlineExpressionException oee,
                IVisuMessageManager messageManager, string stErrMsg, long lSourcePosition)
        {
            // Two exception types append a fixed explanation to the caller's message. All other
            // types report the message as it is, at the same source position.
            if (oee.Type == OnlineExpressionExceptionType.RequiresIECVariable)
            {
                messageManager.AddError(stErrMsg + " " + StringsVisuGenerated.UnsupportedTargetVisuFeature_Error,
                    lSourcePosition);
            }
            else if (oee.Type == OnlineExpressionExceptionType.InvalidIndexAccess)
            {
                messageManager.AddError(stErrMsg + " " +
                    StringsVisuGenerated.InvalidIndexAcces_Error + " " +
                    StringsVisuGenerated.UnsupportedTargetVisuFeature_Error,
                    lSourcePosition);
            }
            else
            {
                messageManager.AddError(stErrMsg, lSourcePosition);
            }
        }

        internal static bool TryToDetermineExpressionType(IOnlineVarRefCreateArguments exprArgs,
                IOnlineVarRefProvider2 varRefProvider, ref ICompiledType resultingType,
                ref TypeClass resultingTypeClass)
        {
            // Returns false and leaves both ref arguments untouched unless parsing succeeds with a
            // typed expression. Callers should therefore preset them to their defaults.
            if (null == exprArgs)
            {
                throw new ArgumentNullException("exprArgs");
            }
                
            OnlineExpressionException oee = null;
            IOnlineExpression oexpr = PluginAccess.OnlineExpressionInterpreterAccess.Parse(
                exprArgs, TypeClass.AnyValue, varRefProvider, out oee);
            if (oee == null)
            {
                // just checking
                PrereleaseChecks.Assert(null != oexpr, "No online expression returned");
                if ((oexpr.Expression != null) && (oexpr.Expression.Type != null))
                {
                    resultingTypeClass = oexpr.ResultingType;
                    resultingType = oexpr.Expression.Type;
                    return true;
                }
            }
            return false;
        }

        public static bool IsEnumBasicTypeNode(IBasicTypeNode node)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }
            // Newer nodes expose enum information directly. Older nodes count as an enum only when
            // they carry at least one enum value. A null EnumValues array would throw here.
            IBasicTypeNode3 nodeEx = node as IBasicTypeNode3;
            if (nodeEx != null)
            {
                return nodeEx.EnumInfo != null;
            }
            return node.EnumValues.Length != 0;
        }

        internal static VisualPaintCommands.FontStyleFlags FontStyleFlagsFromFontStyle(IFontDescription fontDesc)
        {
            FontStyle fs = fontDesc.Style;
            VisualPaintCommands.FontStyleFlags fontStyle = VisualPaintCommands.FontStyleFlags.None;
            // Maps each System.Drawing style bit onto the matching paint command flag one by one.
            // Regular is 0 in FontStyle, so it cannot be tested this way.
            if ((fs & FontStyle.Bold) != 0)
            {
                fontStyle |= VisualPaintCommands.FontStyleFlags.Bold;
            }
            if ((fs & FontStyle.Italic) != 0)
            {
                fontStyle |= VisualPaintCommands.FontStyleFlags.Italic;
            }
            if ((fs & FontStyle.Strikeout) != 0)
            {
                fontStyle |= VisualPaintCommands.FontStyleFlags.Strikeout;
            }
            if ((fs & FontStyle.Underline) != 0)
            {
                fontStyle |= VisualPaintCommands.FontStyleFlags.Underline;
            }

            // Regular and the anti-aliasing modes are not part of FontStyle, so they come only
            // from font descriptions that implement IAdditionalFontStyle.
            if (fontDesc is IAdditionalFontStyle)
            {
                VisualPaintCommands.FontStyleFlags additionalFontStyle =
                    ((IAdditionalFontStyle) fontDesc).AdditionalFontStyle;

                // Each flag is tested with a full mask comparison, so a multi-bit flag is copied
                // only if all of its bits are set.
                if ((additionalFontStyle & VisualPaintCommands.FontStyleFlags.Regular) ==
                        VisualPaintCommands.FontStyleFlags.Regular)
                {
                    fontStyle |= VisualPaintCommands.FontStyleFlags.Regular;
                }

                if ((additionalFontStyle & VisualPaintCommands.FontStyleFlags.NoAntiAliasing) ==
                        VisualPaintCommands.FontStyleFlags.NoAntiAliasing)
                {
                    fontStyle |= VisualPaintCommands.FontStyleFlags.NoAntiAliasing;
                }

                if ((additionalFontStyle & VisualPaintCommands.FontStyleFlags.AntiAliasingCT) ==
                        VisualPaintCommands.FontStyleFlags.AntiAliasingCT)
                {
                    fontStyle |= VisualPaintCommands.FontStyleFlags.AntiAliasingCT;
                }
            }

            return fontStyle;
        }

        internal static IVisualizationStyle GetStyleIfAvailable(
                IVisualisationFactoryCreateArguments createArgs)
        {
            Debug.Assert(null != createArgs, "createArgs != null");

            // Only IVisualizationData4 carries a style. Older data yields null, and callers treat
            // that as no active style.
            IVisualizationData4 vizData = createArgs.VisualizationInstance.VisualizationData as
                IVisualizationData4;
            if (null != vizData)
            {
                return vizData.VisualizationStyle;
            }
            return null;
        }

        /// <summary>
        /// Determines the value to assign for a color, depending on whether a style is used.
        /// </summary>
        /// <param name="namedColor">Data provider</param>
        /// <param name="createArgs">Arbitrary creation data</param>
        /// <param name="stMessage">Message generated or null</param>
        /// <returns>value to assign</returns>
        internal static object DetermineNamedColorAssignmentValue(INamedStyleColor namedColor,
            IVisualisationFactoryCreateArguments createArgs, out string stMessage)
        {
            Debug.Assert(null != namedColor, "namedColor != null");
            Debug.Assert(null != createArgs, "createArgs != null");

            IVisualizationStyle style = GetStyleIfAvailable(createArgs);
            // stMessage stays null only when a style is active and contains the colour. Both other
            // paths set a message but still return a usable value.
            stMessage = null;
            object value; // result
            if (null != style)
            {
                // The style signals a missing colour by setting the wrapper's value to non-zero.
                // The returned colour in that case comes from the fallback passed in.
                ConvertedIECCode.LongWrapper notFound = new ConvertedIECCode.LongWrapper();
                // The fallback is reinterpreted as uint, so colours with the top alpha bit set
                // keep their bit pattern.
                value = style.GetColor(namedColor.CanonicalName,
                    (uint) namedColor.FallbackValue, notFound, createArgs.GlobalContext);
                if (notFound.value != 0)
                {
                    stMessage = string.Format(StringsVisuGenerated.StyleColorNotFound, namedColor.CanonicalName);
                }
            }
            else
            {
                stMessage = string.Format(StringsVisuGenerated.StyleColorNotFoundNoStyleActive, namedColor.CanonicalName);
                // With no style, the fallback is returned in its own type rather than as a uint
                // colour from the style.
                value = namedColor.FallbackValue;
            }
            return value;
        }

        internal static int NamedColorAlphaValue(INamedStyleColor namedColor)
        {
            return namedColor.OriginalColor.A;
        }

        #endregion

        #region Utilities for BinaryWriter and Crc32 checksum

        /// <summary>
        /// Feeds the long as two 4-byte ints, low half first. Cast truncation keeps the low 32
        /// bits, and the shift sign-extends the high half. Changing the order would change every
        /// stored checksum.
        /// </summary>
        internal static void UpdateLong(this Compression.Checksums.Crc32 crc, long l)
        {
            Debug.Assert(null != crc, "crc != null");
            UpdateInt(crc, (int)l);
            UpdateInt(crc, (int)(l>>32));
        }

        internal static void UpdateInt(this Compression.Checksums.Crc32 crc, int i)
        {
            Debug.Assert(null != crc, "crc != null");
            // BitConverter uses the machine byte order, which is little-endian on Windows, so 1 is
            // fed as 01 00 00 00.
            byte[] data = BitConverter.GetBytes(i);
            crc.Update(data);
        }

        #endregion

        public const string ImageWithDefaultValue = "ImageWithDefaultValue";
    } // Utilities
    #endregion

    #region Class InputVariableType 

    /// <summary>
    /// Describes an input variable for code generation purposes
    /// </summary>
    // ================================================================================================

    class InputVariableType : IInputVariableType
    {
        //internal 
        //============================================================================================
        internal InputVariableType(ICompiledType type)
        {
            if (null == type)
            {
                throw new ArgumentNullException("type");
            }
            _type = type;
            // The allowed class is taken from the concrete type. The TypeClass constructor instead
            // leaves Type null and describes only a class of types.
            _allowedTypeClass = type.Class;
        }

        internal InputVariableType(TypeClass tc)
        {
            _type = null;
            _allowedTypeClass = tc;
        }

        //public
        //==============================================================================================
        public ICompiledType Type
        {
            get { return _type; }
        }

        // Type of class kind which is allowed for this input. Can be tcS_Any, tcS_AnyValue, ...
        public TypeClass AllowedTypeClass
        {
            get { return _allowedTypeClass; }
        }

        public static readonly IInputVariableType AnyType = new InputVariableType(TypeClass.AnyValue);

        //private
        //==============================================================================================
        private readonly ICompiledType _type;
        private readonly TypeClass _allowedTypeClass;
    } // class InputVariableType
    #endregion

    #region PrereleaseChecks

    internal static class PrereleaseChecks
    {
        /// <summary>
        /// Evaluated once when the class is first used. Without an engine frame the check is false,
        /// so the asserts are disabled.
        /// </summary>
        public static readonly bool IsPrerelease = (APEnvironment.Engine.Frame != null) &&
            (APEnvironment.FrameForm.Text.EndsWith("(PRERELEASE VERSION - NOT FOR RESALE!)"));

        public static void Assert(bool bCondition, string stMsg)
        {
            if (IsPrerelease)
            {
                Utilities.Assert(bCondition, stMsg);
            }
        }
    }

    #endregion PrereleaseChecks

    /// <summary>
    /// Gathers attributes which are interpreted by the Visu Generator
    /// or should be evaluated by ElreVia, depending on the context.
    /// </summary>
    // ==========================================================================
    internal abstract class Attributes
    {
        public abstract class TypeAssignment
        {
            public const string Source = "TypeAssignSource";
            public const string Destination = "TypeAssignDest";
            public const string UseSystemTypeClass = "TypeAssignUseSystemTypeClass";
        }

        public abstract class SizeAssignment
        {
            public const string Source = "SizeAssignSource";
            public const string Destination = "SizeAssignDest";
        }

        public const string Input = "Input";
        public const string MultipleUsage = "MultipleUsage";
        public const string InputEvent = "InputEvent";
        /// <summary>
        /// Both names can appear on nodes; EventSink2 is the current form.
        /// </summary>
        public const string EventTargetMethodObsolete = "EventSink";	// is replaced by EventTargetMethod
        public const string EventTargetMethod = "EventSink2";
        public const string OwningElement = "OwningElement";

        /// <summary>
        /// Binary code of a flag, defining the set of existing bits,
        /// each flag which is set on this node with a flag constant.
        /// If FlagVariable is set, the flag constants define bit positions,
        /// otherwise bit masks.
        /// </summary>
        public abstract class FlagHandling
        {
            /// <summary>
            /// Variable defining the current value which is modified on actions
            /// every flag is an input with value as allowed type class
            /// if used with an Input Event: default - accept
            /// </summary>
            public const string Value = "FlagValue";

            /// <summary>
            /// Variable defining an offset to be added to the given flag constants,
            /// used for referencing more array elements. FlagOffset is an input with type class Any
            /// </summary>
            public const string Base = "FlagBase";

            /// <summary>
            /// placeholders of processed and resulting variables for a multiselect
            /// so all selected elements can be processed
            /// </summary>
            public const string Variable = "FlagVariable";

            /// <summary>
            /// underlying type according decimal range for values AND variables
            /// used for referencing more array elements. if not used at all: max 32 bits possible on type INT
            /// </summary>
            public const string Offset = "FlagOffset";
        }

        public const string BitOffsetNode = "BitOffsetNode";

        public const string ComplexElementInitProvider = "ComplexElementInitProvider";

        public const string OmitAssign = "OmitAssign";

        public const string AddressAssign = "AddressAssign";

        public const string OnlyVarAccess = "OnlyVarAccess";

        public const string ExactType = "ExactType";

        public const string AllocateText = "AllocateText";

        public const string IgnoreOffline = "IgnoreOffline";

        public const string DataServerInstance = "DataServerInstance";
        public const string DataServerImage = "DataServerImage";

        /// <summary>
        /// None of these flags has a meaning in the context of Generated Visus
        /// </summary>
        public const string Editable = "Editable";
        public const string EditableChilds = "EditableChildren";
        public const string Visible = "Visible";
        public const string VisibleChilds = "VisibleChildren";

        public const string VisuBlobInit = "VisuBlobInit";
        public const string PreventBlobInitRec = "PreventBlobInitRec";

        /// <summary>
        /// Attribute in the NonVisuFbElem group EditA3 specifying which
        /// configid param has a tooltip formatting string for the first part.
        /// </summary>
        public const string ParameterStringOf = "ParameterStringOf";

        public const string NestedElementsList = "ChildElementsList";

        public const string EditorType = "EditorType";

        public const string DynamicTextList = "DynamicTextList";

        public const string ConstantWithOptionalExpression = "ConstantWithOptionalExpression";

        public const string NOT_USABLE_IN_INTEGRATED_VISU = "NotUsableInIntegratedVisu"; // internal use only


        public abstract class AllocateTextValues
        {
            public const string AllocateString = "String";
            public const string AllocateWString = "WString";
        }


        public static class GeneratedVisuAttributes
        {
            // we unify the properties to following format:
            // if the visu has properties set or has incompatible fb init arguments: output attribute are written into ctf
            // if compiled: has following format: visuattr_interfacechecksum_66846276
            // this checksum is used to compare with at initialization runtime
            public const string EmptyInterface = "visuattr_emptyinterface";
            public const string InterfaceChecksum_Prefix = "visuattr_interfacechecksum_";
            [Obsolete("No longer in use")]
            public const string HasInterfaceChecksum = "visuattr_hasinterfacechecksum";
            [Obsolete("No longer in use")]
            public const string HasProfileCompatibilityAttribute = "visuattr_hasprofilecompatibility";

            /// <summary>
            /// Formats the name of an attribute used to store generated visu interface information.
            /// </summary>
            /// <param name="lChecksum">checksum of the needed/populated data blob</param>
            /// <returns>Name of the attribute to be used for the interface information of a generated visu</returns>
            public static string GetInterfaceChecksumAttribute(long lChecksum)
            {
                // Math.Abs keeps the name free of a minus sign, so a checksum and its negation map
                // to the same name. Math.Abs(long.MinValue) throws OverflowException.
                return $"{InterfaceChecksum_Prefix}{Math.Abs(lChecksum)}";
            }

            [Obsolete("No longer in use")]
            public static string GetProfileCompatibilityAttribute(long lProfileCompatibilityId)
            {
                return $"{HasProfileCompatibilityAttribute}{Math.Abs(lProfileCompatibilityId)}";
            }
        }


        public static class EditorTypeValues
        {
            // Allocate Address via Plugin-Interface - allocated internal for all targets
            // editor shows buttons for Drop and external invocation of the plugin command
            public const string Color = "Color";
            public const string Font = "Font";
            public const string GradientColor = "GradientColor";
            public const string Image = "Image";
            public const string ImageWithDefaultValue = "ImageWithDefaultValue";
            public const string ImageConstantOrVariable = "ImageConstantOrVariable";
            public const string Application = "Application";
            public const string Application2 = "Application2";
        }

        public static class NodeIdentificationAttributes
        {
            public const string AcceptsTextListEnum = "AcceptsTextListEnum";
            public const string ComboBoxIntegerAnalyzeNumVar = "ComboBoxIntegerAnalyzeNumVar";
            public const string ComboBoxIntegerSubRange = "ComboBoxIntegerSubRange";
            public const string ComboBoxIntegerVisuStructDynamicTexts = "ComboBoxIntegerVisuStructDynamicTexts";
            public const string SubRangeShowOnlyExistingTexts = "SubRangeShowOnlyExistingTexts";
            public const string TextListEnumName = "TextListEnumName";
            public const string VisuElemsVisuFbElemSimpleTextChanges = "VisuElemsVisuFbElemSimpleTextChanges";
            public const string VisuElemsWinControlsVisuTableElementsTextChanges = "VisuElemsWinControlsVisuTableElementsTextChanges";
            public const string TableBaseElementDataArray = "TableBaseElementDataArray";
            public const string ComboBoxArrayAnalyzeNumVar = "ComboBoxArrayAnalyzeNumVar";
        }
    }
    
    /// <summary>
    /// Key made of project handle and object Guid. Equals and GetHashCode use both fields, so
    /// instances can be used in hash sets and dictionaries.
    /// </summary>
    class ObjectEntry
    {
        private readonly int _iProjectHandle;
        internal int ProjectHandle => _iProjectHandle;

        private readonly Guid _gdObject;
        internal Guid ObjectGuid => _gdObject;

        internal ObjectEntry(int iProjectHandle, Guid gdObject)
        {
            _iProjectHandle = iProjectHandle;
            _gdObject = gdObject;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ObjectEntry other))
                return false;

            return (other._gdObject == _gdObject) && (other._iProjectHandle == _iProjectHandle);
        }

        public override int GetHashCode()
        {
            // XOR of both hashes is consistent with Equals. Equal objects always produce equal
            // hashes, although different objects may still collide.
            return _gdObject.GetHashCode() ^ _iProjectHandle.GetHashCode();
        }
    }
}
