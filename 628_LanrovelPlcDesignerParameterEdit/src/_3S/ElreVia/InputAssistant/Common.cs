/*
 * Gathers the entries that an input assistant offers: keywords, operators, standard data types,
 * conversion operators, signatures, variable categories and library manager items. It also holds
 * the rules that decide which signatures and variables are shown. Every static method that needs
 * operator text or operator lists shares one scanner, which is created on first use. Several
 * helpers walk the object tree upward by parent GUID to find the enclosing application or device,
 * and these results decide which target settings and library managers apply. Signature and
 * category collection is handed to structured or flat collector objects, which must be walked
 * before their result is read.
 */
using Lanrovel.PlcDesigner.ParameterEditor.Plugin;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ExtensionRegistry;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.ExtensionRegistry.Sdk;
using System;
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;
using _3S.ElreVia.TargetSettings;
using System.Diagnostics;
using System.Reflection;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.InputAssistant {
	/// <summary>
	/// Static-only helper class; it is abstract so it is never instantiated, and all members are
	/// reached through the type.
	/// </summary>
	public abstract class Common
	{
		/// <summary>
		/// Callback shapes for filtering during collection; where this file invokes such a
		/// callback, returning false drops the candidate item.
		/// </summary>
		public delegate bool CollectSignaturesCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent);

		public delegate bool CollectSubSignaturesCallback(IPreCompileContext pcc, ISignature signature, ISignature signSub);

		public delegate bool CollectVariablesCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel);

		public delegate bool CollectLabelsCallback(ILabelStatement labelStmt);

		/// <summary>
		/// Invoked by the keyword and operator collectors with both the operator and its printed
		/// text, so a filter can test either one.
		/// </summary>
		public delegate bool CollectOperatorsCallback(Operator op, string stOperator);

		/// <summary>
		/// Receives only the conversion operator's text, because those operators come as plain
		/// strings rather than Operator values.
		/// </summary>
		public delegate bool CollectConversionOperatorsCallback(string stConversionOperator);

		public static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

		public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		internal const string ATTRIBUTE_UNQUALIFIED_ACCESS = "unqualified-access";

		/// <summary>
		/// Fixed labels returned by GetPOUTypeString for data-type signatures, which have no
		/// operator text of their own.
		/// </summary>
		private static readonly string ENUM = "ENUM";

		private static readonly string ALIAS = "ALIAS";

		private static readonly string UNION = "UNION";

		private static readonly string STRUCTURE = "STRUCTURE";

		/// <summary>
		/// Backing field for the lazily created Scanner property; it stays null until the first
		/// call that needs operator text.
		/// </summary>
		private static IScanner s_scanner;

		/// <summary>
		/// Public and mutable, and filled once by the static constructor; TypesToExclude exposes
		/// this same list instance, so changes through either name are seen by both.
		/// </summary>
		public static List<Type> s_typesToExclude;

		public static List<Type> TypesToExclude
		{
			get
			{
				return s_typesToExclude;
			}
		}

		/// <summary>
		/// Reads the feature flag from the feature settings manager and falls back to true when no
		/// manager exists, so extended keywords stay visible by default.
		/// </summary>
		private static bool SupportsExtendedProgrammingFeatures
		{
			get
			{
				IFeatureSettingsManager featureSettingsMgrOrNull = APEnvironment.FeatureSettingsMgrOrNull;
				if (featureSettingsMgrOrNull != null)
				{
					return featureSettingsMgrOrNull.GetFeatureSettingValue("language-model", "support-extended-programming-features", defValue: true);
				}
				return true;
			}
		}

		/// <summary>
		/// The scanner is created over an empty source with saving, cross-reference insertion and
		/// scan history all switched off, because it is used only to query operator texts and
		/// lists.
		/// </summary>
		private static IScanner Scanner
		{
			get
			{
				if (s_scanner == null)
				{
					s_scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(string.Empty, savepos: false, insert_to_cross_refs: false, insert_to_plc_code: false, remember_all_scans: false);
				}
				return s_scanner;
			}
		}

		/// <summary>
		/// Yields Guid.Empty when there is no primary project; GetTargetSettings depends on that
		/// value to skip its fallback lookup.
		/// </summary>
		public static Guid ActiveApplicationGuid
		{
			get
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (primaryProject != null)
				{
					return primaryProject.ActiveApplication;
				}
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Device objects and PLC logic objects are put into the exclusion list before any member
		/// is used.
		/// </summary>
		static Common()
		{
			s_typesToExclude = new List<Type>();
			s_typesToExclude.Add(typeof(IDeviceObject));
			s_typesToExclude.Add(typeof(IPlcLogicObject));
		}

		/// <summary>
		/// Builds a lookup key that is case-insensitive and separated by context. For example,
		/// "foo" becomes "FOO". With a context that has no library path and an empty application
		/// GUID it becomes "FOO_P". With library path "L" it becomes "FOO_L". A null context, or
		/// one that is not IPreCompileContext7, yields only the upper-cased name.
		/// </summary>
		public static string GetKey(string stName, IPreCompileContext pcc)
		{
			string result = stName.ToUpperInvariant();
			if (pcc != null && pcc is IPreCompileContext7)
			{
				IPreCompileContext7 preCompileContext = pcc as IPreCompileContext7;
				if (string.IsNullOrEmpty(preCompileContext.LibraryPath))
				{
					if (preCompileContext.ApplicationGuid == Guid.Empty)
					{
						result += "_P";
					}
				}
				else
				{
					result = result + "_" + preCompileContext.LibraryPath;
				}
			}
			return result;
		}

		/// <summary>
		/// When no scope is given, one is created from the selector's project handle and object
		/// GUID. The structured-view flag chooses the collector, and Walk must run before
		/// GetResult.
		/// </summary>
		public static IInputAssistantItem[] CollectSignatures(ISelector selector, bool bSort, InputAssistantScope iasScope)
		{
			if (iasScope == null)
			{
				iasScope = new InputAssistantScope(selector.nProjectHandle, selector.objectGuid);
			}
			SignatureCollector signatureCollector;
			if (selector.GetFlag(SelectorFlags.StructuredView))
			{
				signatureCollector = new StructuredSignatureCollector(selector, iasScope, bSort);
			}
			else
			{
				signatureCollector = new FlatSignatureCollector(selector, iasScope, bSort);
			}
			signatureCollector.Walk();
			return signatureCollector.GetResult();
		}

		/// <summary>
		/// POINTER is never offered. Each type is tried in both long and short text form, and the
		/// callback can reject either form on its own. Because the dictionary is keyed by text, a
		/// short form equal to the long form collapses into a single item. Without a callback,
		/// every form is accepted.
		/// </summary>
		public static IInputAssistantItem[] CollectStandardTypes(AcceptOperatorEventHandler callback)
		{
			Operator[] dataTypes = Scanner.GetDataTypes();
			LDictionary<string, IInputAssistantItem> lDictionary = new LDictionary<string, IInputAssistantItem>();
			if (dataTypes != null)
			{
				string text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardDatatype");
				foreach (Operator operator2 in dataTypes)
				{
					// Skips POINTER here, so it never appears as a standard type.
					if (operator2 != Operator.POINTER)
					{
						string operatorText = Scanner.GetOperatorText(operator2, shortMode: false);
						if (callback == null || callback(operator2, operatorText))
						{
							lDictionary[operatorText] = new ReservedSymbolInputAssistantItem(operatorText, text, ItemFlags.ReservedKeyword);
						}
						operatorText = Scanner.GetOperatorText(operator2, shortMode: true);
						if (callback == null || callback(operator2, operatorText))
						{
							lDictionary[operatorText] = new ReservedSymbolInputAssistantItem(operatorText, text, ItemFlags.ReservedKeyword);
						}
					}
				}
			}
			// The result is copied out of the dictionary's values, so its order follows the
			// dictionary's enumeration.
			IInputAssistantItem[] array = new IInputAssistantItem[lDictionary.Count];
			lDictionary.Values.CopyTo(array, 0);
			return array;
		}

		/// <summary>
		/// Returns true only when extended features are switched off and the operator is one of the
		/// listed object-oriented keywords. When the feature is on, the method filters nothing.
		/// </summary>
		private static bool IsExtendedProgrammingFeature(Operator op)
		{
			if (SupportsExtendedProgrammingFeatures)
			{
				return false;
			}
			switch (op)
			{
			case Operator.METHOD:
			case Operator.FINAL:
			case Operator.OVERRIDE:
			case Operator.PROPERTY:
			case Operator.GET:
			case Operator.SET:
			case Operator.THIS:
			case Operator.SUPER:
			case Operator.NAMESPACE:
			case Operator.NEW:
			case Operator.REFERENCE:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// TRUE and FALSE are appended after the filtered keywords, as labels. They are not passed
		/// to the callback, so a filter cannot remove them.
		/// </summary>
		public static LList<IInputAssistantItem> CollectKeywords(IECLanguage language, CollectOperatorsCallback callbackCollectorOperators)
		{
			LList<IInputAssistantItem> lList = CollectKeywordsSkipBooleanConstants(language, callbackCollectorOperators);
			string text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Keyword");
			lList.Add(new ReservedSymbolInputAssistantItem("TRUE", text, ItemFlags.ReservedLabel));
			lList.Add(new ReservedSymbolInputAssistantItem("FALSE", text, ItemFlags.ReservedLabel));
			return lList;
		}

		/// <summary>
		/// Keywords come from the scanner for the given language. An extended-feature keyword is
		/// dropped before the callback is asked, and a null keyword array gives an empty list.
		/// </summary>
		public static LList<IInputAssistantItem> CollectKeywordsSkipBooleanConstants(IECLanguage language, CollectOperatorsCallback callbackCollectorOperators)
		{
			Operator[] keywords = Scanner.GetKeywords(language);
			LList<IInputAssistantItem> lList = new LList<IInputAssistantItem>();
			string text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Keyword");
			if (keywords != null)
			{
				Operator[] array = keywords;
				foreach (Operator op in array)
				{
					string operatorText = Scanner.GetOperatorText(op);
					if (!IsExtendedProgrammingFeature(op) && (callbackCollectorOperators == null || callbackCollectorOperators(op, operatorText)))
					{
						lList.Add(new ReservedSymbolInputAssistantItem(operatorText, text, ItemFlags.ReservedLabel));
					}
				}
			}
			return lList;
		}

		/// <summary>
		/// POW is never listed. With bIntelliSense set, two more filters apply before the usual
		/// extended-feature and callback checks.
		/// </summary>
		public static LList<IInputAssistantItem> CollectOperators(IECLanguage language, CollectOperatorsCallback callbackCollectorOperatos, bool bIntelliSense)
		{
			Operator[] operators = Scanner.GetOperators(language);
			LList<IInputAssistantItem> lList = new LList<IInputAssistantItem>();
			if (operators != null)
			{
				string text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Operator");
				foreach (Operator operator2 in operators)
				{
					if (operator2 != Operator.POW)
					{
						string operatorText = Scanner.GetOperatorText(operator2);
						if (bIntelliSense)
						{
							// An operator whose text is one or two characters long is skipped,
							// unless it is one of the listed exceptions such as ADD, ASSIGN or the
							// comparisons.
							if (operatorText.Length <= 2 && operator2 != Operator.DEREFERENCE && operator2 != Operator.COMMA && operator2 != Operator.ADD && operator2 != Operator.ASSIGN && operator2 != Operator.GREATER && operator2 != Operator.LESS && operator2 != Operator.LESSEQUAL && operator2 != Operator.GREATEREQUAL && operator2 != Operator.NOTEQUAL && operator2 != Operator.EQUAL)
							{
								continue;
							}
							// The __XOR and __REF forms that start with a double underscore are
							// also hidden from IntelliSense.
							if (operatorText.StartsWith("__") && (operator2 == Operator.__XOR || operator2 == Operator.__REF))
							{
								continue;
							}
						}
						if (!IsExtendedProgrammingFeature(operator2) && (callbackCollectorOperatos == null || callbackCollectorOperatos(operator2, operatorText)))
						{
							lList.Add(new ReservedSymbolInputAssistantItem(operatorText, text, ItemFlags.ReservedOperator));
						}
					}
				}
			}
			return lList;
		}

		public static LList<IInputAssistantItem> CollectConversionOperators(CollectConversionOperatorsCallback callback)
		{
			// Prefers the overloaded conversion operators from the smart coding service when that
			// service implements the extended interface and returns a list. If it does not, the
			// scanner's own list is used.
			IEnumerable<string> enumerable = ((APEnvironment.LMServiceProvider.PreCompileSmartCodingService as ILMPreCompileSmartCodingService2)?.GetOverloadedConversionOperators()) ?? Scanner.GetConversionOperators();
			LList<IInputAssistantItem> lList = new LList<IInputAssistantItem>();
			if (enumerable != null)
			{
				string text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConversionOperator");
				foreach (string item in enumerable)
				{
					if (callback == null || callback(item))
					{
						lList.Add(new ReservedSymbolInputAssistantItem(item, text, ItemFlags.ReservedConversionOperator));
					}
				}
				return lList;
			}
			return lList;
		}

		/// <summary>
		/// The length test rejects short names early, and comparing the first three characters
		/// avoids the StartsWith calls for most names. A name shorter than 10 characters can never
		/// match.
		/// </summary>
		public static bool IsIOConfigGVL(ISignature signature)
		{
			string name = signature.Name;
			if (name.Length < 10)
			{
				return false;
			}
			if (name[0] == 'I' && name[1] == 'O' && name[2] == 'C' && (signature.Name.StartsWith("IOCONFIG_GLOBALS_MAPPING") || signature.Name.StartsWith("IOCONFIG_GLOBALS") || signature.Name.StartsWith("IOCONFIGREMOTE_GLOBALS")))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// An IO configuration global variable list always gets the GVL icon; any other signature
		/// gets it only through the listed attribute.
		/// </summary>
		public static bool UseGVLIcon(ISignature signature)
		{
			Debug.Assert(signature != null, "signature != null");
			if (!IsIOConfigGVL(signature))
			{
				return signature.HasAttribute("inputassistant_usegvlicon");
			}
			return true;
		}

		/// <summary>
		/// Visibility filter for signatures. IO configuration lists always pass. Otherwise a
		/// signature is hidden if any of the following holds, unless it carries the show attribute:
		/// it is untyped, unreferenced or hidden; it is a global from a library; it is hidden by
		/// its GUI-hiding flags and is not a property; or it is implicit code.
		/// </summary>
		public static bool Check(ISignature signature)
		{
			if (IsIOConfigGVL(signature))
			{
				return true;
			}
			if ((signature.GetFlag(SignatureFlag.Untyped) || signature.GetFlag(SignatureFlag.Unreferenced) || signature.GetFlag(SignatureFlag.Hidden) || (signature.GetFlag(SignatureFlag.Global) && !string.IsNullOrEmpty(signature.LibraryPath)) || (VisibilityUtil.IsHiddenSignature(signature, GUIHidingFlags.Hidden | GUIHidingFlags.Private | GUIHidingFlags.Internal) && !signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)) || signature.HasAttribute(CompileAttributes.ATTRIBUTE_IMPLICIT_CODE)) && !signature.HasAttribute(CompileAttributes.ATTRIBUTE_SHOW))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Delegates to VisibilityUtil with a fixed set of hiding flags and the current signature
		/// as context, and inverts the result so that true means visible.
		/// </summary>
		public static bool Check(ISignature6 signature, IVariable variable, ISignature signCurrent)
		{
			return !VisibilityUtil.IsHiddenVariable(signature, variable, unchecked((GUIHidingFlags)(-281474976710649L)), signCurrent);
		}

		/// <summary>
		/// Kept as a wrapper; it passes null for both the owning signature and the current
		/// signature.
		/// </summary>
		[Obsolete("Use Check(ISignature6, IVariable) instead")]
		public static bool Check(IVariable variable)
		{
			return Check(null, variable, null);
		}

		/// <summary>
		/// Pointers, references and user-defined types count as structured. An array counts only
		/// through its base type, so an ARRAY OF ARRAY OF a user type is true by recursion, while
		/// an array of INT is false.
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
			case TypeClass.Reference:
			case TypeClass.UserDef:
				return true;
			case TypeClass.Array:
			{
				IArrayType arrayType = type as IArrayType;
				if (arrayType == null)
				{
					return false;
				}
				return IsStructured(arrayType.Base);
			}
			default:
				return false;
			}
		}

		/// <summary>
		/// True only for two distinct signature objects that share the same non-empty parent GUID.
		/// A signature is never its own brother, and two top-level signatures are never brothers.
		/// </summary>
		public static bool IsBrother(ISignature signature1, ISignature signature2)
		{
			if (signature1 != null && signature2 != null)
			{
				if (signature1.ParentObjectGuid == Guid.Empty || signature2.ParentObjectGuid == Guid.Empty)
				{
					return false;
				}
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

		/// <summary>
		/// True when the signature is a method or property placed directly under the current
		/// signature, excluding property-attribute accessors. It is also true when both signatures
		/// share the same non-empty parent.
		/// </summary>
		public static bool IsCallableChildMethod(ISignature signature, ISignature signCurrent)
		{
			if (signCurrent != null && signature != null)
			{
				if (signature.ParentObjectGuid != Guid.Empty && signature.ParentObjectGuid == signCurrent.ObjectGuid && (signature.POUType == Operator.METHOD || signature.POUType == Operator.PROPERTY) && !signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				{
					return true;
				}
				if (signCurrent.ParentObjectGuid != Guid.Empty && signCurrent.ParentObjectGuid == signature.ParentObjectGuid)
				{
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Goes by name only: it returns false as soon as any sub-signature of signParent has
		/// signSub's name, and true otherwise, including when there are no sub-signatures.
		/// </summary>
		public static bool IsDerived(IPreCompileContext pcc, ISignature signSub, ISignature signParent)
		{
			foreach (ISignature subSignature in pcc.GetSubSignatures(signParent.ObjectGuid))
			{
				if (subSignature.Name == signSub.Name)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// For a function block, only variables with the property attribute pass. For other POUs,
		/// inputs, outputs, in-outs and statics always pass, and locals and temps pass for a
		/// PROGRAM, for an INTERFACE when the smart coding option is set, or when the caller asks
		/// for all instance variables.
		/// </summary>
		public static bool CheckAccess(ISignature signature, IVariable variable, bool ShowAllInstanceVars)
		{
			if (signature.POUType != Operator.FUNCTION_BLOCK)
			{
				if (variable.GetFlag(VarFlag.Input) || variable.GetFlag(VarFlag.Output) || variable.GetFlag(VarFlag.InOut) || variable.GetFlag(VarFlag.Static) || variable.GetFlag(VarFlag.InternalStatic))
				{
					return true;
				}
				if ((signature.POUType == Operator.PROGRAM || (signature.POUType == Operator.INTERFACE && SmartCodingOptionsHelper.ShowAllInstanceVars) || ShowAllInstanceVars) && (variable.GetFlag(VarFlag.Local) || variable.GetFlag(VarFlag.Temp)))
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
		/// Returns the name of the object that declared the variable, or null. The project is the
		/// primary one unless the context belongs to a library, in which case the project whose Id
		/// matches the library path is used, if one exists.
		/// </summary>
		public static string FindOriginBySourcePosition(IPreCompileContext pcc, IVariable variable)
		{
			if (pcc != null && variable != null && variable.SourcePosition != null && !(variable.SourcePosition.ObjectGuid == Guid.Empty))
			{
				int num = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				if (!string.IsNullOrEmpty(pcc.LibraryPath))
				{
					IProject projectByLibraryId = GetProjectByLibraryId(pcc.LibraryPath);
					if (projectByLibraryId != null)
					{
						num = projectByLibraryId.Handle;
					}
				}
				IMetaObjectStub metaObjectStub = null;
				// The existence check comes first, so a stale source position yields null rather
				// than a stub lookup on a missing object.
				if (APEnvironment.ObjectMgr.ExistsObject(num, variable.SourcePosition.ObjectGuid))
				{
					metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(num, variable.SourcePosition.ObjectGuid);
				}
				if (metaObjectStub != null)
				{
					return metaObjectStub.Name;
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Matches project Id against the library id ignoring case; it returns the first match or
		/// null.
		/// </summary>
		public static IProject GetProjectByLibraryId(string stLibraryId)
		{
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (string.Compare(project.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return project;
				}
			}
			return null;
		}

		/// <summary>
		/// Operator.EOS is the "no result" value. Only an alias with exactly one variable of
		/// user-defined type is followed. Chains are resolved by recursion: alias A of alias B of a
		/// structure S returns S's POU type.
		/// </summary>
		public static Operator ResolveAliasType(InputAssistantScope iaScope, IPreCompileContext pcc, ISignature signature)
		{
			if (!signature.GetFlag(SignatureFlag.Alias))
			{
				return Operator.EOS;
			}
			IVariable[] all = signature.All;
			if (all.Length != 1)
			{
				return Operator.EOS;
			}
			IVariable variable = all[0];
			if (variable.Type != null && variable.Type.Class == TypeClass.UserDef)
			{
				IUserdefType type = variable.Type as IUserdefType;
				IPreCompileContext pcc2 = null;
				ISignature signature2 = iaScope.FindSignature(pcc, type, out pcc2);
				if (signature2 == null)
				{
					return Operator.EOS;
				}
				if (signature2.GetFlag(SignatureFlag.Alias))
				{
					// Recurses with the original context and not the one found for signature2.
					return ResolveAliasType(iaScope, pcc, signature2);
				}
				return signature2.POUType;
			}
			return Operator.EOS;
		}

		/// <summary>
		/// Order matters: the enum, alias, union and structure flags are tested before the
		/// attributes. A property-attributed signature reports TRANSITION if it also has the
		/// transition attribute. Any other signature falls back to the scanner text of its POU
		/// type.
		/// </summary>
		public static string GetPOUTypeString(ISignature signature)
		{
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}
			if (signature.GetFlag(SignatureFlag.Enum))
			{
				return ENUM;
			}
			if (signature.GetFlag(SignatureFlag.Alias))
			{
				return ALIAS;
			}
			if (signature.GetFlag(SignatureFlag.Union))
			{
				return UNION;
			}
			if (signature.GetFlag(SignatureFlag.Structure))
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

		public static string GetTypeString(IVariable variable)
		{
			if (variable != null && variable.Type != null)
			{
				if (variable.Type.Class == TypeClass.Bit)
				{
					return "BIT";
				}
				if (variable.Type.Class == TypeClass.Reference)
				{
					if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
					{
						return "REFERENCE TO " + variable.Type.ToString();
					}
					return variable.Type.ToString();
				}
				return variable.Type.ToString();
			}
			return string.Empty;
		}

		public static string GetOperatorText(Operator op)
		{
			return Scanner.GetOperatorText(op);
		}

		/// <summary>
		/// Walks up from the object through parent GUIDs and returns the first application object
		/// found. It returns Guid.Empty for a negative handle, an empty GUID, a root reached
		/// without an application, or a missing stub.
		/// </summary>
		public static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
		{
			if (nProjectHandle >= 0 && !(objectGuid == Guid.Empty))
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				while (metaObjectStub != null)
				{
					if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
					{
						return metaObjectStub.ObjectGuid;
					}
					if (metaObjectStub.ParentObjectGuid == Guid.Empty)
					{
						break;
					}
					metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectStub.ParentObjectGuid);
				}
				return Guid.Empty;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Three cases. An empty object GUID yields every application object in the project. An
		/// existing object yields the applications on its ancestor chain, nearest first. A negative
		/// handle or a missing object yields null. A null object list from the manager also yields
		/// null.
		/// </summary>
		public static LList<Guid> FindApplicationGuids(int nProjectHandle, Guid objectGuid)
		{
			LList<Guid> lList = new LList<Guid>();
			if (nProjectHandle >= 0 && objectGuid == Guid.Empty)
			{
				Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
				if (allObjects == null)
				{
					return null;
				}
				Guid[] array = allObjects;
				foreach (Guid objectGuid2 in array)
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid2);
					if (metaObjectStub != null && typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
					{
						lList.Add(objectGuid2);
					}
				}
			}
			else if (nProjectHandle >= 0 && !(objectGuid == Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObjectStub metaObjectStub2 = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				while (metaObjectStub2 != null)
				{
					if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub2.ObjectType))
					{
						lList.Add(metaObjectStub2.ObjectGuid);
					}
					// The walk stops at the root or at a parent that no longer exists, so a broken
					// chain ends quietly instead of failing.
					if (metaObjectStub2.ParentObjectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, metaObjectStub2.ParentObjectGuid))
					{
						break;
					}
					metaObjectStub2 = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectStub2.ParentObjectGuid);
				}
			}
			else
			{
				lList = null;
			}
			return lList;
		}

		/// <summary>
		/// Finds the device above the object. If there is none, it tries the device above the
		/// active application. Settings are looked up by the device's identification, and the
		/// result is null when no device object is found.
		/// </summary>
		public static ITargetSettings GetTargetSettings(int nProjectHandle, Guid objectGuid)
		{
			Guid deviceGuid = GetDeviceGuid(nProjectHandle, objectGuid);
			if (deviceGuid == Guid.Empty)
			{
				Guid activeApplicationGuid = ActiveApplicationGuid;
				if (activeApplicationGuid != Guid.Empty)
				{
					deviceGuid = GetDeviceGuid(nProjectHandle, activeApplicationGuid);
				}
			}
			if (deviceGuid != Guid.Empty)
			{
				IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
				if (objectToRead != null && objectToRead.Object is IDeviceObject deviceObject)
				{
					return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
				}
			}
			return null;
		}

		/// <summary>
		/// Reads full objects, not stubs, because the device test needs the object instance. It
		/// climbs parents until a device object is found. It returns Guid.Empty when the chain
		/// reaches a root, a parent is missing, or a read returns null.
		/// </summary>
		public static Guid GetDeviceGuid(int nProjectHandle, Guid guid)
		{
			if (nProjectHandle >= 0 && !(guid == Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
			{
				IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
				if (objectToRead == null)
				{
					return Guid.Empty;
				}
				while (true)
				{
					if (objectToRead.Object is IDeviceObject)
					{
						return objectToRead.ObjectGuid;
					}
					if (objectToRead.ParentObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(objectToRead.ProjectHandle, objectToRead.ParentObjectGuid))
					{
						objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(objectToRead.ProjectHandle, objectToRead.ParentObjectGuid);
						if (objectToRead == null)
						{
							break;
						}
						if (objectToRead.Object is IDeviceObject)
						{
							return objectToRead.ObjectGuid;
						}
						if (objectToRead.ParentObjectGuid != Guid.Empty)
						{
							continue;
						}
						break;
					}
					return Guid.Empty;
				}
				return Guid.Empty;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// An object is a pool object when its ancestor chain reaches a root without passing an
		/// application. An application ancestor, a missing parent or invalid input gives false.
		/// </summary>
		public static bool IsPoolObject(int nProjectHandle, Guid objectGuid)
		{
			if (nProjectHandle >= 0 && !(objectGuid == Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				while (metaObjectStub != null)
				{
					if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
					{
						return false;
					}
					if (metaObjectStub.ParentObjectGuid == Guid.Empty)
					{
						return true;
					}
					if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, metaObjectStub.ParentObjectGuid))
					{
						metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectStub.ParentObjectGuid);
						continue;
					}
					break;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Builds a map from library path to library manager item for the scope. Library managers
		/// are taken from the project root and from the applications that apply: all applications
		/// for a pool object, otherwise the object's own ancestor applications. The first item for
		/// a given path wins.
		/// </summary>
		public static LDictionary<string, ILibManItem> GetLibManItems(InputAssistantScope iaScope, bool bAll)
		{
			int projectHandle = iaScope.ProjectHandle;
			Guid objectGuid = iaScope.ObjectGuid;
			LDictionary<string, ILibManItem> lDictionary = new LDictionary<string, ILibManItem>();
			if (projectHandle >= 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				LList<ILibManObject> lList = new LList<ILibManObject>();
				Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);
				foreach (Guid guid in allObjects)
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
					// Only the first top-level library manager found is used, because the loop
					// breaks after adding it.
					if (metaObjectStub.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))
					{
						lList.Add((ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, guid).Object);
						break;
					}
				}
				LList<Guid> lList2 = null;
				// A pool object belongs to no application, so every application's libraries are
				// considered; otherwise only the applications above the object.
				lList2 = ((!IsPoolObject(projectHandle, objectGuid)) ? FindApplicationGuids(projectHandle, objectGuid) : FindApplicationGuids(projectHandle, Guid.Empty));
				if (lList2 != null && lList2.Count > 0)
				{
					foreach (Guid item in lList2)
					{
						IMetaObjectStub metaObjectStub2 = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, item);
						Guid[] subObjectGuids = metaObjectStub2.SubObjectGuids;
						// Again, each application contributes at most its first library manager
						// child.
						foreach (Guid guid2 in subObjectGuids)
						{
							IMetaObjectStub metaObjectStub3 = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid2);
							if (typeof(ILibManObject).IsAssignableFrom(metaObjectStub3.ObjectType))
							{
								lList.Add((ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub3.ProjectHandle, metaObjectStub3.ObjectGuid).Object);
								break;
							}
						}
					}
				}
				bool showSystemSymbols = SmartCodingOptionsHelper.ShowSystemSymbols;
				bool library = APEnvironment.Engine.Projects.PrimaryProject.Library;
				foreach (ILibManObject item2 in lList)
				{
					foreach (ILibManItem item3 in item2)
					{
						if (!(item3 is IExtendedLibManItemAttributes2 iExtendedLibManItemAttributes))
						{
							continue;
						}
						bool flag = true;
						// System library items are filtered only when the primary project is not
						// itself a library, the show-system-symbols option is off and bAll is
						// false.
						if (!library && iExtendedLibManItemAttributes.SystemLibrary && !showSystemSymbols && !bAll)
						{
							try
							{
								string libraryPath = iaScope.GetLibraryPath(item3);
								// An item with no library path, or a placeholder with no effective
								// resolution, is skipped entirely by the continue below.
								if (!string.IsNullOrEmpty(libraryPath) && (!(item3 is IPlaceholderLibManItem) || ((IPlaceholderLibManItem)item3).EffectiveResolution != null))
								{
									bool flag2 = false;
									IManagedLibraryRepository repository;
									IManagedLibrary managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(libraryPath, out repository);
									if (managedLibrary != null && managedLibrary.ProjectInfo != null)
									{
										object value = null;
										// The system library stays visible only if its project
										// info holds ShowSmartCodingInfo as boolean true; any
										// other value or absence hides it. An exception during
										// this lookup leaves the item included.
										if (managedLibrary.ProjectInfo.ContainsValue("ShowSmartCodingInfo"))
										{
											object value2 = managedLibrary.ProjectInfo.GetValue("ShowSmartCodingInfo");
											value = value2;
											if (value2 is bool && (bool)value)
											{
												flag2 = true;
											}
										}
									}
									if (!flag2)
									{
										flag = false;
									}
								}
								else
								{
									continue;
								}
							}
							catch (Exception)
							{
							}
						}
						// Items without a namespace are never added, even when visible.
						if (!flag || string.IsNullOrEmpty(item3.Namespace))
						{
							continue;
						}
						string libraryPath2 = iaScope.GetLibraryPath(item3);
						if (libraryPath2 != string.Empty && !lDictionary.ContainsKey(libraryPath2))
						{
							lDictionary.Add(libraryPath2, item3);
						}
						// Dependencies are added as well when they publish their symbols in the
						// container, are not hidden as dependencies and have a namespace.
						foreach (ILibManItem dependency in iaScope.GetDependencies(item3))
						{
							if (dependency is IExtendedLibManItemAttributes2 iExtendedLibManItemAttributes2 && iExtendedLibManItemAttributes2.PublishSymbolsInContainer && !iExtendedLibManItemAttributes2.HideWhenReferencedAsDependency && !string.IsNullOrEmpty(dependency.Namespace))
							{
								libraryPath2 = iaScope.GetLibraryPath(dependency);
								if (libraryPath2 != string.Empty && !lDictionary.ContainsKey(libraryPath2))
								{
									lDictionary.Add(libraryPath2, dependency);
								}
							}
						}
					}
				}
				return lDictionary;
			}
			return lDictionary;
		}

		/// <summary>
		/// Treats two signatures as equal when they have the same set of variable names and each
		/// shared name matches in its input, output and in-out flags. The second loop catches names
		/// that exist only in signature2.
		/// </summary>
		private static bool AreSignaturesEqual(ISignature signature1, ISignature signature2)
		{
			Debug.Assert(signature1 != null);
			Debug.Assert(signature2 != null);
			IVariable[] all = signature1.All;
			foreach (IVariable var in all)
			{
				IVariable variable = signature2[var.Name];
				if (variable == null || var.GetFlag(VarFlag.InOut) != variable.GetFlag(VarFlag.InOut) || var.GetFlag(VarFlag.Input) != variable.GetFlag(VarFlag.Input) || var.GetFlag(VarFlag.Output) != variable.GetFlag(VarFlag.Output))
				{
					return false;
				}
			}
			all = signature2.All;
			foreach (IVariable var2 in all)
			{
				if (signature1[var2.Name] == null)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Sorts variables into input, in-out, output and combined lists. For an ISignature2,
		/// inherited variables are included with their origin name, and a variable goes only to the
		/// first matching category in the order input, in-out, output. Local and config variables
		/// go only into the combined list, and variables with none of these flags are left out.
		/// Other signatures use their own declared lists, with no origin.
		/// </summary>
		internal static void GetAllVariables(ISignature signature, out LList<VariableInfo> inputList, out LList<VariableInfo> inOutList, out LList<VariableInfo> outputList, out LList<VariableInfo> allList)
		{
			if (signature == null)
			{
				throw new ArgumentNullException("signature");
			}
			inputList = new LList<VariableInfo>();
			inOutList = new LList<VariableInfo>();
			outputList = new LList<VariableInfo>();
			allList = new LList<VariableInfo>();
			if (signature is ISignature2)
			{
				LList<VariableInfo> lList = new LList<VariableInfo>();
				// Tracks visited base signatures so that a cyclic inheritance chain cannot recurse
				// forever.
				LDictionary<ISignature2, object> htRecursionCheck = new LDictionary<ISignature2, object>();
				GetAllVariables((ISignature2)(object)signature, lList, (string)null, htRecursionCheck);
				foreach (VariableInfo item in lList)
				{
					if (item.Variable.GetFlag(VarFlag.Input))
					{
						inputList.Add(item);
						allList.Add(item);
					}
					else if (item.Variable.GetFlag(VarFlag.InOut))
					{
						inOutList.Add(item);
						allList.Add(item);
					}
					else if (item.Variable.GetFlag(VarFlag.Output))
					{
						outputList.Add(item);
						allList.Add(item);
					}
					else if (item.Variable.GetFlag(VarFlag.Local) || item.Variable.GetFlag(VarFlag.VarConfig))
					{
						allList.Add(item);
					}
				}
			}
			else
			{
				IVariable[] inputs = signature.Inputs;
				foreach (IVariable variable in inputs)
				{
					VariableInfo variableInfo = new VariableInfo(variable, null);
					inputList.Add(variableInfo);
					allList.Add(variableInfo);
				}
				inputs = signature.InOuts;
				foreach (IVariable variable2 in inputs)
				{
					VariableInfo variableInfo2 = new VariableInfo(variable2, null);
					inOutList.Add(variableInfo2);
					allList.Add(variableInfo2);
				}
				inputs = signature.Outputs;
				foreach (IVariable variable3 in inputs)
				{
					VariableInfo variableInfo3 = new VariableInfo(variable3, null);
					outputList.Add(variableInfo3);
					allList.Add(variableInfo3);
				}
				inputs = signature.Locals;
				foreach (IVariable variable4 in inputs)
				{
					VariableInfo variableInfo4 = new VariableInfo(variable4, null);
					allList.Add(variableInfo4);
				}
				IVariable[] all = signature.All;
				foreach (IVariable variable5 in all)
				{
					if (variable5.GetFlag(VarFlag.VarConfig))
					{
						VariableInfo variableInfo5 = new VariableInfo(variable5, null);
						allList.Add(variableInfo5);
					}
				}
			}
		}

		/// <summary>
		/// Recurses into the base first, so base variables precede derived ones in listToFill. Each
		/// base's variables carry that base's OrgName as origin, and the starting signature's own
		/// variables carry the passed origin, which is null from the public overload.
		/// </summary>
		private static void GetAllVariables(ISignature2 signature, LList<VariableInfo> listToFill, string stInheritedFrom, LDictionary<ISignature2, object> htRecursionCheck)
		{
			ISignature2 baseSignature = GetBaseSignature(signature);
			if (baseSignature != null && !htRecursionCheck.ContainsKey(baseSignature))
			{
				htRecursionCheck.Add(baseSignature, null);
				GetAllVariables(baseSignature, listToFill, baseSignature.OrgName, htRecursionCheck);
			}
			IVariable[] all = signature.All;
			foreach (IVariable variable in all)
			{
				listToFill.Add(new VariableInfo(variable, stInheritedFrom));
			}
		}

		/// <summary>
		/// Resolves the EXTENDS expression through a global precompile scope of the signature's own
		/// context. It returns null when there is no base expression, no context, or no signature
		/// found.
		/// </summary>
		private static ISignature2 GetBaseSignature(ISignature2 signature)
		{
			if (signature == null)
			{
				return null;
			}
			if (signature.BaseExpression == null)
			{
				return null;
			}
			IPreCompileContext2 precompileContextOfSignature = GetPrecompileContextOfSignature(signature);
			if (precompileContextOfSignature == null)
			{
				return null;
			}
			return (precompileContextOfSignature.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2).FindSignatureGlobal(signature.BaseExpression) as ISignature2;
		}

		/// <summary>
		/// A library signature is matched to a library context by path, ignoring case. Any other
		/// signature's context is found by looking the signature up by its object GUID. The result
		/// is null if no context, or no IPreCompileContext2, is found.
		/// </summary>
		private static IPreCompileContext2 GetPrecompileContextOfSignature(ISignature signature)
		{
			if (signature == null)
			{
				return null;
			}
			if (!string.IsNullOrEmpty(signature.LibraryPath))
			{
				foreach (IPreCompileContext2 libraryContext in APEnvironment.LanguageModelMgr.LibraryContexts)
				{
					if (string.Equals(signature.LibraryPath, libraryContext.LibraryPath, StringComparison.OrdinalIgnoreCase))
					{
						return libraryContext;
					}
				}
				return null;
			}
			IPreCompileContext pcc = null;
			APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out pcc);
			return pcc as IPreCompileContext2;
		}

		/// <summary>
		/// Picks the structured or flat category collector from the selector flag; Walk must run
		/// before GetResult. Unlike CollectSignatures, no default scope is created here.
		/// </summary>
		public static IInputAssistantItem[] CollectVariableCategory(ISelector selector, InputAssistantScope iaScope)
		{
			VariableCategoriesCollectorBase variableCategoriesCollectorBase;
			if (selector.GetFlag(SelectorFlags.StructuredView))
			{
				variableCategoriesCollectorBase = new StructuredVariableCategoriesCollector(selector, iaScope);
			}
			else
			{
				variableCategoriesCollectorBase = new FlatVariableCategoriesCollector(selector, iaScope);
			}
			variableCategoriesCollectorBase.Walk();
			return variableCategoriesCollectorBase.GetResult();
		}
	}
}
