/*
 * Generates the declarations and initialising statements for visualisation type descriptors inside
 * a program builder, and supplies static helpers that name and resolve those types. The static
 * class turns type names into descriptor variable names, rewrites array bounds inside type
 * strings, and picks an evaluation context based on whether a symbol's declaring signature belongs
 * to a library project. The helper base class holds the builder helpers, the target POU builder
 * and the name of a root symbols array. Each of its Create methods declares one descriptor
 * variable, assigns its type class and extra fields, and may store it in the root array at the
 * caller's ref index. CreateScalarType also uses a caller-owned dictionary so that each scalar
 * type name is described only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    internal static class NativeElementTypeGeneratorUtilities
    {
        /// <summary>
        /// Build variable name for a variable some contained in a structure
        /// </summary>
        internal static string GetComponentVariableName(ITypeBase member, ref int iComponentCounter, out int iComponentIndex, out string stVariableName, out string stTypeDescName)
        {
            // The returned name is the same constant for every member. The per-member data reaches
            // the caller only through the out parameters.
            string stComponentInitVar = "Component";
            stVariableName = member.VariableName;
            stTypeDescName = GetStandardTypeDescName(member.TypeNameFromApp);
            // Post-increment hands out the counter's old value: with a counter of 3, the index
            // becomes 3 and the counter becomes 4, so successive calls get consecutive indices.
            iComponentIndex = iComponentCounter++;
            return stComponentInitVar;
        }

        internal static PELTELOR.ElreVia.Core.LanguageModel.IType BaseType(PELTELOR.ElreVia.Core.LanguageModel.IType type)
        {
            // Only compiled types expose a base type. Any other IType, or a null type, yields
            // null.
            var ctype = type as PELTELOR.ElreVia.Core.LanguageModel.ICompiledType;
            if (ctype != null)
                return ctype.BaseType;

            return null;
        }

        /// <summary>
        /// Returns the current string representation of type / signature that should be used to get the declaration.
        /// </summary>
        internal static string GetQualfiedTypeName(IPreCompileContext pccApp, IType type, ISignature sign, string stVariable)
        {
            // This plain text form is the result unless every condition below holds: the signature
            // has a library path, a library precompile context of the expected interface exists,
            // and the application context casts as well.
            string stQualifiedTypeName = type.ToString();

            if (!String.IsNullOrEmpty(sign?.LibraryPath))
            {
                IPreCompileContext3 libPCC = APEnvironment.LanguageModelMgr.GetLibraryPrecompileContext(sign.LibraryPath) as IPreCompileContext3;
                if (libPCC != null)
                {
                    IPreCompileContext9 appPCC = pccApp as IPreCompileContext9;
                    if (appPCC != null)
                    {
                        // stVariable is parsed as an expression only so that the access path in
                        // front of the final component can be passed on as context for qualifying
                        // the type.
                        IScanner cr = APEnvironment.LanguageModelMgr.CreateScanner(stVariable, false, false, false, false);
                        IParser2 lpar = APEnvironment.LanguageModelMgr.CreateParser(cr) as IParser2;
                        IExpression expression = lpar.ParseExpression();
                        string stSubExpression = string.Empty;

                        //compoaccess expression - get expression left of last "."
                        ICompoAccessExpression compoexpr = expression as ICompoAccessExpression;
                        // For a variable such as "a.b.c" the sub-expression becomes "a.b". For a
                        // plain identifier it stays empty.
                        if(compoexpr != null)
                        {
                            stSubExpression = compoexpr.Left.ToString();
                        }

                        // A fresh scanner over empty text is passed along with both contexts. The
                        // result replaces the default ToString text.
                        stQualifiedTypeName = VisuUtilities.QualifiedTypeTextCreator.GetQualifiedTypeText(type, sign, libPCC, appPCC, APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false), stSubExpression);
                    }
                }
        }

            return stQualifiedTypeName;
        }

        internal static string MakeIdentifierString(string stVariableName)
        {
            return VisuUtilities.LanguageModelUtils.MakeIdentifierString(stVariableName);
        }

        internal static string GetStandardTypeDescName(string stType)
        {
            // '#' is not allowed in the generated name, so it is swapped for '_' before identifier
            // escaping. For example "E#X" becomes "E_X" and ends up with the "m_" prefix, which is
            // the naming scheme every Create method below shares.
            string stNewType = stType.Replace('#', '_');
            stNewType = MakeIdentifierString(stNewType);
            return string.Format("m_{0}", stNewType);
        }

        internal static bool IsDeclaredInLibrary(Guid gdTemp, out IPreCompileUtilities2 pcu2, out IProject lib)
        {
            // check if signature is declared in library:
            IPreCompileContext pcc;
            lib = null;
            // pcu2 is assigned even when the method returns false, so callers must check the
            // result before using either out value.
            IPreCompileUtilities2 tmpPCU2 = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities2;
            pcu2 = tmpPCU2;
            // FindSignature reports the signature's precompile context through pcc. A null context
            // means no owning project is looked up.
            APEnvironment.LanguageModelMgr.FindSignature(gdTemp, out pcc);
            if (pcc != null)
            {
                // The owning project is found by comparing each project's Id with the context's
                // library path. If none matches, lib stays null.
                lib = APEnvironment.Engine.Projects.Projects.FirstOrDefault(proj => proj.Id == pcc.LibraryPath);
            }
            return lib != null && tmpPCU2 != null;
        }

        internal static IEvaluationContext DetermineLanguageModelContext(Guid guidApp, Guid guidVMO, string stVar)
        {
            // The default context covers the application and the given object. It is kept when
            // stVar is empty or when no declaring signature is found.
            IEvaluationContext evalCtx = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(guidApp, guidVMO);
            if (!String.IsNullOrEmpty(stVar))
            {
                Guid gdTemp = APEnvironment.LanguageModelUtilities.PreCompileUtils.GetDeclaringSignature(evalCtx, stVar);
                if (gdTemp != Guid.Empty)
                {
                    IPreCompileUtilities2 tmpPCU2;
                    IProject lib;
                    if (IsDeclaredInLibrary(gdTemp, out tmpPCU2, out lib))
                    {
                        int libHandle = lib.Handle;
                        // A library-declared variable is evaluated in a context built from the
                        // library handle, the primary project handle and the declaring signature.
                        evalCtx = tmpPCU2.CreateContext2(libHandle, APEnvironment.Engine.Projects.PrimaryProject.Handle, gdTemp);
                    }
                    else
                    {
                        // Otherwise the context is rebuilt for the application, scoped to the
                        // declaring signature instead of the original object.
                        evalCtx = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(guidApp, gdTemp);
                    }
                }
            }
            return evalCtx;
        }

        /*! Returns the current string of type null.ARRAY[0, 1].MySTRUCT[0, 1, 2].BOOL if stTypeNameFromApp = IO.ARRAY[0, 1].MySTRUCT[0, 1, 2].BOOL and arrayDimensions = { 8,9 ,3}.
         *  iStartIndex is increased to the current [, so the lower and upper index don't have to be searched again*/
        internal static string ReplaceConstantsInArrayString(List<ArrayDimension> arrayDimensions, string stTypeNameFromApp, ref int iStartIndex)
        {
            //The index might be fetched as a constant from in-file, so we use the name of this expression here
            StringBuilder sbArray = new StringBuilder();
            // The bracket text is rebuilt from the actual bounds. For example, dimensions 0..7 and
            // 1..3 give "[0..7,1..3]", with commas only between dimensions.
            sbArray.Append("[");
            int iArrayCounter = 0;
            foreach (ArrayDimension dimension in arrayDimensions)
            {
                sbArray.Append(dimension.LowerBound);
                sbArray.Append("..");
                sbArray.Append(dimension.UpperBound);
                if (iArrayCounter != arrayDimensions.Count - 1)
                {
                    sbArray.Append(",");
                }
                iArrayCounter++;
            }
            sbArray.Append("]");
            string stArrayBrackets = sbArray.ToString();

            //replace this array subrange index is a constant
            int iIndexAtStart = stTypeNameFromApp.IndexOf('[', iStartIndex);
            int iIndexAtEnd = stTypeNameFromApp.IndexOf(']', iIndexAtStart);
            // The start moves just past the '[' that was found, so the next call on the same
            // string continues with the following bracket group. For "ARRAY[0..N] OF INT" starting
            // at 0, the '[' is at 5 and iStartIndex becomes 6.
            iStartIndex = iIndexAtStart + 1;
            string stArrayToReplace = stTypeNameFromApp.Substring(iIndexAtStart, (iIndexAtEnd - iIndexAtStart) + 1);
            // String.Replace substitutes every occurrence of the matched bracket text, so
            // identical bracket groups elsewhere in the name change as well.
            return stTypeNameFromApp.Replace(stArrayToReplace, stArrayBrackets);
        }

        internal static ISignature SignatureForScopedVariable(IScopedVariable scopedVariable, UsedVisualizationVariablesContext context)
        {
            ISignature sign = null;
            string stTypeToSearch = scopedVariable.TypeNameFromApp;
            var identResult = context.PCS.GetIdentifierInfo(stTypeToSearch);
            // A signature is returned only when the lookup is unambiguous. Zero hits, several hits
            // or a null result all give null.
            if (identResult != null && identResult.Length == 1)
            {
                sign = identResult[0].Signature;
            }
            return sign;
        }
    }

    /// <summary>
    /// Shared state for the descriptor-generating methods: every Create method writes into _program
    /// through the same builder helpers.
    /// </summary>
    internal class NativeElementTypeGeneratorHelperBase
    {
        /// <summary>
        /// This is the name of the array variable in the generated program that descriptors are
        /// stored into by literal index.
        /// </summary>
        protected readonly string _symbolsRootArrayVar;
        protected ILanguageModelBuilderHelper _lmbh;
        protected PELTELOR.ElreVia.VisualObject.CodeGeneration.LanguageModelHelper _lmh;
        protected IPouBuilder _program;

        internal NativeElementTypeGeneratorHelperBase(ILanguageModelBuilderHelper lmbh, PELTELOR.ElreVia.VisualObject.CodeGeneration.LanguageModelHelper lmh, IPouBuilder program, string rootSymbolsVarName)
        {
            // These checks run only in debug builds, and lmh is not checked at all, so a null
            // helper only fails later when it is first used.
            System.Diagnostics.Debug.Assert((lmbh != null), "lmbh != null");
            System.Diagnostics.Debug.Assert((program != null), "program != null");
            _lmbh = lmbh;
            _lmh = lmh;
            _program = program;
            _symbolsRootArrayVar = rootSymbolsVarName;
        }

        internal ILanguageModelBuilderHelper Lmbh
        {
            get { return _lmbh; }
        }

        /// <summary>
        /// "STRING(20)" gives true, while "STRING(80)" and a bare "STRING" without parentheses give
        /// false. The same rules apply to WSTRING.
        /// </summary>
        internal static bool IsStringWithNonDefaultLength(string stType)
        {
            //check for defined string length
            if (stType.StartsWith("STRING(") && !stType.Equals("STRING(80)")) //string default length is 80
            {
                return true;
            }
            else if (stType.StartsWith("WSTRING(") && !stType.Equals("WSTRING(80)"))//same for WSTRING
            {
                return true;
            }

            return false;
        }

        protected static void MapScalarTypeNames(ref string stType)
        {
            // The length suffix is dropped because the type class only names the base string kind,
            // so "STRING(20)" and "STRING" map to the same class.
            if (stType.StartsWith("STRING("))
            {
                stType = "STRING";
            }
            else if (stType.StartsWith("WSTRING("))
            {
                stType = "WSTRING";
            }
            else if (stType.Equals("TOD"))
            {
                stType = "TIMEOFDAY";
            }
            else if (stType.Equals("LTOD"))
            {
                stType = "LTIMEOFDAY";
            }
            else if (stType.Equals("DT"))
            {
                stType = "DATEANDTIME";
            }
            else if (stType.Equals("LDT"))
            {
                stType = "LDATEANDTIME";
            }
        }

        public ICompiledType ParseType(string stTypeName)
        {
            return _lmbh.LMB.ParseType(stTypeName);
        }

        protected IExpression SystemTypeClass(string stType)
        {
            System.Diagnostics.Debug.Assert(stType != null, "stType != null");
            string stSystemTypeClass = "TYPE_CLASS";
            string stTypeClassVar = "TYPE_" + stType;
            // This builds TYPE_CLASS.TYPE_<stType> and wraps it in a system-scope expression. For
            // example, "INT" yields the system-scoped TYPE_CLASS.TYPE_INT.
            IExpression typeclass = _lmbh.LMB.CreateCompoAccessExpression(null, _lmbh.Var(stSystemTypeClass), _lmbh.Var(stTypeClassVar));
            return _lmbh.LMB.CreateSystemScopeExpression(null, typeclass);
        }

        internal IScalarType CreateScalarType(IScopedVariable scopedVariable, Dictionary<string, ITypeBase> htCreatedTypes, int bitoffset, ref int iCurrentIndex, string variableName = "")
        {
            // A new ScalarType is returned on every call, but declarations and statements are
            // emitted only the first time a given TypeNameFromApp is seen.
            IScalarType returnValue = new ScalarType(scopedVariable, variableName);
            if (!htCreatedTypes.ContainsKey(scopedVariable.TypeNameFromApp))
            {
                string stType = scopedVariable.TypeNameFromApp;
                string stTypeDescName = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(stType);
                System.Diagnostics.Debug.Assert(returnValue.TypeName != null, "stTypeName != null");
                // The type is parsed from the unmapped name, so a later sizeof covers the full
                // declared type, including any string length.
                ICompiledType compiledType = _lmbh.LMB.ParseType(returnValue.TypeName);
                bool bNonDefaultLength = IsStringWithNonDefaultLength(stType);
                MapScalarTypeNames(ref stType);

                //Remove the '_' from the string, so the type id has no '__' and is 100% identical to the real name, e.g. 'TIME_OF_DAY' -> TYPE_TIMEOFDAY exists, but not TYPE_TIME_OF_DAY
                stType = stType.Replace("_", "");

                // A non-zero bit offset switches the declaration to the bit descriptor and records
                // the offset. Offset 0 uses the plain descriptor.
                if (bitoffset != 0)
                {
                    _program.AddVariableDeclaration(null, VarFlag.None, stTypeDescName, "VisuElems.VisuTypeDescBit");
                    _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeDescName), "_byBitOffset"), _lmbh.LMB.CreateLiteralExpression(null, bitoffset)));
                }
                else
                {
                    _program.AddVariableDeclaration(null, VarFlag.None, stTypeDescName, "VisuElems.VisuTypeDesc");
                }

                // Example trace: "TOD" gives descriptor "m_TOD", maps to "TIMEOFDAY", and is
                // assigned TYPE_CLASS.TYPE_TIMEOFDAY.
                _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeDescName), "_typeClass"), SystemTypeClass(stType)));

                // Only strings with a non-default length get an explicit size and a slot in the
                // root array. All other scalars are declared but not stored there.
                if (bNonDefaultLength)
                {
                    _program.AddStatement(null, _lmbh.Assign(
                        _lmh.Compo(_lmh.CreateObjectExpression(stTypeDescName), "_dwSize"),
                        _lmbh.LMB.CreateOperatorExpression(null, Operator.Sizeof,
                        _lmbh.LMB.CreateTypeExpression(null, compiledType))));

                    // A negative index means storing is skipped. Otherwise the descriptor takes
                    // slot iCurrentIndex and the index advances for the caller.
                    if (iCurrentIndex >= 0)
                    {
                        IExpression newArrayAccess = _lmbh.CreateLiteralArrayAccess(_symbolsRootArrayVar, iCurrentIndex);
                        IVariableExpression2 newTypeDeclaration = _lmbh.Var(stTypeDescName);
                        _program.AddStatement(null, _lmbh.Assign(_lmbh.Dup(newArrayAccess), newTypeDeclaration));
                        iCurrentIndex++;
                    }
                }

                // The type is registered only after its code has been emitted. A repeated call
                // with the same name then skips straight to the return.
                htCreatedTypes.Add(scopedVariable.TypeNameFromApp, returnValue);

            }

            return returnValue;
        }

        internal string CreateEnumType(IScopedVariable scopedVariable, ISignature signature, IConstantEvaluator constantEvaluator, ref int iCurrentIndex)
        {
            IScopedVariableBase scopedVariableBase = scopedVariable as IScopedVariableBase;
            System.Diagnostics.Debug.Assert(scopedVariableBase != null);

            // The type class is taken from the variable's base type, not from the enum's own name.
            string stTypeClass = scopedVariableBase.BaseType.ToString();

            LList<IVariable3> enumValues = new LList<IVariable3>();
            // Every variable of the signature is treated as an enum value. AddRange enumerates the
            // Cast, so a member that is not an IVariable3 throws here.
            IVariable[] enumVars = signature.All;
            enumValues.AddRange(enumVars.Cast<IVariable3>());

            //check enum values count > 0
            if (enumValues.Count > 0)
            {
                string stEnumVarName = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(scopedVariable.TypeNameFromApp);
                // The values array is sized to the count. Three enum values, for example, give
                // ARRAY[0..2], indexed 0 to 2 by the loop below.
                _program.AddVariableDeclaration(null, VarFlag.None, stEnumVarName, "VisuElems.VisuTypeDescEnum");

                //add array with enum values of signature
                _program.AddVariableDeclaration(null, VarFlag.None, string.Format("{0}_EnumValues",stEnumVarName), string.Format("ARRAY[0..{0}] OF {1}", enumValues.Count - 1, "VisuElems.VisuElemBase.IecVarAccess_Interfaces.EnumValues"));
                for (int i = 0; i < enumValues.Count; i++)
                {
                    IVariable var = enumValues[i];

                    IExpression arrayAccess = _lmbh.CreateLiteralArrayAccess(string.Format("{0}_EnumValues", stEnumVarName), i);
                    IExpression assignTarget = _lmh.Compo(arrayAccess, "pValueName");
                    // Each element's pValueName points at a literal holding the value's original
                    // name.
                    IExpression assignValue = _lmbh.Op(Operator.AddressOf, _lmbh.LMB.CreateLiteralExpression(null, var.OrgName));
                    _program.AddStatement(null, _lmbh.Assign(assignTarget, assignValue));

                    // The numeric value is assigned only when it can be evaluated. Otherwise that
                    // element's value field is left at its default.
                    IExpression initValue = DetermineInitValueOfEnum(constantEvaluator, scopedVariable.TypeNameFromApp, var);
                    if (initValue != null)
                    {
                        IExpression assignValueTarget = _lmh.Compo(_lmbh.Dup(arrayAccess), "value");
                        _program.AddStatement(null, _lmbh.Assign(assignValueTarget, initValue));
                    }
                }

                _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stEnumVarName), "_typeClass"), SystemTypeClass(stTypeClass)));
                _program.AddStatement(null, _lmbh.Assign(
                    _lmh.Compo(_lmh.CreateObjectExpression(stEnumVarName), "_iEnumValues"),
                    _lmbh.LMB.CreateLiteralExpression(null, enumValues.Count)));

                this._program.AddStatement(null, _lmbh.Assign(
                    _lmh.Compo(_lmh.CreateObjectExpression(stEnumVarName), "_enumValues"),
                    _lmbh.Op(Operator.AddressOf, _lmbh.Var(string.Format("{0}_EnumValues", stEnumVarName)))));

                // The descriptor is stored at the current index, but the index is not advanced
                // here.
                IExpression nextArrayAccess = _lmbh.CreateLiteralArrayAccess(_symbolsRootArrayVar, iCurrentIndex);
                IVariableExpression2 typeDeclaration = _lmbh.Var(stEnumVarName);
                _program.AddStatement(null, _lmbh.Assign(_lmbh.Dup(nextArrayAccess), typeDeclaration));

                return stEnumVarName;
            }

            // An enum without values produces no declarations or statements and returns null.
            return null;
       }

        internal IExpression DetermineInitValueOfEnum(PELTELOR.ElreVia.LanguageModelUtilities.IConstantEvaluator constantEvaluator, string stTypeName, PELTELOR.ElreVia.Core.LanguageModel.IVariable variableEnum)
        {
            try
            {
                // The constant is looked up as "TypeName.ValueName". Any exception thrown here or
                // below leads to null, the same result as a non-integer value.
                ILiteralValue literalValue = constantEvaluator.Evaluate(stTypeName + "." + variableEnum.Name);

                long lValue;
                // The signed form is tried first, so a value that fits in a long becomes a signed
                // literal. The unsigned form is used only when the signed conversion fails.
                if (literalValue.GetSignedLong(out lValue))
                {
                    return _lmbh.LMB.CreateLiteralExpression(null, lValue);
                }

                ulong ulValue;
                if (literalValue.GetUnsignedLong(out ulValue))
                {
                    return _lmbh.LMB.CreateLiteralExpression(null, ulValue);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        internal string CreateSubrangeType(ISubrangeType2 type, ref int iCurrentIndex)
        {
            System.Diagnostics.Debug.Assert((type != null), "type != null");
            string stTypeName = type.ToString();
            // The type class comes from the subrange's base type, while the descriptor name comes
            // from the full subrange text.
            string stTypeClass = type.BaseType.ToString();

            string stTypeDescName = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(stTypeName);
            _program.AddVariableDeclaration(null, VarFlag.None, stTypeDescName, "VisuElems.VisuTypeDescSubrange");
            _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeDescName), "_typeClass"), SystemTypeClass(stTypeClass)));
            // The borders are assigned directly as the type provides them, without being evaluated
            // here.
            _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeDescName), "_liLowerBorder"), type.LowerBorder));
            _program.AddStatement(null, _lmbh.Assign(_lmh.Compo(_lmh.CreateObjectExpression(stTypeDescName), "_liUpperBorder"), type.UpperBorder));

            // Like the enum path, the descriptor takes the slot at iCurrentIndex without advancing
            // the index.
            IExpression newArrayAccess = _lmbh.CreateLiteralArrayAccess(_symbolsRootArrayVar, iCurrentIndex);
            IVariableExpression2 newTypeDeclaration = _lmbh.Var(stTypeDescName);
            _program.AddStatement(null, _lmbh.Assign(_lmbh.Dup(newArrayAccess), newTypeDeclaration));

            return stTypeDescName;
        }

    }

}
