/*
 * Provides static helpers that gather and filter input assistant items: keywords, operators,
 * standard types and conversion operators come from one lazily created scanner, while signatures
 * and variable categories come from collector objects chosen by the selector's structured-view
 * flag. Check, CheckAccess, IsCallableChildMethod and IsBrother decide which signatures and
 * variables are shown. The object-tree helpers follow parent GUIDs through the object manager to
 * find applications, devices, target settings and pool membership. GetLibManItems combines those
 * walks to map library paths to library manager items. GetAllVariables sorts a signature's
 * variables by kind, pulling in base-signature variables through a guarded recursion.
 */
using PELTELOR.ElreVia.ApplicationObjectInternal;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.InputAssistant
{
	#region API

	/// <summary>
	/// All members are static and share the scanner and the exclusion type list, so no instance
	/// state is involved.
	/// </summary>
	public abstract class Common
	{
		/// <summary>
		/// For the operator and conversion-operator callbacks used below, an item is added only
		/// when the callback is null or returns true for it.
		/// </summary>
		public delegate bool CollectLabelsCallback(ILabelStatement labelStmt);
		public delegate bool CollectVariablesCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel);
		public delegate bool CollectSignaturesCallback(IPreCompileContext pcc, ISignature signature, ISignature signParent);
		public delegate bool CollectSubSignaturesCallback(IPreCompileContext pcc, ISignature signature, ISignature signSub);
		public delegate bool CollectOperatorsCallback(Operator op, string stOperator);
		public delegate bool CollectConversionOperatorsCallback(string stConversionOperator);

		#region Fields

		/// <summary>
		/// Created on first read of the Scanner property and then reused by every static call that
		/// needs operator text or scanner lists.
		/// </summary>
		private static IScanner s_scanner = null;
		public static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		public static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		/// <summary>
		/// Public and mutable; the static constructor fills it with the device and PLC logic object
		/// types, and TypesToExclude returns this same list.
		/// </summary>
		public static List<Type> s_typesToExclude = new List<Type>();

		internal const string ATTRIBUTE_UNQUALIFIED_ACCESS = "unqualified-access";

		/// <summary>
		/// Returned by GetPOUTypeString for data-type signatures, which are recognised by signature
		/// flags rather than by POU type.
		/// </summary>
		private static readonly string ENUM = "ENUM";
		private static readonly string ALIAS = "ALIAS";
		private static readonly string UNION = "UNION";
		private static readonly string STRUCTURE = "STRUCTURE";

		#endregion

		#region Construction

		static Common()
		{
			s_typesToExclude.Add(typeof(IDeviceObject));
			s_typesToExclude.Add(typeof(IPlcLogicObject));
		}

		#endregion

		#region API

		/// <summary>
		/// Uppercases the name and, for an IPreCompileContext7, adds a suffix: "_P" when there is
		/// no library path and the application GUID is empty, "_" plus the library path when there
		/// is a library path, and nothing for an application context. For example, "myVar" in a
		/// library context with path "Util" becomes "MYVAR_Util". The library path itself is not
		/// uppercased.
		/// </summary>
		public static string GetKey(string stName, IPreCompileContext pcc)
		{
			string stKey = stName.ToUpperInvariant();
			if (pcc != null && pcc is IPreCompileContext7)
			{
				var pccEx = (IPreCompileContext7)pcc;
				bool bLibrary = !String.IsNullOrEmpty(pccEx.LibraryPath);
				if (!bLibrary && pccEx.ApplicationGuid == Guid.Empty)
					stKey = stKey + "_P";
				else if (bLibrary)
					stKey = stKey + "_" + pccEx.LibraryPath;
			}

			return stKey;
		}

		public static List<Type> TypesToExclude
		{
			get { return s_typesToExclude; }
		}

		/// <summary>
		/// A null scope is replaced by one built from the selector's project handle and object
		/// GUID. Walk must run before GetResult, which returns what the walk collected.
		/// </summary>
		public static IInputAssistantItem[] CollectSignatures(ISelector selector, bool bSort, InputAssistantScope iasScope)
		{
			if (iasScope == null)
				iasScope = new InputAssistantScope(selector.nProjectHandle, selector.objectGuid);

			SignatureCollector signatureCollector;
			if (selector.GetFlag(SelectorFlags.StructuredView))
				signatureCollector = new StructuredSignatureCollector(selector, iasScope, bSort);
			else
				signatureCollector = new FlatSignatureCollector(selector, iasScope, bSort);

			signatureCollector.Walk();
			return signatureCollector.GetResult();
		}

		/// <summary>
		/// Adds each standard data type under two spellings: the scanner's normal text and the text
		/// it returns when passed true. Because the dictionary is keyed by text, a spelling that is
		/// the same both times yields a single item. A null type list gives an empty array.
		/// </summary>
		public static IInputAssistantItem[] CollectStandardTypes(AcceptOperatorEventHandler callback)
		{
			Operator[] standardDTs = Scanner.GetDataTypes();
			var dictionaryItems = new LDictionary<string, IInputAssistantItem>();
			if (standardDTs != null)
			{
				string standardDatatype = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardDatatype");
				foreach (Operator op in standardDTs)
				{
					if (op != Operator.DT) // DATE_AND_TIME not relevant because deprecated
					{
						string stOperator = Scanner.GetOperatorText(op);
						if (callback == null || callback(op, stOperator))
							dictionaryItems[stOperator] = new ReservedSymbolInputAssistantItem(stOperator, standardDatatype, ItemFlags.Type);
						stOperator = Scanner.GetOperatorText(op, true);
						if (callback == null || callback(op, stOperator))
							dictionaryItems[stOperator] = new ReservedSymbolInputAssistantItem(stOperator, standardDatatype,  ItemFlags.Type);
					}
				}
			}

			IInputAssistantItem[] items = new IInputAssistantItem[dictionaryItems.Count];
			dictionaryItems.Values.CopyTo(items, 0);
			return items;
		}

		/// <summary>
		/// Defaults to true both when no feature settings manager exists and when the setting is
		/// absent.
		/// </summary>
		private static bool SupportsExtendedProgrammingFeatures
		{
			get
			{
				Core.Options.IFeatureSettingsManager featureSettingsManager = APEnvironment.FeatureSettingsMgrOrNull;
				return featureSettingsManager == null || featureSettingsManager.GetFeatureSettingValue("language-model", "support-extended-programming-features", true);
			}
		}

		/// <summary>
		/// Returns true only when extended features are switched off and the operator is one of the
		/// object-oriented, property accessor or sizeof operators listed below. Callers skip such
		/// operators.
		/// </summary>
		private static bool IsExtendedProgrammingFeature(Operator op)
		{
			if (SupportsExtendedProgrammingFeatures == true)
			{
				// feature always allowed.
				return false;
			}

			switch (op)
			{
				case Operator.INTERFACE:
				case Operator.IMPLEMENTS:
				case Operator.EXTENDS:
				case Operator.METHOD:
				case Operator.ABSTRACT:
				case Operator.OVERRIDE:
				case Operator.FINAL:

				case Operator.GET:
				case Operator.SET:

				case Operator.INTERNAL_SIZEOF:
				case Operator.SIZEOF:
					return true;

				default:
					// no special operator or allowed.
					return false;
			}
		}

		/// <summary>
		/// TRUE and FALSE are added after the filtered keywords without passing through the
		/// callback or the extended-feature filter, so they are always present.
		/// </summary>
		public static LList<IInputAssistantItem> CollectKeywords(IECLanguage language, CollectOperatorsCallback callbackCollectorOperators)
		{
			LList<IInputAssistantItem> listItems = CollectKeywordsSkipBooleanConstants(language, callbackCollectorOperators);

			string stResKeyword = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Keyword");
			listItems.Add(new ReservedSymbolInputAssistantItem("TRUE", stResKeyword, ItemFlags.KeyWord));
			listItems.Add(new ReservedSymbolInputAssistantItem("FALSE", stResKeyword, ItemFlags.KeyWord));

			return listItems;
		}

		/// <summary>
		/// Keywords are filtered first by the extended-feature setting and then by the optional
		/// callback, and they stay in scanner order.
		/// </summary>
		public static LList<IInputAssistantItem> CollectKeywordsSkipBooleanConstants(IECLanguage language, CollectOperatorsCallback callbackCollectorOperators)
		{
			Operator[] keywords = Scanner.GetKeywords(language);
			var listItems = new LList<IInputAssistantItem>();
			string stResKeyword = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Keyword");
			if (keywords != null)
			{
				foreach (Operator kw in keywords)
				{
					string stOperator = Scanner.GetOperatorText(kw);

					if (IsExtendedProgrammingFeature(kw) == true)
						continue;

					if (callbackCollectorOperators == null || callbackCollectorOperators(kw, stOperator))
						listItems.Add(new ReservedSymbolInputAssistantItem(stOperator, stResKeyword, ItemFlags.KeyWord));
				}
			}

			return listItems;
		}

		/// <summary>
		/// In IntelliSense mode an operator is kept only when its text is longer than two
		/// characters or it is one of the listed punctuation, pointer or sizeof operators. For
		/// example, "+" is dropped, while "AND" is kept. The extended-feature filter and the
		/// callback then apply to every operator, whatever the mode.
		/// </summary>
		public static LList<IInputAssistantItem> CollectOperators(IECLanguage language, CollectOperatorsCallback callbackCollectorOperatos, bool bIntelliSense)
		{
			Operator[] operators = Scanner.GetOperators(language);
			var listItems = new LList<IInputAssistantItem>();
			if (operators != null)
			{
				string stResOperator = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Operator");
				foreach (Operator op in operators)
				{
					// "(" is never offered in either mode.
					if (op != Operator.LPARANTHESIS) // Skip "("
					{
						string stOperator = Scanner.GetOperatorText(op);
						if (bIntelliSense)
						{
							if (stOperator.Length > 2 ||
								op == Operator.COMMA ||
								op == Operator.POINT ||
								op == Operator.DOUBLE_COLON ||
								op == Operator.RPARANTHESIS ||
								op == Operator.RSQUAREBRACKET ||
								op == Operator.ADR ||
								op == Operator.CONTENTS ||
								op == Operator.SIZEOF ||
								op == Operator.INTERNAL_SIZEOF)
							{
								// Among the "__"-prefixed operators, only the two internal
								// comparisons below are dropped. The continue inside the switch
								// moves on to the next operator in the foreach.
								if (stOperator.StartsWith("__"))
								{
									switch (op)
									{
										case Operator.INTERNAL_CMP_EQUAL:
										case Operator.INTERNAL_CMP_GREATEREQ:
											continue;
									}
								}
							}
							else
								continue;
						}

						if (IsExtendedProgrammingFeature(op) == true)
							continue;

						if (callbackCollectorOperatos == null || callbackCollectorOperatos(op, stOperator))
							listItems.Add(new ReservedSymbolInputAssistantItem(stOperator, stResOperator, ItemFlags.Operator));
					}
				}
			}

			return listItems;
		}

		/// <summary>
		/// Prefers the overloaded conversion list from the smart coding service when that service
		/// implements the second interface and returns a list. Otherwise it falls back to the
		/// scanner's list, and a null result gives an empty list.
		/// </summary>
		public static LList<IInputAssistantItem> CollectConversionOperators(CollectConversionOperatorsCallback callback)
		{
			// #REQ13
			var conv = APEnvironment.LMServiceProvider.PreCompileSmartCodingService as ILMPreCompileSmartCodingService2;
			var conversionOperators = conv?.GetOverloadedConversionOperators() ?? Scanner.GetConversionOperators();
			var listItems = new LList<IInputAssistantItem>();
			if (conversionOperators != null)
			{
				string stResConversionOperatox = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ConversionOperator");
				foreach (string stConversionOperator in conversionOperators)
				{
					if (callback == null || callback(stConversionOperator))
						listItems.Add(new ReservedSymbolInputAssistantItem(stConversionOperator, stResConversionOperatox, ItemFlags.Conversion));
				}
			}

			return listItems;
		}

		/// <summary>
		/// Names shorter than ten characters are rejected first, which also keeps the three indexed
		/// character reads in range. The "IOC" test is a cheap pre-filter before the prefix
		/// comparisons, since every accepted prefix starts with it.
		/// </summary>
		public static bool IsIOConfigGVL(ISignature signature)
		{
			string gvlName = signature.Name;
			if (gvlName.Length<10)
				return false;

			if (gvlName[0] == 'I' && gvlName[1] == 'O' && gvlName[2] == 'C')
			{
				if (signature.Name.StartsWith("IOCONFIG_GLOBALS_MAPPING") ||
					signature.Name.StartsWith("IOCONFIG_GLOBALS") ||
					signature.Name.StartsWith("IOCONFIGREMOTE_GLOBALS")
					)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The signature must not be null; the assertion only fires in debug builds.
		/// </summary>
		public static bool UseGVLIcon(ISignature signature)
		{
			#region Contracts

			Debug.Assert(signature != null, "signature != null");

			#endregion

			return IsIOConfigGVL(signature) || signature.HasAttribute("inputassistant_usegvlicon");
		}


		/// <summary>
		/// IO configuration GVLs are always shown. Otherwise a signature is hidden when it is
		/// hardware, an AT token or deprecated; when it is a library override with a library path;
		/// when it is hidden in the library pool and not a property; or when it is implicit code.
		/// Because &amp;&amp; binds tighter than ||, each "and" pair above is evaluated as a single
		/// condition.
		/// </summary>
		public static bool Check(ISignature signature)
		{
			if (IsIOConfigGVL(signature))
				return true;

			bool bAllow = !(
				signature.GetFlag(SignatureFlag.Hardware) ||
				signature.GetFlag(SignatureFlag.AtToken) ||
				signature.GetFlag(SignatureFlag.Deprecated) || signature.GetFlag(SignatureFlag.LibOverride) && !string.IsNullOrEmpty(signature.LibraryPath)
				 || VisibilityUtil.IsHiddenSignature(signature, GUIHidingFlags.InAILibraryPool) && !signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) || signature.HasAttribute(CompileAttributes.ATTRIBUTE_IMPLICIT_CODE) // #REQ13
				);
			// The show attribute overrides every hiding reason computed above.
			if (!bAllow)
			{
				if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_SHOW))
					bAllow = true; // we have a special global namespace flag, so return here as long as the namespace itself is ok
			}
			return bAllow;
		}

		/// <summary>
		/// Passes every hiding flag except InAIVariableList as the mask, so the variable-list flag
		/// alone does not count here.
		/// </summary>
		public static bool Check(ISignature6 signature, IVariable variable, ISignature signCurrent)
		{
			return !VisibilityUtil.IsHiddenVariable(signature, variable, ~GUIHidingFlags.InAIVariableList, signCurrent);
		}

		[Obsolete("Use Check(ISignature6, IVariable) instead")]
		public static bool Check(IVariable variable)
		{
			return Check((ISignature6)null, variable, (ISignature)null);
		}

		/// <summary>
		/// Pointer, reference and custom types count as structured, and arrays recurse into their
		/// base type. For example, ARRAY OF ARRAY OF a custom type gives true, and ARRAY OF INT
		/// gives false. A null type gives false.
		/// </summary>
		public static bool IsStructured(IType type)
		{
			if (type == null)
				return false;

			switch (type.Class)
			{
				case TypeClass.Pointer:
				case TypeClass.Reference:
				case TypeClass.Custom:
					return true;
				case TypeClass.Array:
					IArrayType arrayType = type as IArrayType;
					if (arrayType == null)
						return false;
					return IsStructured(arrayType.Base);
			}
			return false;
		}

		/// <summary>
		/// True only for two different signature instances that share a non-empty parent object
		/// GUID. The == comparison on interface references is a reference comparison.
		/// </summary>
		public static bool IsBrother(ISignature signature1, ISignature signature2)
		{
			if (signature1 == null || signature2 == null)
				return false;

			if (signature1.ParentObjectGuid == Guid.Empty || signature2.ParentObjectGuid == Guid.Empty)
				return false;	// at least one of them does not exist

			if (signature1 == signature2)
				return false;	// same object brother

			if (signature1.ParentObjectGuid == signature2.ParentObjectGuid)
				return true;

			return false;
		}

		/// <summary>
		/// True in two cases: a method or action that is not a property and sits directly under
		/// signCurrent, or any signature that shares signCurrent's non-empty parent. The second
		/// case does not check the POU type.
		/// </summary>
		public static bool IsCallableChildMethod(ISignature signature, ISignature signCurrent)
		{
			if (signCurrent == null || signature == null)
				return false;

			if (signature.ParentObjectGuid != Guid.Empty && signature.ParentObjectGuid == signCurrent.ObjectGuid)
			{
				// it is a child method
				if (signature.POUType == Operator.METHOD || signature.POUType == Operator.ACTION)
				{
					if (!signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
						return true;
				}
			}
			if (signCurrent.ParentObjectGuid != Guid.Empty && signCurrent.ParentObjectGuid == signature.ParentObjectGuid)
				return true;

			return false;
		}

		/// <summary>
		/// Returns false when the parent already has a sub-signature with the same name as signSub,
		/// compared case-sensitively, and true otherwise. pcc, signSub and signParent must be
		/// non-null.
		/// </summary>
		public static bool IsDerived(IPreCompileContext pcc, ISignature signSub, ISignature signParent)
		{
			foreach (ISignature signCheckOverride in pcc.GetSubSignatures(signParent.ObjectGuid))
			{
				if (signCheckOverride.Name == signSub.Name)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Outside interfaces, input, in-out, output, external and static variables are always
		/// accessible. Local and public variables are accessible for function blocks, for classes
		/// when the smart coding option shows all instance variables, or when the caller asks for
		/// them. Variables with the property attribute are accessible in any POU, including
		/// interfaces.
		/// </summary>
		public static bool CheckAccess(ISignature signature, IVariable variable, bool ShowAllInstanceVars)
		{
			if (signature.POUType != Operator.INTERFACE)
			{
				if (variable.GetFlag(VarFlag.Input)
					|| variable.GetFlag(VarFlag.InOut)
					|| variable.GetFlag(VarFlag.Output)
					|| variable.GetFlag(VarFlag.External)
					|| variable.GetFlag(VarFlag.VarStatic)
					)
				{
					return true;
				}

				if (signature.POUType == Operator.FUNCTION_BLOCK ||
					(signature.POUType == Operator.CLASS && SmartCodingOptionsHelper.ShowAllInstanceVars) |
					ShowAllInstanceVars)
				{
					if ((variable.GetFlag(VarFlag.Local) || variable.GetFlag(VarFlag.Public)))
						return true;
				}
			}

			if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				return true;

			return false;
		}
		
		#endregion

		#region Helpers

		/// <summary>
		/// Created once with empty source text and all flags false, and only used for operator text
		/// and operator lists.
		/// </summary>
		private static IScanner Scanner
		{
			get
			{
				if (s_scanner == null)
					s_scanner = APEnvironment.LanguageModelMgr.CreateScanner(String.Empty, false, false, false, false);

				return s_scanner;
			}
		}

		/// <summary>
		/// Returns the name of the object that the variable's source position points into, or null.
		/// The object is looked up in the primary project, or in the loaded project whose id
		/// matches the context's library path if one is found.
		/// </summary>
		public static string FindOriginBySourcePosition(IPreCompileContext pcc, IVariable variable)
		{
			if (pcc == null || variable == null || variable.SourcePosition == null || variable.SourcePosition.ObjectGuid == Guid.Empty)
				return null;
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;


			if (!string.IsNullOrEmpty(pcc.LibraryPath))
			{
				IProject projectLib = GetProjectByLibraryId(pcc.LibraryPath);
				if (projectLib != null)
				{
					nProjectHandle = projectLib.Handle;
				}
			}

			IMetaObjectStub metaObj = null;

			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, variable.SourcePosition.ObjectGuid))
			{
				metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, variable.SourcePosition.ObjectGuid);
			}

			if (metaObj != null)
			{
				return metaObj.Name;
			}

			return null;
		}


		/// <summary>
		/// Returns the first loaded project whose id matches case-insensitively, or null when none
		/// matches.
		/// </summary>
		public static IProject GetProjectByLibraryId(string stLibraryId)
		{
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (String.Compare(project.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
					return project;
			}

			return null;
		}


		/// <summary>
		/// Follows a chain of aliases to the POU type of the final target. For example, alias A
		/// over alias B over a structure returns the structure's POU type. The result is UNKNOWN
		/// when the signature is not an alias, has anything other than exactly one variable, that
		/// variable's type is not custom, or a target signature cannot be found.
		/// </summary>
		public static Operator ResolveAliasType(InputAssistantScope iaScope, IPreCompileContext pcc, ISignature signature)
		{
			if (!signature.GetFlag(SignatureFlag.AliasType))
				return Operator.UNKNOWN;

			IVariable[] all = signature.All;
			if (all.Length != 1)
				return Operator.UNKNOWN;

			IVariable aliasVar = all[0];
			if (aliasVar.Type == null || aliasVar.Type.Class != TypeClass.Custom)
				return Operator.UNKNOWN;

			IUserdefType aliasType = aliasVar.Type as IUserdefType;

			IPreCompileContext pccOut = null;
			ISignature signatureAssigned = iaScope.FindSignature(pcc, aliasType, out pccOut);
			if (signatureAssigned == null)
				return Operator.UNKNOWN;

			// The recursion reuses the original context rather than pccOut.
			if (signatureAssigned.GetFlag(SignatureFlag.AliasType))
				return ResolveAliasType(iaScope, pcc, signatureAssigned);

			return signatureAssigned.POUType;
		
		}

		/// <summary>
		/// The flags are checked in a fixed order, so a signature with both the enumeration and
		/// structure flags reports ENUM. A property carrying the transition attribute reports
		/// TRANSITION. Any other signature falls back to the scanner text of its POU type. A null
		/// signature throws.
		/// </summary>
		public static string GetPOUTypeString(ISignature signature)
		{
			if (signature == null)
				throw new ArgumentNullException("signature");
			if (signature.GetFlag(SignatureFlag.Enumeration))
				return ENUM;
			if (signature.GetFlag(SignatureFlag.AliasType))
				return ALIAS;
			if (signature.GetFlag(SignatureFlag.Union))
				return UNION;
			if (signature.GetFlag(SignatureFlag.Structure))
				return STRUCTURE;

			if(signature.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				if (signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
					return "TRANSITION";
				else
					return "PROPERTY";
			}


			return Scanner.GetOperatorText(signature.POUType);
		}

		/// <summary>
		/// A variable-length array takes its text from the type-info service when that service
		/// supports it. Bit types report "BIT". Reference types get a "REFERENCE TO " prefix only
		/// when the compiler version is below the one checked; at or above it, the type's own text
		/// is used. A null variable or type gives an empty string.
		/// </summary>
		internal static string GetTypeString(IVariable variable)
		{
			if (variable == null || variable.Type == null)
				return string.Empty;
			var typeInfo = APEnvironment.LMServiceProvider.CreatorService.TypeInfo as IVarLenArrayTypeInfo2;
			string stAsStringTypeName;
			if (typeInfo != null && typeInfo.IsVarLenArray(variable, out stAsStringTypeName))
				return stAsStringTypeName;
			if (variable.Type.Class == TypeClass.Bit)
				return "BIT";

			if (variable.Type.Class == TypeClass.Reference)
			{
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
					return variable.Type.ToString();
				else
					return "REFERENCE TO " + variable.Type.ToString();
			}

			return variable.Type.ToString();
		}

		public static string GetOperatorText(Operator op)
		{
			return Scanner.GetOperatorText(op);
		}

		/// <summary>
		/// Walks from the object up through its parents and returns the first application object
		/// found. An invalid handle, an empty GUID or reaching the root without finding an
		/// application gives Guid.Empty.
		/// </summary>
		public static Guid GetApplicationGuid (int nProjectHandle, Guid objectGuid)
		{
			if (nProjectHandle < 0 || objectGuid == Guid.Empty)
				return Guid.Empty;

			IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			while (metaObject != null)
			{
				if (typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
					return metaObject.ObjectGuid;

				if (metaObject.ParentObjectGuid == Guid.Empty)
					break;

				metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObject.ParentObjectGuid);
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Works in two modes. A valid handle with an empty object GUID returns every application
		/// object in the project. Otherwise it returns every application on the path from the
		/// object up to the root, nearest first, so nested applications each appear. Null means
		/// invalid input, a missing object or no object list; an empty list means none was found.
		/// </summary>
		public static LList<Guid> FindApplicationGuids(int nProjectHandle, Guid objectGuid)
		{
			var ret = new LList<Guid>();

			if (nProjectHandle >= 0 && objectGuid == Guid.Empty)
			{
				Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
				if (allObjects == null)
					return null;

				foreach (Guid guidObject in allObjects)
				{
					IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
					if (metaObject != null && typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
						ret.Add(guidObject);
				}
			}
			else
			{
				if (nProjectHandle < 0 || objectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
					return null;

				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				while (metaObject != null)
				{
					if (typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
						ret.Add(metaObject.ObjectGuid);

					// found root object
					if (metaObject.ParentObjectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, metaObject.ParentObjectGuid))
						break;

					metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObject.ParentObjectGuid);
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns the corresponding hardware device settings for the given object.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="objectGuid"></param>
		/// <returns>Returns null if the ActiveApplication is a SUS application.</returns>
		public static ITargetSettings GetTargetSettings(int nProjectHandle, Guid objectGuid)
		{
			// Uses the device above the object, or failing that the device above the active
			// application. It then looks up target settings by that device's identification, and
			// returns null when no device is found.
			var deviceGuid = GetDeviceGuid(nProjectHandle, objectGuid);
			if (deviceGuid == Guid.Empty)
			{
				// use active app as last resort
				Guid activeApp = ActiveApplicationGuid;
				if (activeApp != Guid.Empty)
					deviceGuid = GetDeviceGuid(nProjectHandle, activeApp);
			}
			if (deviceGuid != Guid.Empty)
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
				if (metaObject != null)
				{
					var deviceObj = metaObject.Object as IDeviceObject;
					if (deviceObj != null)
					{
						return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(
							(deviceObj).DeviceIdentification);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the object itself if it is a device, otherwise the nearest ancestor device.
		/// Guid.Empty is returned as soon as a parent does not exist, or at the root.
		/// </summary>
		public static Guid GetDeviceGuid(int nProjectHandle, Guid guid)
		{
			if (nProjectHandle < 0 || guid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
				return Guid.Empty;

			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
			if (metaObject == null)
				return Guid.Empty;

			if ((metaObject.Object as IDeviceObject) != null)
				return metaObject.ObjectGuid;

			while (metaObject.ParentObjectGuid != Guid.Empty)
			{
				if (!APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, metaObject.ParentObjectGuid))
					return Guid.Empty;
				metaObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
				if (metaObject == null)
					return Guid.Empty;
				if ((metaObject.Object as IDeviceObject) != null)
					return metaObject.ObjectGuid;				
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Guid.Empty when there is no primary project.
		/// </summary>
		public static Guid ActiveApplicationGuid
		{
			get
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project != null)
				{
					return project.ActiveApplication;
				}
				return Guid.Empty;
			}
		}

		/// <summary>
		/// True only when the walk reaches a root without meeting an application object. Meeting an
		/// application, or a parent that no longer exists, gives false.
		/// </summary>
		public static bool IsPoolObject(int nProjectHandle, Guid objectGuid)
		{
			if (nProjectHandle < 0 || objectGuid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
				return false;

			IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			while (metaObject != null)
			{
				if (typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
					return false;

				if (metaObject.ParentObjectGuid == Guid.Empty)
					return true;

				if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, metaObject.ParentObjectGuid))
					return false;

				metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObject.ParentObjectGuid);
			}

			return false;
		}

		/// <summary>
		/// Builds a map from library path to library manager item. The roots are the first
		/// root-level library manager in the project plus the first library manager directly under
		/// each relevant application.
		/// </summary>
		public static LDictionary<string, ILibManItem> GetLibManItems(InputAssistantScope iaScope, bool bAll)
		{
			int nProjectHandle = iaScope.ProjectHandle;
			Guid objectGuid = iaScope.ObjectGuid;

			var dicPrefixes = new LDictionary<string, ILibManItem>();
			if (nProjectHandle < 0 || APEnvironment.Engine.Projects.PrimaryProject == null)
				return dicPrefixes;

			var listRoots = new LList<ILibManObject>();

			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			foreach (Guid guid in guids)
			{
				IMetaObjectStub dmo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				// The break keeps only the first root-level library manager found.
				if (dmo.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(dmo.ObjectType))
				{
					listRoots.Add((ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(dmo.ProjectHandle, guid).Object);
					break;
				}
			}

			LList<Guid> listApplicationGuids = null;
			// A pool object belongs to no application, so the libraries of every application in
			// the project are considered for it.
			if (IsPoolObject(nProjectHandle, objectGuid))
				listApplicationGuids = FindApplicationGuids(nProjectHandle, Guid.Empty);
			else
				listApplicationGuids = FindApplicationGuids(nProjectHandle, objectGuid);

			if (listApplicationGuids != null && listApplicationGuids.Count > 0)
			{
				foreach (Guid guidApplication in listApplicationGuids)
				{
					IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApplication);
					var subGuids = metaObject.SubObjectGuids;
					foreach (Guid subGuid in subGuids)
					{
						IMetaObjectStub subMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);
						if (typeof(ILibManObject).IsAssignableFrom(subMetaObject.ObjectType))
						{
							listRoots.Add((ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(subMetaObject.ProjectHandle, subMetaObject.ObjectGuid).Object);
							// Only the first library manager child of each application is used.
							break;
						}
					}
				}
			}

			bool bShowSystemSymbols = SmartCodingOptionsHelper.ShowSystemSymbols;
			bool bPrimaryProjectIsLibrary = APEnvironment.Engine.Projects.PrimaryProject.Library;
			foreach (ILibManObject libManObject in listRoots)
			{
				foreach (ILibManItem libManItem in libManObject)
				{
					IExtendedLibManItemAttributes2 libAttr2 = libManItem as IExtendedLibManItemAttributes2;
					if (libAttr2 != null)
					{
						bool bContainsLibManItem = true;

						// #REQ13
						if (!bPrimaryProjectIsLibrary && libAttr2.SystemLibrary && !bShowSystemSymbols && (!bAll))
						{
							try
							{
								string stLibraryPath = iaScope.GetLibraryPath(libManItem);
								// This continue, like the placeholder check below, drops the item
								// entirely rather than just marking it excluded.
								if (string.IsNullOrEmpty(stLibraryPath))
									continue;

								if (libManItem is IPlaceholderLibManItem && ((libManItem as IPlaceholderLibManItem).EffectiveResolution == null))
									continue;

								// REQ13 SystemLibs hide system symbols, but still provide some features when project option is set to "Show system symbols"
								bool bfoundFeatures = false;
								var manLibCommon = (IManagedLibraryManager)APEnvironment.ManagedLibraryMgr;
								IManagedLibraryRepository repository;
								var library = manLibCommon.FindLibrary(stLibraryPath, out repository);
								if (library != null && library.ProjectInfo != null)
								{
									object val = null;
									if (library.ProjectInfo.ContainsValue("ShowSmartCodingInfo"))
									{
										val = library.ProjectInfo.GetValue("ShowSmartCodingInfo");
										if (val is bool && (bool)val)
											bfoundFeatures = true;
									}
								}
								if (!bfoundFeatures)
									bContainsLibManItem = false;

							}
							catch (Exception) { }
						}


						// Only items with a namespace are added. For each library path the first
						// item wins, and empty paths are skipped.
						if (bContainsLibManItem && !String.IsNullOrEmpty(libManItem.Namespace))
						{
							string stLibraryPath = iaScope.GetLibraryPath(libManItem);
							if (stLibraryPath != string.Empty && !dicPrefixes.ContainsKey(stLibraryPath))
								dicPrefixes.Add(stLibraryPath, libManItem);

							// Add libman item of libraries that detected in the objectpool tree, but are not in the project tree
							foreach (ILibManItem dependencyLibManItem in iaScope.GetDependencies(libManItem))
							{
								IExtendedLibManItemAttributes2 dependencyAttr = dependencyLibManItem as IExtendedLibManItemAttributes2;
								// A dependency is added only when it publishes its symbols in the
								// container, is not hidden as a dependency and has a namespace.
								if (
									dependencyAttr != null &&
									dependencyAttr.PublishSymbolsInContainer &&
									!dependencyAttr.HideWhenReferencedAsDependency &&
									!String.IsNullOrEmpty(dependencyLibManItem.Namespace))
								{
									stLibraryPath = iaScope.GetLibraryPath(dependencyLibManItem);
									if (stLibraryPath != string.Empty && !dicPrefixes.ContainsKey(stLibraryPath))
										dicPrefixes.Add(stLibraryPath, dependencyLibManItem);
								}
							}
						}
					}
				}
			}

			return dicPrefixes;
		}

		/// <summary>
		/// Fills four new lists. The flag precedence is input, then in-out, then output; local and
		/// temporary variables go only into allList, and variables with none of these flags are
		/// left out. For an ISignature2, base-signature variables come first. Otherwise the lists
		/// come from the signature's own Inputs, InOuts, Outputs and Locals arrays, plus the Temp
		/// entries of All, with no inheritance name.
		/// </summary>
		internal static void GetAllVariables(ISignature signature, out LList<VariableInfo> inputList, out LList<VariableInfo> inOutList, out LList<VariableInfo> outputList, out LList<VariableInfo> allList)
		{
			if (signature == null)
				throw new ArgumentNullException("signature");

			inputList = new LList<VariableInfo>();
			inOutList = new LList<VariableInfo>();
			outputList = new LList<VariableInfo>();
			allList = new LList<VariableInfo>();
			ISignature2 signature2 = signature as ISignature2;
			if (signature2 != null)
			{
				var all = new LList<VariableInfo>();
				// Records each base signature already visited so that a repeated base in the
				// inheritance chain is not walked twice.
				var recursionCheck = new LDictionary<ISignature2, object> { };

				GetAllVariables(signature2, all, null, recursionCheck);

				foreach (VariableInfo varInfo in all)
				{
					if (varInfo.Variable.GetFlag(VarFlag.Input))
					{
						inputList.Add(varInfo);
						allList.Add(varInfo);
					}
					else if (varInfo.Variable.GetFlag(VarFlag.InOut))
					{
						inOutList.Add(varInfo);
						allList.Add(varInfo);
					}
					else if (varInfo.Variable.GetFlag(VarFlag.Output))
					{
						outputList.Add(varInfo);
						allList.Add(varInfo);
					}
					else if (varInfo.Variable.GetFlag(VarFlag.Local) || varInfo.Variable.GetFlag(VarFlag.Temp))
					{
						allList.Add(varInfo);
					}
				}
			}
			else
			{
				IVariable[] variables = signature.Inputs;
				foreach (IVariable inputVariable in variables)
				{
					VariableInfo var = new VariableInfo(inputVariable, null);
					inputList.Add(var);
					allList.Add(var);
				}
				variables = signature.InOuts;
				foreach (IVariable inOutVariable in variables)
				{
					VariableInfo var = new VariableInfo(inOutVariable, null);
					inOutList.Add(var);
					allList.Add(var);
				}
				variables = signature.Outputs;
				foreach (IVariable outputVariable in variables)
				{
					VariableInfo var = new VariableInfo(outputVariable, null);
					outputList.Add(var);
					allList.Add(var);
				}

				variables = signature.Locals;
				foreach (IVariable localVariable in variables)
				{
					VariableInfo var = new VariableInfo(localVariable, null);
					allList.Add(var);
				}
				variables = signature.All;
				foreach (IVariable var in variables)
				{
					if (var.GetFlag(VarFlag.Temp))
					{
						VariableInfo v = new VariableInfo(var, null);
						allList.Add(v);
					}
				}
			}
		}

	    /// <summary>
	    /// Recurses to the base before adding its own variables, so the most basic signature's
	    /// variables come first. Each level's variables carry the name passed for that level. For
	    /// example, C extends B extends A gives A's variables tagged "A", B's tagged "B" and C's
	    /// untagged.
	    /// </summary>
	    private static void GetAllVariables(ISignature2 signature, LList<VariableInfo> listToFill, string stInheritedFrom, LDictionary<ISignature2, object> htRecursionCheck)
	    {
	        ISignature2 signatue_Base = GetBaseSignature(signature);

	        if ((signatue_Base != null) && (!htRecursionCheck.ContainsKey(signatue_Base)))
	        {
                htRecursionCheck.Add(signatue_Base,null);
	            GetAllVariables(signatue_Base, listToFill, signatue_Base.OrgName, htRecursionCheck);
	        }

	        IVariable[] all = signature.All;
			foreach (var variable in all)
			{
				listToFill.Add(new VariableInfo(variable, stInheritedFrom));
			}
		}

		/// <summary>
		/// Returns null when there is no base expression or no precompile context. Otherwise it
		/// resolves the base expression through a global lookup in a scope created for Guid.Empty.
		/// </summary>
		private static ISignature2 GetBaseSignature(ISignature2 signature)
		{
			if (signature == null)
				return null;
			if (signature.BaseExpression == null)
				return null;

			IPreCompileContext2 pcc = GetPrecompileContextOfSignature(signature);
			if (pcc == null)
				return null;

            IPrecompileScope2 scope = pcc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2;
            return scope.FindSignatureGlobal(signature.BaseExpression) as ISignature2;
		}

		/// <summary>
		/// A library signature gets the library context whose path matches case-insensitively, or
		/// null if none matches. Any other signature is located by its object GUID through the
		/// language model manager.
		/// </summary>
		private static IPreCompileContext2 GetPrecompileContextOfSignature(ISignature signature)
		{
			if (signature == null)
				return null;

			if (!string.IsNullOrEmpty(signature.LibraryPath))
			{
				foreach (IPreCompileContext2 libpcc in APEnvironment.LanguageModelMgr.LibraryContexts)
				{
					if (String.Equals(signature.LibraryPath, libpcc.LibraryPath, StringComparison.OrdinalIgnoreCase))
						return libpcc;
				}
				return null;
			}

			IPreCompileContext pcc;
			APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out pcc);
			return pcc as IPreCompileContext2;
		}

		#endregion

		/// <summary>
		/// Both the object GUID and the library path must match; the path comparison is ordinal and
		/// case-sensitive.
		/// </summary>
		internal static bool ReferToSameObject(ISignature sign1, ISignature sign2)
		{
			return sign1.ObjectGuid == sign2.ObjectGuid
				&& sign1.LibraryPath == sign2.LibraryPath;
		}

		/// <summary>
		/// Mirrors CollectSignatures, except that the scope is passed on as given and is not
		/// replaced when null.
		/// </summary>
		public static IInputAssistantItem[] CollectVariableCategory(ISelector selector, InputAssistantScope iaScope)
		{
			VariableCategoriesCollectorBase variableCategoriesCollector = null;
			if (selector.GetFlag(SelectorFlags.StructuredView))
				variableCategoriesCollector = new StructuredVariableCategoriesCollector(selector, iaScope);
			else
				variableCategoriesCollector = new FlatVariableCategoriesCollector(selector, iaScope);

			variableCategoriesCollector.Walk();
			return variableCategoriesCollector.GetResult();
		}
	}

	#endregion
}
