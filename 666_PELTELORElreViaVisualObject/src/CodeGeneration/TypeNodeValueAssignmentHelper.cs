namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.VisualElem;
	using Common = PELTELOR.ElreVia.VisualObject.Common;
	using Utilities = PELTELOR.ElreVia.VisualObject.Utilities;

	/// <summary>
	/// Parameter structure used in <see cref="TypeNodeValueAssignmentHelper.HandleNamedObjectAssignment"/>
	/// </summary>
	internal class HandleNamedObjectAssignmentParameters
    {
        /// <summary>
        /// Together with bSkipStaticAlarmColorIf and the GE_V35_17 compiler flag, this makes
        /// HandleNamedObjectAssignment report success without producing a statement.
        /// </summary>
        public bool                             bOptimizeColorCodeGeneration;
        public bool                             bSkipStaticAlarmColorIf;
	    public IVisualElem                      elem;
	    public IExprementPosition               pos;
	    public bool                             bUpdate;
	    public LazySourcePosition               lazySourcePos;
	    public IConverterToIEC                  conv;
	    public CodeGenContext                   context;
	    public LanguageModelHelper              lmHelp;
	    public IBasicTypeNode                   btn;
	    /// <summary>
	    /// Target of the generated assignments. When set, it takes precedence over lValue, and at
	    /// least one of the two must be non-null.
	    /// </summary>
	    public LazyDuplicateExpression          curAccess;
	    public IExpression                      lValue;
	}
	
	internal static class TypeNodeValueAssignmentHelper
	{
		/// <summary>
		/// Gets the <see cref="IExpression"/>-assignment value of the given type-node.
		/// </summary>
		/// <param name="btn">basic-type-node</param>
		/// <param name="context">for converting</param>
		/// <param name="position">for converting (used for descriptive position in errors)</param>
		/// <param name="lmHelp">languages-model-helper</param>
		/// <param name="bUpdate">specifies, if update-handling should be applied</param>
		/// <returns></returns>
		internal static IExpression GetBasicNodeAssignmentValue
			(IBasicTypeNode                btn
			,CodeGenContext                context
			,LazySourcePosition            position
			,LanguageModelHelper           lmHelp
			,bool                          bUpdate
			)
		{

		    // Uses the environment's default converter to IEC text, with the manufacturer display
		    // mode.
		    return GetBasicNodeAssignmentValue
		        (APEnvironment.LanguageModelMgr.GetConverterToIEC(true, false, DisplayMode.Manufacturer)
		        ,btn
		        ,context
		        ,position
		        ,lmHelp
		        ,bUpdate
		        );
		}

	    /// <summary>
	    /// Gets the <see cref="IExpression"/>-assignment value of the given type-node.
	    /// </summary>
	    /// <param name="conv">converter to IEC, used to convert string, etc into the concrete language</param>
	    /// <param name="btn">basic-type-node</param>
	    /// <param name="context">for converting</param>
	    /// <param name="position">for converting (used for descriptive position in errors)</param>
	    /// <param name="lmHelp">languages-model-helper</param>
	    /// <param name="bUpdate">specifies, if update-handling should be applied</param>
	    /// <returns></returns>
	    internal static IExpression GetBasicNodeAssignmentValue
	        (IConverterToIEC                conv
	        ,IBasicTypeNode                 btn
	        ,CodeGenContext                 context
	        ,LazySourcePosition             position
	        ,LanguageModelHelper            lmHelp
	        ,bool                           bUpdate
	        )
	    {
	        // Passing a null override value makes the node's own value the source.
	        return GetBasicNodeAssignmentValue(conv, btn, null, context, position, lmHelp, bUpdate);
	    }

		/// <summary>
		/// Unwraps a constant-with-optional-expression whose active part is a constant holding a
		/// named style object. It also writes that object back into btn.Value, which lets
		/// HandleNamedStyleObjectAssignment later cast btn.Value to INamedStyleObject. Returns null
		/// in every other case and leaves the node unchanged.
		/// </summary>
		internal static INamedStyleObject HandleNamedConstantOrExpression
		        (IBasicTypeNode             btn
		        )
		{
		    var c = btn.Value as IConstantWithOptionalExpression2;

		    if (c != null && c.UsingType == ConstantWithOptionalExpressionType.Constant)
		    {
		        var namedObj = c.Constant as INamedStyleObject;
		        if (namedObj != null)
		        {
		            btn.Value = namedObj;
		            return namedObj;
		        }
		    }

		    return null;
		}

        internal static bool HandleNamedObjectAssignment
            (HandleNamedObjectAssignmentParameters  parameters
            ,out IStatement                         checkedAssignResult
            )
        {
            System.Diagnostics.Debug.Assert(parameters.btn != null,  "btn != null");
            System.Diagnostics.Debug.Assert(parameters.curAccess != null || parameters.lValue != null, "curAccess != null || lvalue != null");

            checkedAssignResult = null;
            
            // Takes the node value directly when it already is a named style object; otherwise it
            // tries the unwrapping above.
            var namedObj        = parameters.btn.Value as INamedStyleObject
                ?? HandleNamedConstantOrExpression(parameters.btn);

            if (namedObj != null)
            {
                // Returns true while checkedAssignResult stays null, so callers must accept
                // success without a statement.
                if (CompilerVersions.GE_V35_17 && parameters.bOptimizeColorCodeGeneration  && parameters.bSkipStaticAlarmColorIf)
                {                    
                    return true;
                }
                
                IStatement      assignNamedObj;
                IStatement      assignFallback;
                IExpression     valueNamed;
                HandleNamedStyleObjectAssignment(parameters, out assignNamedObj, out assignFallback, out valueNamed);

                IStatement      elseStmt = CreateNamesStyleObjectWarning(parameters.lmHelp, parameters.elem, namedObj, parameters.pos);
                IExpression     arg      = parameters.lmHelp.Builder.CreateVariableReference(null, parameters.lmHelp.Duplicate(valueNamed));
                IExpression     argUsed;
                if (CompilerVersions.GE_V35_15)
                    argUsed = parameters.lmHelp.Builder.CreateDefinedExpression(null, (IVariableReference)arg);
                else
                    argUsed = arg;

                // The then branch assigns the named value. The else branch first emits the
                // warning, which may be an empty statement, and then assigns the fallback.
                IStatement      ifStmt = parameters.lmHelp.Builder.CreatePragmaIfStatement(parameters.pos
                    ,argUsed
                    ,parameters.lmHelp.CreateSequenceStatement(assignNamedObj)
                    ,parameters.lmHelp.CreateSequenceStatement(elseStmt, assignFallback)
                    );

                checkedAssignResult = ifStmt;
                return true;
            }

            return false;
        }

		/// <summary>
		/// Returns true only when a font description must be generated and the snippet text is
		/// non-null. The text of the target expression is inserted into the snippet, taken from
		/// curAccess when present and otherwise from curExpr.
		/// </summary>
		internal static bool HandleFontDescriptionIf
		        (CodeGenContext                     context
		        ,LanguageModelHelper                LMHelp
				,IStructuredTypeNode				stn
				,LazyDuplicateExpression			curAccess
				,IExpression						curExpr
				,out IStatement						checkedAssignResult
				)
		{
			System.Diagnostics.Debug.Assert(stn != null, "stn != null");
		    System.Diagnostics.Debug.Assert(curAccess != null || curExpr != null, "curAccess != null || curExpr != null");

		    checkedAssignResult = null;
            
			if (TextualLanguageModelUtils.HaveToGenerateFontDescription(stn, context))
			{
			    string snippet;
			    if (curAccess != null)
				{
					snippet = TextualLanguageModelUtils.GenerateFontDescriptionInitializationIf
						(stn, context, curAccess.DuplicatedExpression.ToString());
				}
				else
				{
					snippet = TextualLanguageModelUtils.GenerateFontDescriptionInitializationIf
						(stn, context, LMHelp.Duplicate(curExpr).ToString());
				}

				if (snippet != null)
				{
					var seqStmt = LMHelp.Builder.ParseSTSnippet(snippet, true);
					checkedAssignResult = seqStmt; 
					return true;
				}
			}

            return false;
		}


		/// <summary>
		/// Without an element, the style-entry warning is always produced. With an element, the
		/// listed element and style combinations get an empty statement instead. By operator
		/// precedence, the GE_V35_6 check covers only the bar and meter cases. Potentiometer colors
		/// and the four dialog colors are silenced on any version. Example: Meter with
		/// Element-Meter-ArrowColor is silent only from V35_6, while Dialog-HeaderColor is silent
		/// for every element.
		/// </summary>
		internal static IStatement CreateNamesStyleObjectWarning
		        (LanguageModelHelper            LMHelp
		        ,IVisualElem                    elem
		        ,INamedStyleObject              namedObj
				,IExprementPosition				pos
		        )
		{
            if (elem == null)
				return LanguageModelUtils.CreateStyleEntryNotExistingWarning(LMHelp, namedObj, pos);
            
            IStatement elseStmt;
            if (CompilerVersions.GE_V35_6 && ((elem.ElementName == "BarDisplayImage" || elem.ElementName == "Bar Display")
                                              && (namedObj.CanonicalName == "Element-Bar-ScaleColor" || namedObj.CanonicalName == "Element-Bar-GraphColor")
                                              || (elem.ElementName == "Meter" || elem.ElementName == "Meter90" || elem.ElementName == "Meter180" || elem.ElementName == "Meter360")
                                              && (namedObj.CanonicalName == "Element-Meter-ScaleColor" || namedObj.CanonicalName == "Element-Meter-ArrowColor" || namedObj.CanonicalName == "Element-Meter-LabelFontColor"))
                || (elem.ElementName == "Potentiometer" || elem.ElementName == "Potentiometer360")
                   && (namedObj.CanonicalName == "Element-Potentiometer-LabelFontColor" || namedObj.CanonicalName == "Element-Potentiometer-ScaleColor")
                || (namedObj.CanonicalName == "Dialog-BackgroundColor" || namedObj.CanonicalName == "Dialog-ButtonColor" || namedObj.CanonicalName == "Dialog-HeaderColor" || namedObj.CanonicalName == "Dialog-ScrollbarColor"))
            {
                elseStmt = LMHelp.Builder.CreateEmptyStatement(null);
            }
            else
            {
                elseStmt = LanguageModelUtils.CreateStyleEntryNotExistingWarning(LMHelp, namedObj, pos);
            }

		    return elseStmt;
        }

        /// <summary>
        /// The fallback comes from the seven-argument GetBasicNodeAssignmentValue, with the style
        /// object's FallbackValue as override. The named value is the identifier expression for the
        /// object's canonical name.
        /// </summary>
        internal static void HandleNamedStyleObjectAssignment(HandleNamedObjectAssignmentParameters parameters, out IStatement assignNamedObj, out IStatement assignFallback, out IExpression valueNamed)
        {
            INamedStyleObject   namedObj = (INamedStyleObject)parameters.btn.Value;
            IExpression         fallback = GetBasicNodeAssignmentValue(parameters.conv, parameters.btn, namedObj.FallbackValue,
                    parameters.context, parameters.lazySourcePos, parameters.lmHelp, parameters.bUpdate);

            valueNamed = StylesNamedObjectsHelper.GetNamedObjectIdentifierExpr(namedObj.CanonicalName, true, parameters.lmHelp);
		    IExpression valueNamedAlphaCorrected = valueNamed;
            
            // For a color whose original alpha is below 255, the named value becomes (value OR
            // 16#FF000000) AND mask, where the mask is alpha shifted into the top byte with
            // 0x00FFFFFF below it. Example: alpha 0x80 gives mask 0x80FFFFFF. The OR first forces
            // the alpha byte to FF, then the AND sets it to 0x80 and keeps the RGB bytes.
            if (CompilerVersions.GE_V35_6 && parameters.btn.Value is INamedStyleColor)
            {
                INamedStyleColor    color = parameters.btn.Value as INamedStyleColor;
                 
				uint alpha = 0;
                alpha = color.OriginalColor.A;
				if (alpha < 255)
				{
					alpha <<= 24;
					alpha |= 0x00FFFFFFu;

					IExpression verMask = parameters.lmHelp.Builder.CreateOperatorExpression(null, Operator.OR, valueNamedAlphaCorrected, parameters.lmHelp.Builder.CreateLiteralExpression(null, unchecked((long)0xff000000)));
					valueNamedAlphaCorrected = parameters.lmHelp.Builder.CreateOperatorExpression(null, Operator.AND, verMask, parameters.lmHelp.Builder.CreateLiteralExpression(null, (long)alpha));
				}
            }
            
            // Both statements target curAccess.DuplicatedExpression. On the lValue path, lValue is
            // passed through lmHelp.Duplicate separately for each statement.
            if (parameters.curAccess != null)
            {
                assignNamedObj = parameters.lmHelp.Builder.CreateAssignmentStatement(parameters.pos, parameters.curAccess.DuplicatedExpression, valueNamedAlphaCorrected);
                assignFallback = parameters.lmHelp.Builder.CreateAssignmentStatement(parameters.pos, parameters.curAccess.DuplicatedExpression, fallback);

                return;
            }

	        assignNamedObj = parameters.lmHelp.Builder.CreateAssignmentStatement(parameters.pos, parameters.lmHelp.Duplicate(parameters.lValue), valueNamedAlphaCorrected);
            assignFallback = parameters.lmHelp.Builder.CreateAssignmentStatement(parameters.pos, parameters.lmHelp.Duplicate(parameters.lValue), fallback);
        }

        /// <summary>
        /// Gets the <see cref="IExpression"/>-assignment value of the given type-node.
        /// </summary>
        /// <param name="conv">converter to IEC, used to convert string, etc into the concrete language</param>
        /// <param name="btn">basic-type-node</param>
        /// <param name="overrideValue">Override value from node</param>
        /// <param name="context">for converting</param>
        /// <param name="position">for converting (used for descriptive position in errors)</param>
        /// <param name="lmHelp">languages-model-helper</param>
        /// <param name="bUpdate">specifies, if update-handling should be applied</param>
        /// <returns></returns>
        internal static IExpression GetBasicNodeAssignmentValue(
                IConverterToIEC            conv
                , IBasicTypeNode           btn
                , object                   overrideValue
                , CodeGenContext           context
                , LazySourcePosition       position
                , LanguageModelHelper      lmHelp
                , bool                     bUpdate
                )
        {
                if (conv == null)
                {
                        throw new ArgumentNullException("conv");
                }

                if (btn == null)
                {
                        throw new ArgumentNullException("node");
                }

                if (position == null)
                {
                        throw new ArgumentNullException("position");
                }

                if (context == null)
                {
                        throw new ArgumentNullException("context");
                }

                if (lmHelp == null)
                {
                        throw new ArgumentNullException("lmHelp");
                }

                // A non-null override value replaces the node value for the whole conversion.
                object value = overrideValue != null ? overrideValue : btn.Value;

                bool hasConstExpression = false;
                bool noModificaton = false;

                // An image editor with a default value marks the value as unmodifiable. An empty
                // string then still counts as a value instead of yielding null.
                if (Utilities.NodeHasAttribute(btn, CommonAttributes.EditorType, context.LanguageModelVersionCombined, "EditorType") 
                        && btn.Attributes.GetAttributeValue("EditorType").Equals(Common.ImageWithDefaultValue))
                {
                        noModificaton = true;
                }
                // Without update handling, the constant is used. With update handling and a
                // non-empty expression, the expression text is used and is later parsed even if
                // the node does not accept expressions. With update handling and no expression,
                // there is no value and the method returns null.
                if (btn.Attributes.HasAttribute("ConstantWithOptionalExpression"))
                {
                        IConstantWithOptionalExpression constantAndExpression = value as IConstantWithOptionalExpression;
                        if (constantAndExpression != null)
                        {
                                if (!bUpdate)
                                {
                                        value = constantAndExpression.Constant;
                                }
                                else if (bUpdate && !string.IsNullOrEmpty(constantAndExpression.Expression))
                                {
                                        value = constantAndExpression.Expression;
                                        hasConstExpression = true;
                                }
                                else
                                {
                                        value = null;
                                }
                        }
                }

                // Null yields null, as does an empty string unless the unmodifiable flag is set.
                // Example: "" on an image-with-default node continues to the steps below.
                if (value != null && !(value is string && ((string)value).Length == 0 && !noModificaton))
                {
                        IExpression valueAsExpression = value as IExpression;
                        if (valueAsExpression != null)
                        {
                                // A value that already is an expression is returned through
                                // lmHelp.Duplicate rather than as the stored instance.
                                return lmHelp.Duplicate(valueAsExpression);
                        }

                        if (btn.Value is IVariableWithConversion)
                        {
                                IVariableWithConversion     varWithConversion = btn.Value as IVariableWithConversion;
                                if (btn.AcceptsExpression)
                                {
                                        // From GE_V35_9, the Builder6 parse overload is used. Its
                                        // warnings output is not passed on.
                                        if (CompilerVersions.GE_V35_9)
                                        {
                                                string      warnings;
                                                return lmHelp.Builder6.ParseExpression
                                                          (null, position.PositionPragma + varWithConversion.Variable.ToString()
                                                          , true, true, out warnings);
                                        }

                                        return lmHelp.Builder.ParseExpression(position.PositionPragma + varWithConversion.Variable.ToString(), true);
                                }
                        }

                        if (btn.AcceptsExpression || hasConstExpression)
                        {
                                if (CompilerVersions.GE_V35_9)
                                {
                                        string      warnings;
                                        return lmHelp.Builder6.ParseExpression
                                                  (null, position.PositionPragma + value.ToString()
                                                  ,true, true, out warnings);
                                }

                                return lmHelp.Builder.ParseExpression(position.PositionPragma + value.ToString(), true);
                        }

                        long    importantValue;

                        // Only short, int and uint become long literals directly; other types,
                        // such as long or byte, go through the converter below.
                        if (IsNumericValue(value, out importantValue))
                        {
                            return lmHelp.Builder.CreateLiteralExpression(null, importantValue);
                        }


                        try
                        {
                                // The type class is switched to Enum when the node carries enum
                                // information. For IBasicTypeNode3 that means EnumInfo is set; for
                                // other nodes, EnumValues is non-empty.
                                TypeClass   tc = btn.Type.Class;

                                if (btn is IBasicTypeNode3)
                                {
                                        IBasicTypeNode3 btn3 = (IBasicTypeNode3)btn;
                                        if (btn3.EnumInfo != null)
                                        {
                                                tc = TypeClass.Enum;
                                        }
                                }
                                else
                                {
                                        System.Diagnostics.Debug.Assert(btn.EnumValues != null);
                                        if (btn.EnumValues.Length > 0)
                                        {
                                                tc = TypeClass.Enum;
                                        }
                                }

                                string      literalValue = conv.GetLiteralText(value, tc);
                                if (tc == TypeClass.Enum)
                                {
                                        // Enum literals are qualified unless they already start
                                        // with the type name, compared case-insensitively.
                                        // Example: type E_Color with literal Red becomes the
                                        // prefixed type name followed by .Red, while E_COLOR.Red
                                        // stays as it is.
                                        if (!literalValue.ToUpperInvariant().StartsWith(btn.Type.Name.ToUpperInvariant()))
                                        {
                                                literalValue = string.Format("{0}.{1}", Utilities.GetTypeWithOptionalNamespacePrefix(btn, context.OptionalTypesMap), literalValue);
                                        }


                                        return lmHelp.Builder.ParseExpression(position.PositionPragma + literalValue, true); 
                                }
                                else
                                {
                                        return lmHelp.Builder.ParseExpression(position.PositionPragma + literalValue, true);
                                }
                        }
                        catch (Exception ex)
                        {
                                // Any exception during conversion becomes a string literal
                                // carrying the message, so generation goes on and the error text
                                // appears in the output.
                                return lmHelp.Builder.CreateLiteralExpression(null, "Internal error (Deriving typenode value): " + ex.Message);
                        }
                }

                return null;
        }

        /// <summary>
        /// Recognizes only boxed short, uint and int. A uint widens to long without a change of
        /// sign, e.g. 4294967295 stays positive.
        /// </summary>
        private static bool IsNumericValue(object value, out long result)
        {
            if (value is short)
            {
                result = (short)value;
                return true;
            }
            
            if (value is uint)
            {
                result = (uint)value;
                return true;
            }

            if (value is int)
            {
                result = (int)value;
                return true;
            }

            result = 0;
            return false;
        }
    }
}
