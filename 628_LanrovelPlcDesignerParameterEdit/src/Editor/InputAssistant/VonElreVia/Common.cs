/*
 * Provides the static helpers behind an input assistant for IEC code. Reserved symbols (standard
 * data types, keywords, operators, conversion operators) come from one lazily created scanner.
 * They become assistant items, filtered by optional caller callbacks and by the
 * extended-programming-features setting. Other helpers decide which signatures and variables are
 * shown, and walk object parent chains through the object manager to find applications, devices,
 * target settings and the library managers whose items contribute symbols. They also flatten a
 * signature's variables, inherited ones included. Signature and variable-category collection is
 * handed to collector objects chosen by the selector's structured-view flag, which must be walked
 * before their result is read.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
using System.Linq;
using VarFlag = PELTELOR.ElreVia.Core.LanguageModel.VarFlag;

#endregion

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Declares only static members and is abstract, so it is used through the type name and never
    /// instantiated directly.
    /// </summary>
    public abstract class Common
    {
        #region fields

        /// <summary>
        /// Fixed type labels returned by GetPOUTypeString for the enum, alias, union and structure
        /// signature flags, checked in that order.
        /// </summary>
        private static readonly string ENUM = "ENUM";
        private static readonly string ALIAS = "ALIAS";
        private static readonly string UNION = "UNION";
        private static readonly string STRUCTURE = "STRUCTURE";

        public static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
        public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        /// <summary>
        /// The static constructor seeds this list with IDeviceObject and IPlcLogicObject; the field
        /// is public and mutable, and TypesToExclude hands out this same instance, so any change
        /// made by a caller is seen by every other reader.
        /// </summary>
        public static List<Type> s_typesToExclude = new List<Type>();

        /// <summary>
        /// Cache for the Scanner property; stays null until the first reserved-symbol query.
        /// </summary>
        private static IScanner s_scanner;

        internal const string ATTRIBUTE_UNQUALIFIED_ACCESS = "unqualified-access";

        #endregion

        #region properties

        /// <summary>
        /// Returns the shared list itself rather than a copy, so additions through it change
        /// s_typesToExclude.
        /// </summary>
        public static List<Type> TypesToExclude
        {
            get { return s_typesToExclude; }
        }

        /// <summary>
        /// True when no feature settings manager is available; otherwise reads the language-model
        /// setting, which defaults to true when unset. When false, IsExtendedProgrammingFeature
        /// starts hiding its listed operators.
        /// </summary>
        private static bool SupportsExtendedProgrammingFeatures
        {
            get
            {
                IFeatureSettingsManager featureSettingsManager = APEnvironment.FeatureSettingsMgrOrNull;
                return featureSettingsManager == null ||
                   featureSettingsManager.GetFeatureSettingValue("language-model",
                      "support-extended-programming-features", true);
            }
        }

        /// <summary>
        /// Creates the scanner on first access with empty source text and all four flags false,
        /// then reuses it; here it only supplies operator lists and operator texts, never scans
        /// code.
        /// </summary>
        private static IScanner Scanner
        {
            get
            {
                if (s_scanner == null)
                {
                    s_scanner = APEnvironment.LanguageModelMgr.CreateScanner(String.Empty, false, false, false, false);
                }
                return s_scanner;
            }
        }

        /// <summary>
        /// Guid.Empty when no primary project is open, otherwise that project's active application;
        /// GetTargetSettings uses it as a fallback when an object has no device above it.
        /// </summary>
        public static Guid ActiveApplicationGuid
        {
            get
            {
                var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                return primaryProject == null ? Guid.Empty : primaryProject.ActiveApplication;
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Runs once before the first use of any static member, so TypesToExclude already holds the
        /// two default types when a caller first reads it.
        /// </summary>
        static Common()
        {
            s_typesToExclude.Add(typeof(IDeviceObject));
            s_typesToExclude.Add(typeof(IPlcLogicObject));
        }

        #endregion

        #region public static methods

        #region GetKey

        /// <summary>
        /// Builds a case-insensitive lookup key. The name is upper-cased, then a suffix is added
        /// only for an IPreCompileContext7. With a library path, "_" plus that path is appended,
        /// not upper-cased. With no library path and an empty application guid, "_P" is appended.
        /// Examples: "myFb" with library path "LibX" gives "MYFB_LibX"; with neither path nor
        /// application it gives "MYFB_P"; with a null or older context, or an application guid, it
        /// stays "MYFB". A null name throws.
        /// </summary>
        public static string GetKey(string stName, IPreCompileContext pcc)
        {
            string stKey = stName.ToUpperInvariant();
            if (pcc != null && pcc is IPreCompileContext7)
            {
                IPreCompileContext7 pcc7 = pcc as IPreCompileContext7;
                if (string.IsNullOrEmpty(pcc7.LibraryPath))
                {
                    if (pcc7.ApplicationGuid == Guid.Empty)
                    {
                        stKey += "_P";
                    }
                }
                else
                {
                    stKey += "_" + pcc7.LibraryPath;
                }
            }
            return stKey;
        }

        #endregion

        /// <summary>
        /// Signature filter delegate; returning false leaves the signature out.
        /// </summary>
        public delegate bool CollectSignaturesCallback(IPreCompileContext pcc, ISignature signature,
           ISignature signParent);

        /// <summary>
        /// Variable filter delegate that also receives the owning and top-level signatures;
        /// returning false leaves the variable out.
        /// </summary>
        public delegate bool CollectVariablesCallback(IPreCompileContext pcc, ISignature signature, IVariable variable,
           ISignature signTopLevel);

        /// <summary>
        /// Filter for CollectKeywords, CollectKeywordsSkipBooleanConstants and CollectOperators:
        /// receives the operator and its display text, and returning false drops that item.
        /// </summary>
        public delegate bool CollectOperatorsCallback(Operator op, String stOperator);

        public delegate bool CollectLabelsCallback(ILabelStatement labelStmt);

        /// <summary>
        /// Filter for CollectConversionOperators; receives only the operator name, and returning
        /// false drops it.
        /// </summary>
        public delegate bool CollectConversionOperatorsCallback(string stConversionOperator);

        public delegate bool CollectSubSignaturesCallback(IPreCompileContext pcc, ISignature signature,
           ISignature signSub);

        #region CollectSignatures

        /// <summary>
        /// A null scope is replaced by one built from the selector's project handle and object
        /// guid, so the selector must not be null. The structured-view flag picks a structured or
        /// flat collector; Walk fills it and GetResult must come after Walk.
        /// </summary>
        public static IInputAssistantItem[] CollectSignatures(ISelector selector, bool bSort, InputAssistantScope iasScope)
        {
            if (iasScope == null)
            {
                iasScope = new InputAssistantScope(selector.nProjectHandle, selector.objectGuid);
            }

            SignatureCollector collector;
            if (selector.GetFlag(SelectorFlags.StructuredView))
            {
                collector = new StructuredSignatureCollector(selector, iasScope, bSort);
            }
            else
            {
                collector = new FlatSignatureCollector(selector, iasScope, bSort);
            }
            collector.Walk();
            return collector.GetResult();
        }


        #endregion

        #region CollectStandardTypes

        /// <summary>
        /// Each standard data type except Star is offered in two text forms, GetOperatorText with
        /// false and with true, and the callback can veto each form separately. The dictionary is
        /// keyed by label, so when both forms are the same text only one item remains and the later
        /// write wins. If the scanner returns no types, an empty array comes back.
        /// </summary>
        public static IInputAssistantItem[] CollectStandardTypes(AcceptOperatorEventHandler callback)
        {
            var standardDatatypes = Scanner.GetDataTypes();
            LDictionary<string, IInputAssistantItem> result = new LDictionary<string, IInputAssistantItem>();
            if (standardDatatypes != null)
            {
                var standardDatatype = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardDatatype");
                foreach (var op in standardDatatypes)
                {
                    if (op != Operator.Star)
                    {
                        string label = Scanner.GetOperatorText(op, false);
                        if (callback == null || callback(op, label))
                        {
                            result[label] = new ReservedSymbolInputAssistantItem(label, standardDatatype, ItemFlags.Datatype);
                        }
                        label = Scanner.GetOperatorText(op, true);
                        if (callback == null || callback(op, label))
                        {
                            result[label] = new ReservedSymbolInputAssistantItem(label, standardDatatype,
                               ItemFlags.Datatype);
                        }
                    }
                }
            }

            var resultArray = new IInputAssistantItem[result.Count];
            result.Values.CopyTo(resultArray, 0);
            return resultArray;
        }

        #endregion

        #region CollectKeywords

        /// <summary>
        /// Returns false for every operator while extended features are supported. Only when they
        /// are switched off does it return true, and then just for the twelve operators listed, so
        /// the keyword and operator collectors drop them.
        /// </summary>
        private static bool IsExtendedProgrammingFeature(Operator op)
        {
            if (SupportsExtendedProgrammingFeatures)
                return false;
            switch (op)
            {
                case Operator.Interface:
                case Operator.Extends:
                case Operator.Method:
                case Operator.Property:
                case Operator.Implements:
                case Operator.Abstract:
                case Operator.Super:
                case Operator.This:
                case Operator.Public:
                case Operator.Private:
                case Operator.Protected:
                case Operator.Internal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// TRUE and FALSE are appended after the filtered keywords without passing through the
        /// callback or the extended-feature check, so they are always in the result.
        /// </summary>
        public static LList<IInputAssistantItem> CollectKeywords(IECLanguage language,
           CollectOperatorsCallback callbackCollectorOperators)
        {
            LList<IInputAssistantItem> result = CollectKeywordsSkipBooleanConstants(language, callbackCollectorOperators);
            String groupName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Keyword");
            result.Add(new ReservedSymbolInputAssistantItem("TRUE", groupName, ItemFlags.Keyword));
            result.Add(new ReservedSymbolInputAssistantItem("FALSE", groupName, ItemFlags.Keyword));
            return result;
        }

        /// <summary>
        /// Same keyword list as CollectKeywords but without TRUE and FALSE. Per keyword, extended
        /// features are removed first, then the callback decides; an empty list comes back when the
        /// scanner has no keywords for the language.
        /// </summary>
        public static LList<IInputAssistantItem> CollectKeywordsSkipBooleanConstants(IECLanguage language,
           CollectOperatorsCallback callbackCollectorOperators)
        {
            // Reads the scanner's keyword list for the given language.
            var keywords = Scanner.GetKeywords(language);

            LList<IInputAssistantItem> result = new LList<IInputAssistantItem>();
            String groupName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Keyword");
            if (keywords != null)
            {
                foreach (var kw in keywords)
                {
                    // Text is taken before the filters because the callback needs it as its second
                    // argument.
                    string strOp = Scanner.GetOperatorText(kw);

                    if (IsExtendedProgrammingFeature(kw))
                        continue;
                    if (callbackCollectorOperators == null || callbackCollectorOperators(kw, strOp))
                        result.Add(new ReservedSymbolInputAssistantItem(strOp, groupName, ItemFlags.Keyword));
                }
            }

            return result;
        }

        #endregion

        #region CollectOperators

        /// <summary>
        /// Per operator, ARRAY coordinates are always skipped. In IntelliSense mode, short texts
        /// and two special operators are removed as well. Then extended features are filtered and
        /// finally the callback decides. Items keep the scanner's order.
        /// </summary>
        public static LList<IInputAssistantItem> CollectOperators(IECLanguage language,
           Common.CollectOperatorsCallback callbackCollectorOperatos, bool bIntelliSense)
        {
            var operators = Scanner.GetOperators(language);
            LList<IInputAssistantItem> result = new LList<IInputAssistantItem>();
            if (operators != null)
            {
                String groupName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Operator");
                foreach (var op in operators)
                {
                    if (op == Operator.ArrayCoord)
                    {
                        // special handling for "ARRAY[..]"
                        continue;
                    }

                    string strOp = Scanner.GetOperatorText(op);

                    if (bIntelliSense)
                    {
                        // Texts of one or two characters are usually too short to be useful as
                        // completions, so they are dropped, except for the listed assignment,
                        // comparison and logic operators. For example, an operator whose text is
                        // "+" (length 1) is skipped, while LessEqual with "<=" (length 2) is kept.
                        if (strOp.Length <= 2 && op != Operator.Assign && op != Operator.CurrentLocation
                            && op != Operator.LessEqual && op != Operator.LessThan && op != Operator.Greater
                            && op != Operator.GreaterEqual && op != Operator.AND && op != Operator.Or
                            && op != Operator.EQ && op != Operator.NE && op != Operator.GT && op != Operator.GE)
                        {
                            continue;
                        }

                        // W and Z are dropped only when their text begins with "__"; other
                        // operators with that prefix stay.
                        if (strOp.StartsWith("__"))
                        {
                            if (op == Operator.W) continue;
                            if (op == Operator.Z) continue;
                        }
                    }

                    if (IsExtendedProgrammingFeature(op))
                        continue;
                    if (callbackCollectorOperatos == null || callbackCollectorOperatos(op, strOp))
                    {
                        result.Add(new ReservedSymbolInputAssistantItem(strOp, groupName, ItemFlags.Operator));
                    }
                }
            }

            return result;
        }

        #endregion

        #region CollectConversionOperators

        /// <summary>
        /// Prefers the overloaded conversion operator names from the precompile smart coding
        /// service. It falls back to the scanner's list when that service is missing or returns
        /// null. Both return paths hand back the same list, which is empty when neither source
        /// yields names.
        /// </summary>
        public static LList<IInputAssistantItem> CollectConversionOperators(CollectConversionOperatorsCallback callback)
        {
            ILMPreCompileSmartCodingService2 preCompile = APEnvironment.LMServiceProvider.PreCompileSmartCodingService as ILMPreCompileSmartCodingService2;
            IEnumerable<string> names = preCompile != null ? preCompile.GetOverloadedConversionOperators() : null;
            if (names == null)
                names = Scanner.GetConversionOperators();
            var operators = names;
            LList<IInputAssistantItem> result = new LList<IInputAssistantItem>();
            if (operators != null)
            {
                String groupName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConversionOperator");
                foreach (string strOp in operators)
                {
                    if (callback == null || callback(strOp))
                    {
                        result.Add(new ReservedSymbolInputAssistantItem(strOp, groupName, ItemFlags.ConversionOperator));
                    }
                }

                return result;
            }

            return result;
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Name-based test only; no object lookup is done. Names under ten characters and names not
        /// starting with "IOC" return false before the three prefix comparisons run. For example,
        /// "IOCONFIG_GLOBALS" (16 characters) returns true, and "IOC_X" returns false at the length
        /// check. A null signature throws.
        /// </summary>
        public static bool IsIOConfigGVL(ISignature signature)
        {
            // only do a fast check here
            String signatureName = signature.Name;
            if (signatureName.Length < 10)
            {
                return false;
            }
            if (signatureName[0] == 'I' && signatureName[1] == 'O' && signatureName[2] == 'C')
            {
                if (signature.Name.StartsWith("IOCONFIG_GLOBALS_MAPPING")
                    || signature.Name.StartsWith("IOCONFIG_GLOBALS")
                    || signature.Name.StartsWith("IOCONFIGREMOTE_GLOBALS"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asserts a non-null signature in debug builds only, then shows the GVL icon for I/O
        /// configuration lists or for signatures carrying the inputassistant_usegvlicon attribute.
        /// </summary>
        public static bool UseGVLIcon(ISignature signature)
        {
            System.Diagnostics.Debug.Assert(signature != null, "signature != null");
            return IsIOConfigGVL(signature) || signature.HasAttribute("inputassistant_usegvlicon");
        }

        /// <summary>
        /// Decides whether a signature is listed. I/O configuration lists always are. Otherwise the
        /// signature is hidden if any of these holds: it is marked hidden, compiler-internal or
        /// excluded from the assistant; it is a secondary-scope signature from a library; the
        /// visibility helper hides it under the fixed mask and it is not a property; or it is
        /// implicit code. Even then, the show attribute keeps it listed.
        /// </summary>
        public static bool Check(ISignature signature)
        {
            if (IsIOConfigGVL(signature))
            {
                return true;
            }
            if (
               signature.GetFlag(SignatureFlag.Hidden)
               || signature.GetFlag(SignatureFlag.CompilerInternal)
               || signature.GetFlag(SignatureFlag.NoInputAssistant)
               || (signature.GetFlag(SignatureFlag.SecondaryScope) && !String.IsNullOrEmpty(signature.LibraryPath)
               || (VisibilityUtil.IsHiddenSignature(signature, (GUIHidingFlags) 0x6000000000000000L)
               && !signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
               || signature.HasAttribute(CompileAttributes.ATTRIBUTE_IMPLICIT_CODE))
               )
            {
               if (!signature.HasAttribute(CompileAttributes.ATTRIBUTE_SHOW))
               {
                  return false;
               }
            }
            return true;
        }

        /// <summary>
        /// A variable is shown unless the visibility helper reports it hidden for this signature
        /// under the complemented mask; signCurrent is the signature being edited, which the helper
        /// can use for access decisions.
        /// </summary>
        public static bool Check(ISignature6 signature, IVariable variable, ISignature signCurrent)
        {
            return !VisibilityUtil.IsHiddenVariable(signature, variable,
               ~(GUIHidingFlags) 0xFFFFFFFFFFF8L,
               signCurrent);
        }

        /// <summary>
        /// Passes null for both signatures, so the visibility decision rests on the variable alone.
        /// </summary>
        [Obsolete("Use Check(ISignature6, IVariable) instead")]
        public static bool Check(IVariable variable)
        {
            return Check(null, variable, null);
        }

        /// <summary>
        /// Pointers, references and user-defined types count as structured; arrays recurse into
        /// their element type, so ARRAY OF ARRAY OF a struct is structured while ARRAY OF INT is
        /// not. Null, and an array type that is not an IArrayType, give false.
        /// </summary>
        public static bool IsStructured(IType type)
        {
            if (type == null)
            {
                return false;
            }

            switch (type.Class)
            {
                case TypeClass.Pointer:
                case TypeClass.Ref:
                case TypeClass.UserDef:
                    return true;
                case TypeClass.Array:
                    IArrayType arrayType = type as IArrayType;
                    if (arrayType == null)
                    {
                        return false;
                    }
                    return IsStructured(arrayType.Base);
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only when both signatures exist, both have a parent object, they are distinct
        /// instances, and they share the same parent guid. A signature is never its own brother,
        /// and top-level signatures never count as brothers.
        /// </summary>
        public static bool IsBrother(ISignature signature1, ISignature signature2)
        {
            if ((signature1 != null) && (signature2 != null))
            {
                if (!(signature1.ParentObjectGuid == Guid.Empty) && !(signature2.ParentObjectGuid == Guid.Empty))
                {
                    // Interface-typed comparison, so this checks reference identity, not equal
                    // content.
                    if (signature1 == signature2)
                    {
                        return false;
                    }

                    if (signature1.ParentObjectGuid == signature2.ParentObjectGuid)
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Two cases return true. In the first, the signature is a method or action whose parent is
        /// signCurrent and which is not a property accessor. In the second, signCurrent has a
        /// parent and that parent is also the signature's parent; this case has no POU-type check.
        /// Either null argument gives false.
        /// </summary>
        public static bool IsCallableChildMethod(ISignature signature, ISignature signCurrent)
        {
            if ((signCurrent != null) && (signature != null))
            {
                if ((signature.ParentObjectGuid != Guid.Empty) &&
                   (signature.ParentObjectGuid == signCurrent.ObjectGuid))
                {
                    if (signature.POUType == Operator.Method || signature.POUType == Operator.Action)
                    {
                        if (!signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                        {
                            return true;
                        }
                    }
                }

                if (signCurrent.ParentObjectGuid != Guid.Empty)
                {
                    if (signCurrent.ParentObjectGuid == signature.ParentObjectGuid)
                    {
                        return true;
                    }
                }
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns false as soon as one of signParent's sub-signatures has the same name as signSub
        /// (ordinal, case-sensitive); otherwise true, including when the list is empty. The context
        /// must return a list, since a null list would throw.
        /// </summary>
        public static bool IsDerived(IPreCompileContext pcc, ISignature signSub, ISignature signParent)
        {
            IList<ISignature> subSignatures = pcc.GetSubSignatures(signParent.ObjectGuid);
            foreach (ISignature sigSub in subSignatures)
            {
                if (sigSub.Name == signSub.Name)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Outside programs, variables flagged input, output, in-out, protected or private are
        /// accessible. A variable with none of these flags is accessible only if it is local or
        /// internal and the POU allows instance variables: a function block always, a class only
        /// when the global smart coding option is on, and any POU when the parameter is true. For
        /// programs, and for anything not accepted above, only the property attribute grants
        /// access. Example: a local in a function, with the parameter false, returns false.
        /// </summary>
        public static bool CheckAccess(ISignature signature, IVariable variable, bool ShowAllInstanceVars)
        {
            if (signature.POUType != Operator.Prog)
            {
                if (!variable.GetFlag(VarFlag.Input) && !variable.GetFlag(VarFlag.Output) && !variable.GetFlag(VarFlag.InOut)
                    && !variable.GetFlag(VarFlag.Protected) && !variable.GetFlag(VarFlag.Private))
                {
                    if (signature.POUType == Operator.Funcblock || (signature.POUType == Operator.Class && SmartCodingOptionsHelper.ShowAllInstanceVars) || ShowAllInstanceVars)
                    {
                        if (variable.GetFlag(VarFlag.Local) || variable.GetFlag(VarFlag.Internal))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    return true;
                }
            }
            if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns the name of the object holding the variable's declaration, or null. Library
        /// contexts look up the project whose Id matches the library path; when none matches, the
        /// primary project handle is kept. A primary project must be open, since its handle is read
        /// before any check.
        /// </summary>
        public static String FindOriginBySourcePosition(IPreCompileContext pcc, IVariable variable)
        {
            if ((pcc != null) && (variable != null) && variable.SourcePosition != null &&
               (variable.SourcePosition.ObjectGuid != Guid.Empty))
            {
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                if (!string.IsNullOrEmpty(pcc.LibraryPath))
                {
                    var project = GetProjectByLibraryId(pcc.LibraryPath);
                    if (project != null)
                        nProjectHandle = project.Handle;
                }
                IMetaObjectStub mos = null;
                // Checks existence first so the stub is only fetched for objects present in the
                // chosen project.
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, variable.SourcePosition.ObjectGuid))
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, variable.SourcePosition.ObjectGuid);
                return (mos != null) ? mos.Name : null;
            }

            return null;
        }

        /// <summary>
        /// Returns the first loaded project whose Id equals the given library id, ignoring case, or
        /// null.
        /// </summary>
        public static IProject GetProjectByLibraryId(string stLibraryId)
        {
            foreach (var project in APEnvironment.Engine.Projects.Projects)
            {
                if (String.Compare(project.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
                    return project;
            }
            return null;
        }

	    /// <summary>
	    /// Follows an alias chain to the POU type of the first non-alias signature. Only an alias
	    /// with exactly one user-defined-typed variable is followed; the referenced signature is
	    /// found through the scope and recursed into while it is itself an alias. Example: alias A
	    /// refers to alias B, which refers to struct S: A, then B, then S's POU type is returned.
	    /// Unresolvable steps yield Operator.Unknown.
	    /// </summary>
	    public static Operator ResolveAliasType(InputAssistantScope iaScope, IPreCompileContext pcc, ISignature signature)
		 {
			 if (!signature.GetFlag(SignatureFlag.Equiv))
			 {
				 return Operator.Unknown;
			 }
			 var vars = signature.All;
			 if (vars.Length != 1)
			 {
				 return Operator.Unknown;
			 }
			 var var = vars[0];
			 if (!(var.Type != null && var.Type.Class == TypeClass.UserDef))
				return Operator.Unknown;

			IUserdefType userDefType = var.Type as IUserdefType;
		    IPreCompileContext currentPcc = null;
		    // The returned context is not used; recursion keeps passing the original pcc.
		    ISignature sigBase = iaScope.FindSignature(pcc, userDefType, out currentPcc);
		    if (sigBase == null)
		    {
			    return Operator.Unknown;
		    }
		    if (sigBase.GetFlag(SignatureFlag.Equiv))
		    {
			    return ResolveAliasType(iaScope, pcc, sigBase);
		    }
		    return sigBase.POUType;
	    }

        /// <summary>
        /// Flag checks run in a fixed precedence: enum, alias, union, structure, then property,
        /// with transition taking priority inside property. For example, a signature flagged both
        /// Enum and Equiv reports "ENUM". Anything else falls back to the scanner's text for its
        /// POU type. Null throws ArgumentNullException.
        /// </summary>
        public static String GetPOUTypeString(ISignature signature)
        {
            if (signature == null) throw new ArgumentNullException("signature");

            if (signature.GetFlag(SignatureFlag.Enum))
            {
                return ENUM;
            }
            if (signature.GetFlag(SignatureFlag.Equiv))
            {
                return ALIAS;
            }
            if (signature.GetFlag(SignatureFlag.Union))
            {
                return UNION;
            }
            if (signature.GetFlag(SignatureFlag.Struct))
            {
                return STRUCTURE;
            }
            if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
            {
                if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
                {
                    return "TRANSITION";
                }
                return "PROPERTY";
            }
            return Scanner.GetOperatorText(signature.POUType);
        }


        public static String GetTypeString(IVariable variable)
        {
            if (variable != null && variable.Type != null)
            {
                if (variable.Type.Class == TypeClass.Bit)
                {
                    return "BIT";
                }
                if (variable.Type.Class == TypeClass.Ref)
                {
                    if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                        return "REFERENCE TO " + variable.Type;
                    else
                        return variable.Type.ToString();
                }

                return variable.Type.ToString();
            }
            return String.Empty;
        }


        /// <summary>
        /// Default-form operator text from the shared scanner, for callers outside this class.
        /// </summary>
        public static String GetOperatorText(Operator op)
        {
            return Scanner.GetOperatorText(op);
        }

        /// <summary>
        /// Starts at the object itself and climbs parent links until a stub's type is an
        /// application object, so the nearest enclosing application wins. It returns Guid.Empty at
        /// the root, when a stub cannot be found, or for a negative handle or empty guid.
        /// </summary>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
        {
            if (nProjectHandle >= 0 && objectGuid != Guid.Empty)
            {
                IMetaObjectStub basemos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                while (basemos != null)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(basemos.ObjectType))
                    {
                        return basemos.ObjectGuid;
                    }
                    if (basemos.ParentObjectGuid == Guid.Empty)
                    {
                        break;
                    }
                    basemos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, basemos.ParentObjectGuid);
                }
                return Guid.Empty;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Has two modes. With an empty object guid, it scans every object the manager returns for
        /// the project and keeps each application. With a real, existing object, it climbs from
        /// that object to the root and adds every application on the way, innermost first. It
        /// returns null for a negative handle, an unknown object, or a null object list, and an
        /// empty list when nothing matches.
        /// </summary>
        public static LList<Guid> FindApplicationGuids(int nProjectHandle, Guid objectGuid)
        {
            LList<Guid> guids = new LList<Guid>();
            if (nProjectHandle >= 0 && objectGuid == Guid.Empty)
            {
                Guid[] rootObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                if (rootObjectGuids == null)
                {
                    return null;
                }
                foreach (Guid guid in rootObjectGuids)
                {
                    IMetaObjectStub basemos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                    if (((basemos != null) && typeof(IApplicationObject).IsAssignableFrom(basemos.ObjectType)))
                    {
                        guids.Add(guid);
                    }
                }
            }
            else if (nProjectHandle >= 0 && objectGuid != Guid.Empty
                && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                IMetaObjectStub basemos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                while (basemos != null)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(basemos.ObjectType))
                    {
                        guids.Add(basemos.ObjectGuid);
                    }
                    // Stops at the root or at a parent missing from the project, so a broken chain
                    // ends the walk without error.
                    if (basemos.ParentObjectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, basemos.ParentObjectGuid))
                    {
                        break;
                    }
                    basemos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, basemos.ParentObjectGuid);
                }
            }
            else
            {
                return null;
            }

            return guids;
        }


        /// <summary>
        /// Finds the device above the object, and if there is none, the device above the active
        /// application of the same project handle. It then reads that device and looks up target
        /// settings by its device identification. Returns null when no device is found or the
        /// object is not a device object.
        /// </summary>
        public static ITargetSettings GetTargetSettings(int nProjectHandle, Guid objectGuid)
        {
            Guid deviceGuid = GetDeviceGuid(nProjectHandle, objectGuid);
            if (deviceGuid == Guid.Empty)
            {
                Guid activeApplication = ActiveApplicationGuid;
                if (activeApplication != Guid.Empty)
                {
                    deviceGuid = GetDeviceGuid(nProjectHandle, activeApplication);
                }
            }
            if (deviceGuid != Guid.Empty)
            {
                Object metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
                {
                    if (metaObject != null)
                    {
                        if (((IMetaObject)metaObject).Object is IDeviceObject)
                        {
                            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(
                               ((IDeviceObject)((IMetaObject)metaObject).Object).DeviceIdentification);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the object itself first, so a device guid maps to itself; otherwise it climbs
        /// parents and returns the nearest device. It returns Guid.Empty for invalid input, at the
        /// root, or when a parent is missing or unreadable.
        /// </summary>
        public static Guid GetDeviceGuid(int nProjectHandle, Guid guid)
        {
            if (nProjectHandle >= 0 && guid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);

                if (mo == null)
                {
                    return Guid.Empty;
                }

                if (mo.Object is IDeviceObject)
                {
                    return mo.ObjectGuid;
                }

                while (mo.ParentObjectGuid != Guid.Empty)
                {
                    if (!APEnvironment.ObjectMgr.ExistsObject(mo.ProjectHandle, mo.ParentObjectGuid))
                    {
                        return Guid.Empty;
                    }
                    mo = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ParentObjectGuid);
                    if (mo == null)
                    {
                        return Guid.Empty;
                    }
                    if (mo.Object is IDeviceObject)
                    {
                        return mo.ObjectGuid;
                    }
                }
                return Guid.Empty;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// True when the parent chain reaches a top-level object without passing an application;
        /// the object itself counts, so an application is never a pool object. Example: a POU
        /// directly under the project root gives true, while a POU inside an application gives
        /// false. Invalid input or a missing parent gives false.
        /// </summary>
        public static bool IsPoolObject(int nProjectHandle, Guid objectGuid)
        {
            if (nProjectHandle >= 0 && objectGuid != Guid.Empty
                && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                IMetaObjectStub basemos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                while (basemos != null)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(basemos.ObjectType))
                    {
                        return false;
                    }
                    if (basemos.ParentObjectGuid == Guid.Empty)
                    {
                        return true;
                    }
                    if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, basemos.ParentObjectGuid))
                    {
                        return false;
                    }
                    basemos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, basemos.ParentObjectGuid);
                }
            }
            return false;
        }

        /// <summary>
        /// Maps library paths to the library manager items whose symbols the assistant should
        /// offer. It first gathers the top-level library manager and then the one directly under
        /// each relevant application. Pool objects use every application in the project; other
        /// objects use the applications above them. Every item is then filtered and added by path.
        /// The dictionary is empty when the handle is negative or no primary project is open.
        /// </summary>
        public static LDictionary<string, ILibManItem> GetLibManItems(InputAssistantScope iaScope, bool bAll)
        {
            int nProjectHandle = iaScope.ProjectHandle;
            Guid objectGuid = iaScope.ObjectGuid;
            LDictionary<string, ILibManItem> ret = new LDictionary<string, ILibManItem>();

            if (nProjectHandle >= 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                LList<ILibManObject> libMans = new LList<ILibManObject>();

                Guid[] parentYet = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                foreach (Guid parent in parentYet)
                {
                    IMetaObjectStub testMos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parent);
                    // Only parentless library managers count here; application-level ones are
                    // collected in the loop further down.
                    if (testMos.ParentObjectGuid == Guid.Empty
                       && typeof(ILibManObject).IsAssignableFrom(testMos.ObjectType))
                    {
                        libMans.Add((ILibManObject)APEnvironment.ObjectMgr
                           .GetObjectToRead(testMos.ProjectHandle, parent).Object);
                        break; // there's only one (visible) libman per project
                    }
                }

                LList<Guid> applicationGuids = null;


                // Pool objects have no application of their own, so every application in the
                // project supplies library managers; other objects use only the applications
                // enclosing them.
                if (IsPoolObject(nProjectHandle, objectGuid))
                {
                    applicationGuids = FindApplicationGuids(nProjectHandle, Guid.Empty);
                }
                else
                {
                    applicationGuids = FindApplicationGuids(nProjectHandle, objectGuid);
                }
                if (applicationGuids != null && applicationGuids.Count > 0)
                {
                    foreach (Guid appGuid in applicationGuids)
                    {
                        IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid);
                        foreach (Guid subObjectGuid in app.SubObjectGuids)
                        {
                            IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle,
                               subObjectGuid);
                            if (typeof(ILibManObject).IsAssignableFrom(mosSub.ObjectType))
                            {
                                libMans.Add((ILibManObject)APEnvironment.ObjectMgr
                                   .GetObjectToRead(mosSub.ProjectHandle, mosSub.ObjectGuid).Object);
                                break; // there's only one (visible) libman per project
                            }
                        }
                    }
                }

                bool bShowSystemSymbols = SmartCodingOptionsHelper.ShowSystemSymbols;
                bool rootProjectIsLibrary = APEnvironment.Engine.Projects.PrimaryProject.Library;
                foreach (ILibManObject libMan in libMans)
                {
                    foreach (ILibManItem attributesItem in libMan)
                    {
                        IExtendedLibManItemAttributes2 attributes = attributesItem as IExtendedLibManItemAttributes2;
                        if (attributes != null)
                        {
                            // check if this library should be parsed because of ShowSystemSymbols option
                            bool bParseForSystem = true;
                            // System libraries are filtered only when the root project is not
                            // itself a library, the ShowSystemSymbols option is off, and bAll is
                            // false. An item with no path, or an unresolved placeholder, is
                            // skipped entirely with its dependencies. Otherwise it is kept only if
                            // its project info holds ShowSmartCodingInfo as boolean true. An
                            // exception leaves bParseForSystem true, so the item is kept.
                            if (!rootProjectIsLibrary && attributes.SystemLibrary && !bShowSystemSymbols && !bAll)
                            {
                                try
                                {
                                    string stPath = iaScope.GetLibraryPath(attributesItem);
                                    if (string.IsNullOrEmpty(stPath) ||
                                       (attributesItem is IPlaceholderLibManItem &&
                                       ((IPlaceholderLibManItem) attributesItem).EffectiveResolution == null))
                                    {
                                        continue;
                                    }
                                    bool bShowSmartCodingInfo = false;
                                    IManagedLibraryRepository rep = null;
                                    IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(stPath, out rep);
                                    if (lib != null)
                                    {
                                        PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject projectInfo = lib.ProjectInfo;
                                        object oObtainedValue = null;
                                        if (projectInfo != null)
                                        {
                                            if (projectInfo.ContainsValue("ShowSmartCodingInfo"))
                                            {
                                                Object value = projectInfo.GetValue("ShowSmartCodingInfo");
                                                oObtainedValue = value;

                                                if (value is bool)
                                                {
                                                    if ((bool) oObtainedValue)
                                                    {
                                                        bShowSmartCodingInfo = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if (!bShowSmartCodingInfo)
                                    {
                                        bParseForSystem = false;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }

                            // get library path
                            if (bParseForSystem && !String.IsNullOrEmpty(attributesItem.Namespace))
                            {
                                string stPath = iaScope.GetLibraryPath(attributesItem);
                                if (stPath != String.Empty)
                                {
                                    if (!ret.ContainsKey(stPath))
                                    {
                                        ret.Add(stPath, attributesItem);
                                    }
                                }
                                // resolve dependencies
                                foreach (ILibManItem dependingItem in iaScope.GetDependencies(attributesItem))
                                {
                                    IExtendedLibManItemAttributes2 dattributes = dependingItem as IExtendedLibManItemAttributes2;
                                    if (dattributes != null && dattributes.PublishSymbolsInContainer &&
                                       !dattributes.HideWhenReferencedAsDependency
                                       && !String.IsNullOrEmpty(dependingItem.Namespace))
                                    {
                                        stPath = iaScope.GetLibraryPath(dependingItem);
                                        if (stPath != String.Empty)
                                        {
                                            if (!ret.ContainsKey(stPath))
                                            {
                                                ret.Add(stPath, dependingItem);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                } // foreach (ILibManObject libMan in libMans)
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Treats two signatures as equal when they hold the same variable names and each pair
        /// agrees on the input, in-out and output flags. Types and other flags are not compared.
        /// Example: same names but one side marks a variable as input and the other as output gives
        /// false. Both must be non-null.
        /// </summary>
        private static bool AreSignaturesEqual(ISignature signature1, ISignature signature2)
        {
            Debug.Assert(signature1 != null);
            Debug.Assert(signature2 != null);
            foreach (IVariable var in signature1.All)
            {
                IVariable var2 = signature2[var.Name];
                if ((var2 == null) || (var.GetFlag(VarFlag.Input) != var2.GetFlag(VarFlag.Input))
                    || (var.GetFlag(VarFlag.InOut) != var2.GetFlag(VarFlag.InOut))
                    || (var.GetFlag(VarFlag.Output) != var2.GetFlag(VarFlag.Output)))
                {
                    return false;
                }
            }
            // The first loop only checks names from signature1; this second pass catches names
            // that exist only in signature2.
            foreach (IVariable var in signature2.All)
            {
                if (signature1[var.Name] == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Splits a signature's variables into input, in-out and output lists plus an all list; the
        /// same VariableInfo object sits in its category list and in the all list. For ISignature2,
        /// inherited variables come first, base before derived. Each goes to the first matching
        /// category among input, in-out and output. Locals and temps appear only in the all list,
        /// and variables with none of these flags are dropped. Null throws.
        /// </summary>
        internal static void GetAllVariables(ISignature signature, out LList<VariableInfo> inputList,
           out LList<VariableInfo> inOutList, out LList<VariableInfo> outputList, out LList<VariableInfo> allList)
        {
            if (signature == null) throw new ArgumentNullException("signature");

            inputList = new LList<VariableInfo>();
            inOutList = new LList<VariableInfo>();
            outputList = new LList<VariableInfo>();
            allList = new LList<VariableInfo>();

            if (signature is ISignature2)
            {
                LList<VariableInfo> allListParsed = new LList<VariableInfo>();
                LDictionary<ISignature2, Object> RecursionCheck = new LDictionary<ISignature2, object>();
                GetAllVariables((ISignature2)signature, allListParsed, null, RecursionCheck);
                foreach (VariableInfo var in allListParsed)
                {
                    if (var.Variable.GetFlag(VarFlag.Input))
                    {
                        inputList.Add(var);
                        allList.Add(var);
                    }
                    else if (var.Variable.GetFlag(VarFlag.InOut))
                    {
                        inOutList.Add(var);
                        allList.Add(var);
                    }
                    else if (var.Variable.GetFlag(VarFlag.Output))
                    {
                        outputList.Add(var);
                        allList.Add(var);
                    }
                    else if (var.Variable.GetFlag(VarFlag.Local) || var.Variable.GetFlag(VarFlag.Temp))
                    {
                        allList.Add(var);
                    }
                }
            }
            else
            {
                // Older signatures carry no base information, so only their own variables are
                // listed, without an inherited-from name; temps are found by scanning All for the
                // Temp flag.
                foreach (IVariable variable in signature.Inputs)
                {
                    VariableInfo varInfo = new VariableInfo(variable);
                    inputList.Add(varInfo);
                    allList.Add(varInfo);
                }
                foreach (IVariable variable in signature.InOuts)
                {
                    VariableInfo varInfo = new VariableInfo(variable);
                    inOutList.Add(varInfo);
                    allList.Add(varInfo);
                }
                foreach (IVariable variable in signature.Outputs)
                {
                    VariableInfo varInfo = new VariableInfo(variable);
                    outputList.Add(varInfo);
                    allList.Add(varInfo);
                }
                foreach (IVariable variable in signature.Locals)
                {
                    VariableInfo varInfo = new VariableInfo(variable);
                    allList.Add(varInfo);
                }
                var all = signature.All;
                foreach (IVariable variable in all)
                {
                    if (variable.GetFlag(VarFlag.Temp))
                    {
                        VariableInfo varInfo = new VariableInfo(variable);
                        allList.Add(varInfo);
                    }
                }
            }

        }


        /// <summary>
        /// Recurses into the base signature before adding this signature's own variables, so
        /// ancestors' variables come first. Each level is tagged with its own OrgName, and the
        /// starting signature gets the caller's tag, null at the top. Example: C extends B, which
        /// extends A. The list holds A's variables tagged with A's name, then B's tagged with B's,
        /// then C's with null.
        /// </summary>
        private static void GetAllVariables(ISignature2 signature, LList<VariableInfo> listToFill,
           String stInheritedFrom, LDictionary<ISignature2, Object> htRecursionCheck)
        {
            ISignature2 baseSign = GetBaseSignature(signature);
            if (baseSign != null)
            {
                // The shared dictionary records every base already visited, so a base reached
                // twice, or a cycle through a base, is not walked again.
                if (!htRecursionCheck.ContainsKey(baseSign))
                {
                    htRecursionCheck.Add(baseSign, null);
                    GetAllVariables(baseSign, listToFill, baseSign.OrgName, htRecursionCheck);
                }
            }

            var all = signature.All;
            foreach (IVariable var in all)
            {
                listToFill.Add(new VariableInfo(var, stInheritedFrom));
            }
        }


        /// <summary>
        /// Returns null when there is no EXTENDS expression, no precompile context, or the global
        /// lookup does not produce an ISignature2. The lookup uses a scope created with an empty
        /// object guid, so the base expression is resolved globally.
        /// </summary>
        private static ISignature2 GetBaseSignature(ISignature2 signature)
        {
            if (signature == null) return null;
            if (signature.BaseExpression == null) return null;
            var pcc2 = GetPrecompileContextOfSignature(signature);
            if (pcc2 == null) return null;
            var scope = pcc2.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
            var baseSignatures = scope.FindSignatureGlobal(signature.BaseExpression);
            return baseSignatures as ISignature2;
        }

        /// <summary>
        /// A library signature is matched to the library context with the same path, ignoring case,
        /// or null if none. Any other signature is located by object guid through the language
        /// model manager, and the context that lookup reports is returned when it is an
        /// IPreCompileContext2.
        /// </summary>
        private static IPreCompileContext2 GetPrecompileContextOfSignature(ISignature signature)
        {
            if (signature == null) return null;
            if (!String.IsNullOrEmpty(signature.LibraryPath))
            {
                foreach (IPreCompileContext2 pcc2 in APEnvironment.LanguageModelMgr.LibraryContexts)
                {
                    if (String.Equals(signature.LibraryPath, pcc2.LibraryPath, StringComparison.OrdinalIgnoreCase))
                    {
                        return pcc2;
                    }
                }
                return null;
            }

            IPreCompileContext pcc;
            APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out pcc);
            return pcc as IPreCompileContext2;
        }


        /// <summary>
        /// Same pattern as CollectSignatures: the structured-view flag chooses the collector, and
        /// Walk must run before GetResult. Unlike CollectSignatures, the scope is passed on as
        /// given and never built here when null.
        /// </summary>
        public static IInputAssistantItem[] CollectVariableCategory(ISelector selector, InputAssistantScope iaScope)
        {
            VariableCategoriesCollectorBase collector;
            if (selector.GetFlag(SelectorFlags.StructuredView))
            {
                collector = new StructuredVariableCategoriesCollector(selector, iaScope);
            }
            else
            {
                collector = new FlatVariableCategoriesCollector(selector, iaScope);
            }
            collector.Walk();
            return collector.GetResult();
        }

        #endregion

        #endregion
    }
}
