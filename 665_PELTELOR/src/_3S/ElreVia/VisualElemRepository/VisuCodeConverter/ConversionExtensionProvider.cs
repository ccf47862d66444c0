/*
 * Supplies visualization-specific code to the IEC code converter through
 * IConversionExtensionProvider. The converter asks it for extra classes, fields, methods,
 * interfaces and callee finalization code, and it answers with generated source text. Construction
 * loads a VisuElementToolkit and indexes element and input type trees by lower-cased type name.
 * These trees are later looked up when generic setter and instance-creation methods are generated.
 * Two pieces of state build up across calls: the VisuElementFactory, created lazily and shared by
 * GetAdditionalClasses and ProcessAdditionalFactoryMethod, and the de-duplicated complex-input
 * list that GetAdditionalFactoryMethodImplementation returns. Many generators emit nothing unless
 * the signature carries the VisualElement or UsesIEmbeddedVisualElement attribute.
 */
using Core = PELTELOR.ElreVia.Core;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;
using Components = PELTELOR.ElreVia.Core.Components;
using IECCodeConverter = PELTELOR.ElreVia.IECCodeConverter;
using VE = PELTELOR.ElreVia.VisualElem;

using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    [Components.TypeGuid("{09644D62-D3D1-4058-814B-7B066640F867}")]
	internal class ConversionExtensionProvider : IECCodeConverter.IConversionExtensionProvider
	{
        /// <summary>
        /// Signature attribute that turns on the GetDynamicArrayElementGeneric method in
        /// GetAdditionalStructureMethod and the IDynamicArrayElementGetterProvider interface in
        /// GetAdditionalInterfaceDeclaration.
        /// </summary>
        private const string ATTRIBUTE_CREATE_GENERIC_DYNAMIC_ARRAY_ELEMENT_GETTER = "visucodeconversion_creategenericdynamicarrayelementgetter";
		
		private const string ACCESS_INTERFACE_NAME = "IVisuGlobalContextAccess";
		private const string PROXY_INTERFACE_NAME = "IVisuGlobalContextProxy";

		/// <summary>
		/// Created on first use by GetAdditionalClasses or ProcessAdditionalFactoryMethod,
		/// whichever runs first, and then shared, so factory methods added to it appear in the
		/// class that is returned.
		/// </summary>
		private VisuElementFactory _visuElementFactory;
		/// <summary>
		/// Stays null when the constructor gets no dictionary. Otherwise slot 0 holds
		/// IVisuGeneratedAssemblyObjectFactory and the caller's interfaces follow it.
		/// </summary>
		private FullyQualifiedInterface[] _additionalPublicObjectFactoryInterfaces;

		private VisuElementToolkit.IVisuElementToolkit _visuElementToolkit;		
		
		/// <summary>
		/// Keys are lower-cased type names. Lookups in GetTypeNodeTree lower-case their argument
		/// too, so matching does not depend on case.
		/// </summary>
		private Dictionary<string, VE.ITypeNodeTree> _typeNodeTrees = new Dictionary<string, VE.ITypeNodeTree>();

        /// <summary>
        /// Kept in first-seen order. The same list instance is wrapped by
        /// ComplexInputFactoryMethod.
        /// </summary>
        private List<IECCodeConverter.IObjectFactoryEntry> _lstComplexInputs = new List<IECCodeConverter.IObjectFactoryEntry>(); // complex input data types
        /// <summary>
        /// Used as a set of generated data-type code strings, compared ignoring case. The values
        /// are always null.
        /// </summary>
        private Dictionary<string, object> _htComplexInputs = new Dictionary<string, object>( StringComparer.OrdinalIgnoreCase );	// Used for avoiding duplicates

        #region poro

		public ConversionExtensionProvider()
		{
			// Load VisuElementToolkit
			_visuElementToolkit = APEnvironment.TryCreateVisuElementToolkit();
				
			if (_visuElementToolkit == null)
			{
				APEnvironment.MessageService.Error(Strings.NoVisuElementToolkit_Error, "VisualElemRepository_NoVisuElementToolkit_Error");
			}
		}

		/// <summary>
		/// Chains to the parameterless constructor, so the toolkit is loaded before the type trees
		/// and factory interfaces are set up.
		/// </summary>
		internal ConversionExtensionProvider(InstallableVisualElement[] visualElements, 
							IVisualElementInputInformation[] inputs, 
							Dictionary<FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces) : this()
		{
			#region converterSpecials

			string identifier = null;
			if (visualElements != null && visualElements.Length > 0)
			{
				for (int i = 0; i < visualElements.Length; i++)
				{
					identifier = visualElements[i].TypeName.ToLowerInvariant();
					// Dictionary.Add throws ArgumentException if two elements, or an element and
					// an input below, have type names that are equal once lower-cased.
					_typeNodeTrees.Add(identifier, visualElements[i].GenericElementTree);
				}
			}
	
			if (inputs != null && inputs.Length > 0)
			{
				for (int i = 0; i < inputs.Length; i++)
				{
					identifier = inputs[i].TypeName.ToLowerInvariant();
					_typeNodeTrees.Add(identifier, inputs[i].GenericInputTree);
				}
			}
			#endregion
	
			#region additionalFactoryInterface

			// When null, _additionalPublicObjectFactoryInterfaces stays null and
			// GetAdditionalPublicObjectFactoryInterfaceDeclaration declares no interface.
			if (additionalPublicObjectFactoryInterfaces != null)
			{
				// One slot more than the caller's entries, for the fixed generated-assembly
				// factory interface at index 0. For example, two extra interfaces give an array of
				// length 3.
				var lFactoryInterfaces = 1 + additionalPublicObjectFactoryInterfaces.Count;

				_additionalPublicObjectFactoryInterfaces = new FullyQualifiedInterface[lFactoryInterfaces];
				_additionalPublicObjectFactoryInterfaces[0] = new FullyQualifiedInterface("IVisuGeneratedAssemblyObjectFactory",
																						   "_3S.ElreVia.VisuGenerated");
				// Copies the keys in the dictionary's enumeration order into slots 1 onward. The
				// object values are not used.
				additionalPublicObjectFactoryInterfaces.Keys.CopyTo(_additionalPublicObjectFactoryInterfaces, 1);
			}
			#endregion
		}

    	#endregion
		
		#region helper
		#region tools
		/// <summary>
		/// Returns null when no tree was registered for the name, and callers pass that null on to
		/// the generic access generator.
		/// </summary>
		private VE.ITypeNodeTree GetTypeNodeTree(String stTypeName)
		{
			VE.ITypeNodeTree typeNodeTree = null;

			stTypeName = stTypeName.ToLowerInvariant();

			if (_typeNodeTrees.ContainsKey(stTypeName))
			{
				typeNodeTree = _typeNodeTrees[stTypeName];
			}

			return typeNodeTree;
		}

		#endregion
 
        #region AdditionalStructureVariables
		private const string EXTENSIONCODE_COMMENT_START = "// extended code for converted visualizations only";
		private const string EXTENSIONCODE_COMMENT_END = "// end of extended code for converted visualizations only";
	
		/// <summary>
		/// Delegate for GetGenericMethod that produces the signature line "public
		/// &lt;IGenericSetterProvider&gt; GetDynamicArrayElementGeneric(&lt;native string&gt; key,
		/// int iIndex)" at the current indentation.
		/// </summary>
		private static string GenericDynamicArrayElementGetterSignature(IECCodeConverter.IConverterContext converterContext)
		{
            string stIGenericElementAccess = converterContext.Utilities.GetFullyQualified(converterContext, "_3S.ElreVia.ConvertedIECCode", "IGenericSetterProvider");
			var lSignature = String.Format("{0}public {1} {2}({3} key, int iIndex)",
                                converterContext.Indent.Indent,
                                stIGenericElementAccess,
                                "GetDynamicArrayElementGeneric",
                                converterContext.TargetLanguageSpecials.NativeStringType);

			return lSignature;
		}

		/// <summary>
		/// Emits the local "value = null" declaration and then opens a try block through AddTry.
		/// GenericDynamicArrayElementGetterFinalization later closes that block with the matching
		/// catch.
		/// </summary>
		private static string GenericDynamicArrayElementGetterInitialization(IECCodeConverter.IConverterContext converterContext)
		{
			StringBuilder sbGetterDecl = new StringBuilder();
			var stIGenericElementAccess = converterContext.Utilities.GetFullyQualified(converterContext, "_3S.ElreVia.ConvertedIECCode", "IGenericSetterProvider");
			sbGetterDecl.AppendLine(String.Format("{0}{1} value = null;", converterContext.Indent.Indent, stIGenericElementAccess));
			converterContext.Utilities.AddTry(sbGetterDecl, converterContext.Indent);
			return sbGetterDecl.ToString();
		}

		/// <summary>
		/// Emits one indexing assignment per data-type path component. With ReplacedDataType "Foo"
		/// and Path "arr" it emits "value = (Foo)arr[iIndex];". When there is no replaced type, the
		/// object variable comes from the component's DataType instead.
		/// </summary>
		private static string GenericDynamicArrayElementGetterAssignment(IECCodeConverter.IConverterContext converterContext,
                                                                                                IECCodeConverter.IDataTypePathComponent dataTypePathComponent)
		{
			StringBuilder sb = new StringBuilder();
	
			string component = null;
			string stDataType = dataTypePathComponent.ReplacedDataType;
			if (String.IsNullOrEmpty(stDataType))
			{
				component = dataTypePathComponent.DataType.GetObjectVariable(converterContext, dataTypePathComponent.Path);
			}
			else
			{
				component = String.Format("({0}){1}", stDataType, dataTypePathComponent.Path);
			}
	
			sb.Append(converterContext.Indent.Indent).AppendLine(String.Format("value = {0}[iIndex];", component));
			return sb.ToString();
		}
		
		private static string GenericDynamicArrayElementGetterFinalization(IECCodeConverter.IConverterContext converterContext)
		{
			StringBuilder sbGetterDecl = new StringBuilder();
			// The source text of a string-concatenation expression in the generated code, so the
			// catch reports the key and index that were requested at runtime.
			string indexOutOfRange = "\"Index out of range: \" + key + \"[\" + iIndex + \"]\"";
			converterContext.Utilities.AddCatch(sbGetterDecl, converterContext.Indent, converterContext, indexOutOfRange);
			// Written after the catch, so the generated method returns null when indexing fails
			// and the catch handler lets execution continue.
			sbGetterDecl.Append(converterContext.Indent.Indent).AppendLine("return value;");
			return sbGetterDecl.ToString();
		}

		/// <summary>
		/// Returns false for a null base signature, which lets callers pass BaseSignature without
		/// checking it.
		/// </summary>
		private bool IsComplexInput(Core.LanguageModel.ISignature baseClassSignature)
		{
			if (baseClassSignature == null)
				return false;

			return (baseClassSignature.HasAttribute("ComplexInput"));
		}

		/// <summary>
		/// Returns an empty string for signatures without a visual-element attribute. Otherwise it
		/// emits a SetErrorState method that stores its argument in the normalized __dwError field
		/// declared by GetAdditionalStructureVariables. The indentation is raised and lowered in
		/// pairs, so the shared indent level ends where it started.
		/// </summary>
		private string GetSetErrorStateMethod(IECCodeConverter.IConverterContext converterContext, IECCodeConverter.IIndentation indentation, Core.LanguageModel.ISignature signature)
		{
			StringBuilder sbSetErrorState = new StringBuilder();
			
			if (signature.HasAttribute("VisualElement") ||
				signature.HasAttribute("UsesIEmbeddedVisualElement"))
			{
				sbSetErrorState.Append(indentation.Indent).AppendLine(String.Format("public void {0}(long dwError)", "SetErrorState"));
				sbSetErrorState.Append(indentation.Indent).AppendLine("{");
				indentation.IncrementIndentation();

				string stDwError = converterContext.IdentifierGenerator.GetNormalizedIdentifier("__dwError",
					IECCodeConverter.IdentifierType.VariableName);
				sbSetErrorState.Append(indentation.Indent).AppendLine(String.Format("this.{0} = dwError;", stDwError));

				indentation.DecrementIndentation();
				sbSetErrorState.Append(indentation.Indent).AppendLine("}");
			}

			return sbSetErrorState.ToString();
		}

		/// <summary>
		/// Same pattern as GetSetErrorStateMethod, but it emits SetErrorText, which stores a native
		/// string in the normalized __stErrorText field.
		/// </summary>
		private string GetSetErrorTextMethod(IECCodeConverter.IConverterContext converterContext, IECCodeConverter.IIndentation indentation, Core.LanguageModel.ISignature signature)
		{
			StringBuilder sbSetErrorText = new StringBuilder();
	
			if (signature.HasAttribute("VisualElement") ||
				signature.HasAttribute("UsesIEmbeddedVisualElement"))
			{
				sbSetErrorText.Append(indentation.Indent).AppendLine(String.Format("public void {0}({1} stError)", "SetErrorText", converterContext.TargetLanguageSpecials.NativeStringType));
				sbSetErrorText.Append(indentation.Indent).AppendLine("{");
				indentation.IncrementIndentation();

				string stErrorText = converterContext.IdentifierGenerator.GetNormalizedIdentifier("__stErrorText",
					IECCodeConverter.IdentifierType.VariableName);
				sbSetErrorText.Append(indentation.Indent).AppendLine(String.Format("this.{0} = stError;", stErrorText));

				indentation.DecrementIndentation();
				sbSetErrorText.Append(indentation.Indent).AppendLine("}");
			}

			return sbSetErrorText.ToString();
		}
	
		/// <summary>
		/// Emits code only for a method named paint, compared ignoring case, whose parent signature
		/// exists and carries a visual-element attribute. The attributes are checked on the parent,
		/// not on the method.
		/// </summary>
		private String GenerateErrorStateFunctionCall(IECCodeConverter.IConverterContext converterContext, Core.LanguageModel.ISignature signature)
		{
			StringBuilder sb = new StringBuilder();
	
			if (signature.Name.Equals("paint", StringComparison.OrdinalIgnoreCase) &&
				signature.ParentSignatureId != -1)
			{
				Core.LanguageModel.ISignature foundSignature = converterContext.CompileContext.GetSignatureById(signature.ParentSignatureId);
				if (foundSignature.HasAttribute("VisualElement") ||
					foundSignature.HasAttribute("UsesIEmbeddedVisualElement"))
				{
					IECCodeConverter.IIndentation indent = converterContext.Indent;
					// FindVariable searches the parent and its base signatures. If either variable
					// is not found, a warning is added and no call is emitted.
					string stRectVariable = FindVariable(converterContext, foundSignature, "visucodeconversion_clientdata_variable");
					string stPositionVariable = FindVariable(converterContext, foundSignature, "visucodeconversion_position_variable");

					bool bIsNotDesignTimePaint = ((converterContext.Flags & IECCodeConverter.ConversionFlags.ScreenSharingPaint) == IECCodeConverter.ConversionFlags.ScreenSharingPaint);
					// Chooses which identifier the generated condition tests: the literal string
					// when the ScreenSharingPaint flag is set, and dwFlags otherwise.
					string stFlagVariable = (bIsNotDesignTimePaint ? "$_nb$_" : "dwFlags");
                
					if (!String.IsNullOrEmpty(stRectVariable) && !String.IsNullOrEmpty(stPositionVariable))
					{
						string stDwError = converterContext.IdentifierGenerator.GetNormalizedIdentifier("__dwError", IECCodeConverter.IdentifierType.VariableName);
						string stErrorText = converterContext.IdentifierGenerator.GetNormalizedIdentifier("__stErrorText", IECCodeConverter.IdentifierType.VariableName);
						if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.ActivateComments))
						{
							sb.Append(converterContext.Indent.Indent).AppendLine(EXTENSIONCODE_COMMENT_START);
						}
						// The generated guard needs three things: __dwError is nonzero, bit
						// 0x80000000 of it is clear, and bit 2 of the flag variable is set. For
						// example, an error of 5 with flags 3 calls the error-state drawer. An
						// error of 0x80000001, or flags of 1, skips it.
						sb.Append(indent.Indent).AppendLine(String.Format("if ({0} != {1} && (({0} & {2}) == 0) && (({4} & {3}) == {3}))", stDwError, "0", "0x80000000", "2", stFlagVariable));
						sb.Append(indent.Indent).AppendLine("{");
						indent.IncrementIndentation();

						string stVisuFunctionCall = String.Format("{0}.Visuelembase.{1}({2}, {3}, {4}, {5});", 
										converterContext.GlobalContextVariable,
										converterContext.IdentifierGenerator.GetNormalizedIdentifier("VisuFctDrawElementErrorState", IECCodeConverter.IdentifierType.ExternalMethodName),
										stRectVariable,
										stPositionVariable,
										stErrorText,
										converterContext.Utilities.GetGlobalContextParameter(converterContext, false));
						sb.Append(indent.Indent).AppendLine(stVisuFunctionCall);
	
						indent.DecrementIndentation();
						sb.Append(indent.Indent).AppendLine("}");
						if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.ActivateComments))
						{
							sb.Append(converterContext.Indent.Indent).AppendLine(EXTENSIONCODE_COMMENT_END);
						}
					}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// For a method named checksum whose parent is a visual element, emits "__retVal =
		/// &lt;global&gt;.Visuelembase.&lt;VisuFctAddChecksum&gt;(__retVal, __dwError,
		/// &lt;context&gt;);". The error state is folded into the returned checksum.
		/// </summary>
		private string GenerateAddChecksumFunctionCall( IECCodeConverter.IConverterContext converterContext, Core.LanguageModel.ISignature signature  )
		{
			StringBuilder sb = new StringBuilder();
			
			if (signature.Name.Equals("checksum", StringComparison.OrdinalIgnoreCase) &&
				signature.ParentSignatureId != -1)
			{
				Core.LanguageModel.ISignature foundSignature = converterContext.CompileContext.GetSignatureById(signature.ParentSignatureId);
				if (foundSignature.HasAttribute("VisualElement") ||
					foundSignature.HasAttribute("UsesIEmbeddedVisualElement"))
				{
					string stDrwError = converterContext.IdentifierGenerator.GetNormalizedIdentifier("__dwError", IECCodeConverter.IdentifierType.VariableName);
					var sVisuFunctionCall = String.Format( "{2} = {0}.Visuelembase.{1}({2}, {3}, {4});",
														   converterContext.GlobalContextVariable,
														   converterContext.IdentifierGenerator.GetNormalizedIdentifier("VisuFctAddChecksum", IECCodeConverter.IdentifierType.ExternalMethodName),
														   "__retVal",
														   stDrwError,
														   converterContext.Utilities.GetGlobalContextParameter(converterContext, false));

					if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.ActivateComments))
					{
						sb.Append(converterContext.Indent.Indent).AppendLine(EXTENSIONCODE_COMMENT_START);
					}
					sb.Append(converterContext.Indent.Indent).AppendLine(sVisuFunctionCall);
					if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.ActivateComments))
					{
						sb.Append(converterContext.Indent.Indent).AppendLine(EXTENSIONCODE_COMMENT_END);
					}
				}
			}

			return sb.ToString();
		}

        /// <summary>
        /// For a method named gettooltip whose parent is a visual element, emits code that replaces
        /// __retVal with the converted error text, but only while __dwError is nonzero at runtime.
        /// </summary>
        private string GenerateGetTooltipExtension(IECCodeConverter.IConverterContext converterContext, Core.LanguageModel.ISignature signature)
		{
			StringBuilder sb = new StringBuilder();
			if (signature.Name.Equals("gettooltip", StringComparison.OrdinalIgnoreCase) &&
				signature.ParentSignatureId != -1)
			{
				Core.LanguageModel.ISignature foundSignature = converterContext.CompileContext.GetSignatureById(signature.ParentSignatureId);
				if (foundSignature.HasAttribute("VisualElement") ||
					foundSignature.HasAttribute("UsesIEmbeddedVisualElement"))
				{
                    string sDwError = converterContext.IdentifierGenerator.GetNormalizedIdentifier("__dwError", IECCodeConverter.IdentifierType.VariableName);
                    if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.ActivateComments))
					{
						sb.Append(converterContext.Indent.Indent).AppendLine(EXTENSIONCODE_COMMENT_START);
					}

					sb.AppendLine(String.Format("{0}if ({1} != {2})", converterContext.Indent.Indent, sDwError, "0"));
					sb.AppendLine(converterContext.Indent.Indent + "{");
					converterContext.Indent.IncrementIndentation();

					string sVisuFunctionCall = String.Format("{2} = {0}.Visuelembase.{1}({3}, {4});",
																converterContext.GlobalContextVariable,
																converterContext.IdentifierGenerator.GetNormalizedIdentifier("Visu_FctGetErrorTextConverted",
															                                                                 IECCodeConverter.IdentifierType.ExternalMethodName),
																"__retVal",
																sDwError,
															    converterContext.Utilities.GetGlobalContextParameter(converterContext, false));
					sb.Append(converterContext.Indent.Indent).AppendLine(sVisuFunctionCall);
					converterContext.Indent.DecrementIndentation();
					sb.AppendLine(converterContext.Indent.Indent + "}");

					if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.ActivateComments))
					{
						sb.Append(converterContext.Indent.Indent).AppendLine(EXTENSIONCODE_COMMENT_END);
					}
				}
			}

			return sb.ToString();
		}
    
		/// <summary>
		/// Scans the members of the signature for one carrying the attribute and returns its
		/// normalized name. If none matches, it moves to the base signature and repeats until
		/// BaseSignatureId is negative.
		/// </summary>
		private string FindVariable(IECCodeConverter.IConverterContext converterContext, Core.LanguageModel.ISignature signature, string stAttribute)
		{
			string stResult = null;

			bool bFound = false;
			while (!bFound)
			{
				if (signature.All != null)
				{
					int nIndex = 0;
					while (!bFound && nIndex < signature.All.Length)
					{
						if (signature.All[nIndex].HasAttribute(stAttribute))
						{
							bFound = true;
							stResult = converterContext.IdentifierGenerator.GetNormalizedIdentifier(signature.All[nIndex].Name, IECCodeConverter.IdentifierType.VariableName);
						}
						else
						{
							nIndex++;
						}
					}
				}

				if (!bFound)
				{
					if (signature.BaseSignatureId < 0)
					{
						break;
					}
					// GetSignatureById is assumed to resolve every non-negative base id, because
					// the loop dereferences the result on the next pass without a null check.
					signature = converterContext.CompileContext.GetSignatureById(signature.BaseSignatureId);
				}
			}

			if (!bFound)
			{
				// By this point signature is the last base visited, so the warning names the root
				// of the chain, not the signature that was passed in.
				string stWarning = String.Format(Strings.AttributeMissing_Warning, signature.OrgName, stAttribute);
				converterContext.AddWarning(stWarning, IECCodeConverter.ErrorId.NONE);
			}

			return stResult;
		}
		#endregion
		#endregion

		#region Implementation of IConversionExtensionProvider

		/// <summary>
		/// Delegates to the toolkit loaded in the constructor.
		/// </summary>
		public bool IsExternallyImplemented(IECCodeConverter.IConverterContext converterContext, Core.LanguageModel.ISignature signature, out Guid gdType)
		{
            return _visuElementToolkit.IsExternallyImplemented( converterContext, signature, out gdType );
        }

		/// <summary>
		/// Each conversion flag adds at most one class. When several flags are set, the order is
		/// visualization instance, paint result, then the shared element factory.
		/// </summary>
		public ICollection<IECCodeConverter.IAdditionalClass> GetAdditionalClasses(IECCodeConverter.IConverterContext converterContext)
		{
			List<IECCodeConverter.IAdditionalClass> classes = new List<IECCodeConverter.IAdditionalClass>();

			if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.VC_GenerateGlobalInstance))
			{
                classes.Add(_visuElementToolkit.CreateVisualizationInstance(converterContext));
			}

			if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.VC_GeneratePaintResult))
            {
                classes.Add(_visuElementToolkit.CreatePaintResult(converterContext));
            }
				
			if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.VC_GenerateFactoriesAccess))
			{
				if (_visuElementFactory == null)
				{
					_visuElementFactory = new VisuElementFactory(converterContext);
				}
				classes.Add(_visuElementFactory);
			}

			return classes;
		}
    
		/// <summary>
		/// Returns null, not an empty string, for structures without a visual-element attribute.
		/// Otherwise it declares the __dwError field, starting at 0, and the __stErrorText field,
		/// starting at "???". Other generated methods read and write both fields.
		/// </summary>
		public string GetAdditionalStructureVariables(IECCodeConverter.IConverterContext converterContext, IECCodeConverter.IStructureInformation structureInformation)
		{
			string stAddtionalVariables = null;

			if (structureInformation.Signature.HasAttribute("VisualElement") ||
				structureInformation.Signature.HasAttribute("UsesIEmbeddedVisualElement"))
			{
				#region __dwError
				string stDwError = converterContext.IdentifierGenerator.GetNormalizedIdentifier("__dwError", 
					                                                                IECCodeConverter.IdentifierType.VariableName);

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
	
				if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.ActivateComments))
				{
					sb.Append(converterContext.Indent.Indent).AppendLine(EXTENSIONCODE_COMMENT_START);
				}

				// error variable
				sb.Append(converterContext.Indent.Indent);
				sb.AppendLine(String.Format("protected long {0} = {1};", stDwError, "0"));
				#endregion

				#region __stErrorText
				string stErrorText = converterContext.IdentifierGenerator.GetNormalizedIdentifier("__stErrorText", 
					                                                                    IECCodeConverter.IdentifierType.VariableName);

				// error text storage
				sb.Append(converterContext.Indent.Indent);
				sb.AppendLine(String.Format("protected {0} {1} = \"???\";", 
					converterContext.TargetLanguageSpecials.NativeStringType,
					stErrorText));

				if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.ActivateComments))
				{
					sb.Append(converterContext.Indent.Indent).AppendLine(EXTENSIONCODE_COMMENT_END);
				}

				stAddtionalVariables = sb.ToString();
				#endregion
			}
    
			return stAddtionalVariables;
		}

		/// <summary>
		/// Builds every extra method for one structure into a single string. Complex inputs get a
		/// setter, with an empty modifier, and an execute method, using the tree found by the base
		/// signature's OrgName. Visual elements get a setter and two instance-creation methods,
		/// using the tree found by the signature's own Name. The error setters are appended in
		/// every case.
		/// </summary>
		public string GetAdditionalStructureMethod(IECCodeConverter.IConverterContext converterContext, IECCodeConverter.IStructureInformation structureInformation)
		{
			StringBuilder sbMethods = new StringBuilder();
	
			// implementation for the 'GetDynamicArrayElementGeneric' method
			if (structureInformation.Signature.HasAttribute(ATTRIBUTE_CREATE_GENERIC_DYNAMIC_ARRAY_ELEMENT_GETTER))
			{
				IECCodeConverter.IGenericMethodGenerator generator = converterContext.GenericMethodGenerator;
				sbMethods.AppendLine(generator.GetGenericMethod(converterContext,
																structureInformation.VariableDeclaration,
                                                                structureInformation.Signature,
                                                                GenericDynamicArrayElementGetterSignature,
																GenericDynamicArrayElementGetterInitialization,
                                                                GenericDynamicArrayElementGetterAssignment,
																GenericDynamicArrayElementGetterFinalization,
                                                                new VisualElem.DynamicArrayFilter()));
			}

			// complex input
			if (IsComplexInput(structureInformation.BaseSignature))
			{
				VE.ITypeNodeTree typeNodeTree = GetTypeNodeTree(structureInformation.BaseSignature.OrgName);

				sbMethods.AppendLine(VisuCodeConverter.VisualElem.GenericAccessGenerator.GetSetterMethod(converterContext,
																		typeNodeTree,
																		String.Empty,
																		structureInformation.VariableDeclaration,
																		structureInformation.BaseSignature.LibraryPath));
                sbMethods.AppendLine(VisuCodeConverter.VisualElem.GenericAccessGenerator.GetGenericExecuteMethod(converterContext,
                                                                                                                structureInformation.BaseSignature));
            }
			else
			{
				// visu element
				VE.ITypeNodeTree typeNodeTree = GetTypeNodeTree(structureInformation.Signature.Name);
				if (structureInformation.Signature.HasAttribute("VisualElement") ||
					structureInformation.Signature.HasAttribute("UsesIEmbeddedVisualElement"))
				{
					string modifier = structureInformation.VirtualModifier;
					// On the .NET target the generated methods are always virtual. Other targets
					// keep the modifier supplied by the structure information.
					if (converterContext.ConversionConfiguration.Target == IECCodeConverter.TargetLanguage.Net)
					{
						modifier = "virtual";
					}
					sbMethods.AppendLine(VisuCodeConverter.VisualElem.GenericAccessGenerator.GetSetterMethod(converterContext,
																			typeNodeTree,
																			modifier,
																			structureInformation.VariableDeclaration,
																			structureInformation.Signature.LibraryPath));
                    sbMethods.AppendLine(VisuCodeConverter.VisualElem.GenericAccessGenerator.GetCreateAnimationInstanceMethod(converterContext,
                                                                                                                    typeNodeTree,
                                                                                                                    modifier,
                                                                                                                    structureInformation.Signature));
                    sbMethods.AppendLine(VisuCodeConverter.VisualElem.GenericAccessGenerator.GetCreateMultipleUsageInstanceMethod(converterContext,
                                                                                                                    typeNodeTree,
                                                                                                                    modifier,
                                                                                                                    structureInformation.Signature));
               }
			}

			// set error state and text
			sbMethods.AppendLine(GetSetErrorStateMethod(converterContext, converterContext.Indent, structureInformation.Signature));
			sbMethods.AppendLine(GetSetErrorTextMethod(converterContext, converterContext.Indent, structureInformation.Signature));

			return sbMethods.ToString();
		}

		/// <summary>
		/// Returns null when no interface applies. A complex input takes precedence over the
		/// visual-element attributes. With the dynamic-array attribute also present, the result is
		/// two fully qualified names joined by ", ".
		/// </summary>
		public string GetAdditionalInterfaceDeclaration(IECCodeConverter.IConverterContext converterContext, IECCodeConverter.IStructureInformation structureInformation)
		{
			string stInterfaceDecl = null;
            var sIF = string.Empty;

			if (IsComplexInput(structureInformation.BaseSignature))
			{
                sIF = "IComplexInputGenericAccess2";
			}
			else
			{
                if (structureInformation.Signature.HasAttribute("VisualElement"))
                    sIF = "IVisualElementIECGenericAccess";

                if (structureInformation.Signature.HasAttribute("UsesIEmbeddedVisualElement"))
                    sIF = "IVisualElementIECGenericAccess";
             }

			if (!string.IsNullOrEmpty(sIF))
			{
				stInterfaceDecl = converterContext.Utilities.GetFullyQualified(converterContext, "_3S.ElreVia.VisuGenerated", sIF);
			}

			stInterfaceDecl = AddPredefinedInterface(converterContext, structureInformation.Signature, ATTRIBUTE_CREATE_GENERIC_DYNAMIC_ARRAY_ELEMENT_GETTER, "IDynamicArrayElementGetterProvider", stInterfaceDecl);

			return stInterfaceDecl;
		}

		/// <summary>
		/// The signature names paint, checksum and gettooltip are distinct, so at most one of the
		/// three helpers produces code for a given callee. Each of them still contributes one line
		/// break.
		/// </summary>
		public string GetAdditionalValueReturningCalleeFinalization(IECCodeConverter.IConverterContext converterContext, 
			IECCodeConverter.IValueReturningCalleeInformation valueReturningCalleeInformation)
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendLine(GenerateErrorStateFunctionCall(converterContext, valueReturningCalleeInformation.Signature));
			sb.AppendLine(GenerateAddChecksumFunctionCall(converterContext, valueReturningCalleeInformation.Signature));
			sb.AppendLine(GenerateGetTooltipExtension(converterContext, valueReturningCalleeInformation.Signature));

			return sb.ToString();
		}

		/// <summary>
		/// Declares a public field named __theglobalvisualizationinstance__, typed with the class
		/// name of a freshly created visualization instance. Returns null when the global-instance
		/// flag is off.
		/// </summary>
		public string GetAdditionalGlobalContextVariables(IECCodeConverter.IConverterContext converterContext)
		{
			if (converterContext.HasFlag(IECCodeConverter.ConversionFlags.VC_GenerateGlobalInstance))
			{
				return String.Format("public {0} {1};\n", 
					converterContext.Utilities.GetFullyQualified(converterContext, converterContext.PublicAccessNamespace, _visuElementToolkit.CreateVisualizationInstance(converterContext).ClassName), 
					"__theglobalvisualizationinstance__");
			}
			return null;
		}

		/// <summary>
		/// Must run for every structure before GetAdditionalFactoryMethodImplementation and before
		/// the factory class is emitted, because both read the state collected here. A
		/// complex-input data type is recorded only the first time its code string, compared
		/// ignoring case, is seen.
		/// </summary>
		public void ProcessAdditionalFactoryMethod(IECCodeConverter.IConverterContext converterContext, IECCodeConverter.IStructureInformation structureInformation, IECCodeConverter.IObjectFactoryEntry objectFactoryEntry)
		{
			if (structureInformation.Signature.HasAttribute("ComplexInput"))
			{
                string sDataType = structureInformation.Structure.GetCode(converterContext);
				if (!_htComplexInputs.ContainsKey(sDataType))
				{
                    _lstComplexInputs.Add(objectFactoryEntry);
					_htComplexInputs.Add(sDataType, null);
				}
			}

			if (structureInformation.Signature.HasAttribute("VisualElement") &&
				converterContext.HasFlag(IECCodeConverter.ConversionFlags.VC_GenerateFactoriesAccess))
			{
				if (_visuElementFactory == null)
				{
					_visuElementFactory = new VisuElementFactory( converterContext );
				}

				_visuElementFactory.AddFactoryMethod(converterContext, structureInformation);
			}
		}

		public IECCodeConverter.IObjectFactoryMethod[] GetAdditionalFactoryMethodImplementation(IECCodeConverter.IConverterContext converterContext)
		{
            // Wraps the shared list without copying it, so entries added by later
            // ProcessAdditionalFactoryMethod calls are visible through Implementation.
            var objFacMeth = new ComplexInputFactoryMethod(_lstComplexInputs);

			var result = new IECCodeConverter.IObjectFactoryMethod[]
			{
                objFacMeth
			};

			return result;
		}
    
		/// <summary>
		/// Each interface is written with a leading ", " so that the result can be appended after
		/// an existing base list. For example, one extra interface gives ", &lt;assembly
		/// factory&gt;, &lt;extra&gt;". The result is empty when no interfaces were supplied.
		/// </summary>
		public string GetAdditionalPublicObjectFactoryInterfaceDeclaration(IECCodeConverter.IConverterContext converterContext)
		{
			StringBuilder sb = new StringBuilder();
	
			for (int index = 0; _additionalPublicObjectFactoryInterfaces != null && index < _additionalPublicObjectFactoryInterfaces.Length; index++)
			{
				sb.Append(String.Format(", {0}", converterContext.Utilities.GetFullyQualified(converterContext, _additionalPublicObjectFactoryInterfaces[index].Namespace, _additionalPublicObjectFactoryInterfaces[index].Interface)));
			}

			return sb.ToString();
		}
	
		public IECCodeConverter.IAssemblyAccessExtension GetAssemblyAccessExtension(IECCodeConverter.IConverterContext converterContext)
		{
            return _visuElementToolkit.GetAssemblyAccessExtension();
		}
		
		
		/// <summary>
		/// Refers to the same field name that GetAdditionalGlobalContextVariables declares, reached
		/// through the cast global context parameter.
		/// </summary>
		public string GetFullyQualifiedRequiredExternalsRedirector(IECCodeConverter.IConverterContext converterContext)
		{
			return String.Format("{0}.{1}", converterContext.IdentifierGenerator.GlobalContextParameterCasted, "__theglobalvisualizationinstance__");
		}

		#endregion
		#region private implementation helper

		/// <summary>
		/// Adds the fully qualified interface only when the signature has the attribute. It
		/// replaces a null or empty declaration, and otherwise appends after ", ".
		/// </summary>
		private string AddPredefinedInterface(IECCodeConverter.IConverterContext converterContext, 
			Core.LanguageModel.ISignature signature, string stAttribute, string stInterface, string stInterfaceDecl)
		{
			string stResult = stInterfaceDecl;
	
			if (signature.HasAttribute(stAttribute))
			{
				string stFullyQualifiedInterface = converterContext.Utilities.GetFullyQualified(converterContext, "_3S.ElreVia.VisuGenerated", stInterface);
				if (String.IsNullOrEmpty(stResult))
				{
					stResult = stFullyQualifiedInterface;
				}
				else
				{
					stResult = String.Format("{0}, {1}", stResult, stFullyQualifiedInterface);
				}
			}
			return stResult;
		}

		#endregion
	}
}
