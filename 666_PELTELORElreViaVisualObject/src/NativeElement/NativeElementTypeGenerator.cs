/*
 * Builds type descriptions for variables used by native elements and leaves generation of the
 * definitions to NativeElementTypeGeneratorHelper. Most Create methods follow one pattern. They
 * wrap the variable in a ScalarType or StructuredType and look up its application type name in the
 * caller's htCreatedTypes. They then either generate and register a new definition, advancing the
 * caller's iCurrentIndex, or copy TypeVariableName from the registered entry. Arrays are resolved
 * by parsing the type name, evaluating each dimension through precompile utilities, and creating
 * the element type recursively.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
// ReSharper disable RedundantNameQualifier

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    internal class NativeElementTypeGenerator
    {
        private readonly UsedVisualizationVariablesContext _context;
        private readonly NativeElementTypeGeneratorHelper _typeGeneratorHelper;
        /// <summary>
        /// Set in the constructor. The evaluators built from it are created again on every request.
        /// </summary>
        private readonly LanguageModelUtilities.IPreCompileUtilities6 _preCompileUtilities6;

        /// <summary>
        /// Null input gives null. For two variables of the same enum type, the first call generates
        /// the definition, registers it and raises iCurrentIndex by one (the helper may advance it
        /// further). The second call reuses the registered TypeVariableName and leaves the index
        /// unchanged.
        /// </summary>
        internal ITypeBase CreateEnumType(IScopedVariable scopedVariable, Dictionary<string, ITypeBase> htCreatedTypes, ref int iCurrentIndex, string variableName = "")
        {
            if (scopedVariable == null)
                return null;
            ITypeBase enumType = new ScalarType(scopedVariable, variableName);
            if (!htCreatedTypes.ContainsKey(scopedVariable.TypeNameFromApp))
            {
                Core.LanguageModel.ISignature signatureOfCurrent = NativeElementTypeGeneratorUtilities.SignatureForScopedVariable(scopedVariable, _context);
                enumType.TypeVariableName = _typeGeneratorHelper.CreateEnumType(scopedVariable, signatureOfCurrent, ConstantEvaluator, ref iCurrentIndex);
                htCreatedTypes.Add(scopedVariable.TypeNameFromApp, enumType);
                iCurrentIndex++;
            }
            else
            {
                ITypeBase type = htCreatedTypes[scopedVariable.TypeNameFromApp];
                enumType.TypeVariableName = type.TypeVariableName;
            }

            return enumType;
        }

        /// <summary>
        /// Each read creates a new evaluation context with an empty scope guid and a new constant
        /// evaluator.
        /// </summary>
        internal LanguageModelUtilities.IConstantEvaluator ConstantEvaluator
        {
            get
            {
                LanguageModelUtilities.IEvaluationContext evaluationContext = EvaluationContext(Guid.Empty);
                return _preCompileUtilities6.CreateConstantEvaluator(evaluationContext);
            }
        }

        /// <summary>
        /// Creates a fresh context for the given scope, then an array dimension evaluator over it.
        /// </summary>
        internal LanguageModelUtilities.IArrayDimensionEvaluator ArrayDimEvaluator(Guid gdScope)
        {
            LanguageModelUtilities.IEvaluationContext evaluationContext = EvaluationContext(gdScope);
            return _preCompileUtilities6.CreateArrayDimensionEvaluator(evaluationContext);
        }

        private LanguageModelUtilities.IEvaluationContext EvaluationContext(Guid gdScope)
        {
            // The context combines the application guid from the used-variables context with the
            // requested scope.
            return _preCompileUtilities6.CreateContext(_context.AppGuid, gdScope);
        }

        internal ITypeBase CreateArrayType(IScopedVariable scopedVariable, Dictionary<string, ITypeBase> htCreatedTypes, ref int iCurrentIndex, string variableName = "")
        {
            // The StructuredType constructor receives this generator, the dictionary and the index
            // by reference, so it may create nested types before the lookup below.
            ITypeBase structType = new StructuredType(this, htCreatedTypes, _context.VmoGuid, _context.PCC, scopedVariable, ref iCurrentIndex, variableName);
            if (!htCreatedTypes.ContainsKey(scopedVariable.TypeNameFromApp))
            {
                // The type is registered under the returned unique name, not under
                // TypeNameFromApp.
                string stArrayTypeDefUniqueName = CreateArrayTypeIntern(structType as IStructuredType, htCreatedTypes, ref iCurrentIndex);
                structType.TypeVariableName = stArrayTypeDefUniqueName;
                // CreateArrayTypeIntern may return a name that is already registered; this check
                // prevents a duplicate Add, which would throw.
                if (!htCreatedTypes.ContainsKey(stArrayTypeDefUniqueName))
                {
                    htCreatedTypes.Add(stArrayTypeDefUniqueName, structType);
                    iCurrentIndex++;
                }
            }
            else
            {
                ITypeBase type = htCreatedTypes[scopedVariable.TypeNameFromApp];
                structType.TypeVariableName = type.TypeVariableName;
            }
            return structType;
        }

        /// <summary>
        /// Builds the array description first, which recursively creates the element types. If the
        /// standard description name is already registered, that name is returned without
        /// generating anything new.
        /// </summary>
        private string CreateArrayTypeIntern(IStructuredType structuredType, Dictionary<string, ITypeBase> htCreatedTypes, ref int iCurrentIndex)
        {
            IArrayType iarrayType;
            bool bChanged;
            iarrayType = CreateArrayTypeFromStructuredType(structuredType, htCreatedTypes, ref iCurrentIndex, out bChanged);

            string stArrayTypeDescName = NativeElementTypeGeneratorUtilities.GetStandardTypeDescName(structuredType.TypeNameFromApp);
            if (htCreatedTypes.ContainsKey(stArrayTypeDescName))
                return stArrayTypeDescName;

            return _typeGeneratorHelper.CreateArrayType(structuredType, iarrayType, iCurrentIndex, bChanged);
        }

        internal NativeElementTypeGenerator(UsedVisualizationVariablesContext context, NativeElementTypeGeneratorHelper typeGeneratorHelper)
        {
            System.Diagnostics.Debug.Assert(context != null, "context != null");
            System.Diagnostics.Debug.Assert(typeGeneratorHelper != null, "typeGeneratorHelper != null");
            _context = context;
            _typeGeneratorHelper = typeGeneratorHelper;
            // A direct cast, so construction throws if the precompile utilities do not implement
            // IPreCompileUtilities6.
            _preCompileUtilities6 = (LanguageModelUtilities.IPreCompileUtilities6)APEnvironment.LanguageModelUtilities.PreCompileUtils;
        }

        internal Core.LanguageModel.ICompiledType ParseType(string stType)
        {
            return _typeGeneratorHelper.ParseType(stType);
        }

        /// <summary>
        /// Same pattern as CreateEnumType, keyed by TypeNameFromApp. The nested members are created
        /// by the StructuredType constructor.
        /// </summary>
        internal ITypeBase CreateStructuredType(IScopedVariable scopedVariable, Dictionary<string, ITypeBase> htCreatedTypes, ref int iCurrentIndex, string variableName = "")
        {
            ITypeBase structType = new StructuredType(this, htCreatedTypes, _context.VmoGuid, _context.PCC, scopedVariable, ref iCurrentIndex, variableName);
            if (!htCreatedTypes.ContainsKey(scopedVariable.TypeNameFromApp))
            {
                string stDefinedStructName = CreateStructuredTypeIntern(structType as IStructuredType, ref iCurrentIndex);
                
                structType.TypeVariableName = stDefinedStructName;

                htCreatedTypes.Add(scopedVariable.TypeNameFromApp, structType);
                iCurrentIndex++;
            }
            else
            {
                ITypeBase type = htCreatedTypes[scopedVariable.TypeNameFromApp];
                structType.TypeVariableName = type.TypeVariableName;
            }

            return structType;
        }

        internal ITypeBase CreateSubrangeType(IScopedVariable scopedVariable, Dictionary<string, ITypeBase> htCreatedTypes, ref int iCurrentIndex, string variableName = "")
        {
            // Only types implementing ISubrangeType2 are handled; anything else, or null, gives
            // null.
            if (scopedVariable == null || !(scopedVariable.Type is Core.LanguageModel.ISubrangeType2))
            {
                return null;
            }

            ITypeBase subrangeType = new ScalarType(scopedVariable, variableName);

            Core.LanguageModel.ISubrangeType2 subrangeBaseType = scopedVariable.Type as Core.LanguageModel.ISubrangeType2;
            if (!htCreatedTypes.ContainsKey(scopedVariable.TypeNameFromApp))
            {
                subrangeType.TypeVariableName = _typeGeneratorHelper.CreateSubrangeType(subrangeBaseType, ref iCurrentIndex);
                htCreatedTypes.Add(scopedVariable.TypeNameFromApp, subrangeType);
                iCurrentIndex++;
            }
            else
            {
                ITypeBase type = htCreatedTypes[scopedVariable.TypeNameFromApp];
                subrangeType.TypeVariableName = type.TypeVariableName;
            }

            return subrangeType;
        }


        internal ITypeBase CreateSpecialStringType(IScopedVariable scopedVariable, Dictionary<string, ITypeBase> htCreatedTypes, ref int iCurrentIndex, string variableName = "")
        {
            ScalarType scalarType = new ScalarType(scopedVariable, variableName);
            
            // For a new name, the helper is called only to generate and register the definition;
            // its return value is not used, and the fresh ScalarType is returned.
            if (!htCreatedTypes.ContainsKey(scopedVariable.TypeNameFromApp))
            {
                _typeGeneratorHelper.CreateScalarType(scopedVariable, htCreatedTypes, 0, ref iCurrentIndex, variableName);
            }
            return scalarType;
        }

        /// <summary>
        /// The bit number comes from the last address component modulo 8, so a last component of 13
        /// gives 13 % 8 = 5. For Bit-class types, DataLocation.BitNr replaces it. Without an
        /// address the bit number stays 0.
        /// </summary>
        internal ITypeBase CreateSimpleBitType(IScopedVariable scopedVariable, Dictionary<string, ITypeBase> htCreatedTypes, Core.LanguageModel.IVariable variable, ref int iCurrentIndex)
        {
            if (variable == null)
                return null;

            Core.LanguageModel.IDirectVariable directVariable = variable.Address;
            int iBitNr = 0;
            if (directVariable != null)
            {
                iBitNr = directVariable.Components[directVariable.Components.Length - 1] % 8;
            }
            if (scopedVariable.Type.Class == Core.LanguageModel.TypeClass.Bit)
            {
                iBitNr = variable.DataLocation.BitNr;
            }

            return _typeGeneratorHelper.CreateScalarType(scopedVariable, htCreatedTypes, iBitNr, ref iCurrentIndex, variable.OrgName);
        }

        internal ITypeBase CreateScalarType(IScopedVariable scopedVariable, Dictionary<string, ITypeBase> htCreatedTypes, string variableName = "")
        {
            // A local index of -1 means this call never advances any index shared with the caller.
            int iCurrentIndex = -1;
            return _typeGeneratorHelper.CreateScalarType(scopedVariable, htCreatedTypes, 0, ref iCurrentIndex, variableName);
        }

        private string CreateStructuredTypeIntern(IStructuredType structuredType, ref int iCurrentIndex)
        {
            return _typeGeneratorHelper.CreateStructuredType(structuredType, ref iCurrentIndex);
        }

        /// <summary>
        /// Userdef bases become structured types, Array bases recurse into CreateArrayType, and
        /// Enum bases become enum types. Any other base becomes a scalar with a private index that
        /// never advances the caller's.
        /// </summary>
        private ITypeBase CreateArrayBaseType(Core.LanguageModel.IArrayType compiledArrayType, Dictionary<string, ITypeBase> htCreatedTypes, ref int iCurrentIndex)
        {
            ITypeBase retType = null;
            if (compiledArrayType.Base.Class == Core.LanguageModel.TypeClass.Userdef)
            {
                retType = CreateStructuredType(new ScopedVariable(compiledArrayType.Base), htCreatedTypes, ref iCurrentIndex);
            }
            else if (compiledArrayType.Base.Class == Core.LanguageModel.TypeClass.Array)
            {
                retType = CreateArrayType(new ScopedVariable(compiledArrayType.Base), htCreatedTypes, ref iCurrentIndex);
            }
            else if (compiledArrayType.Base.Class == Core.LanguageModel.TypeClass.Enum)
            {
                retType = CreateEnumType(new ScopedVariableBase(compiledArrayType.Base, compiledArrayType.Base), htCreatedTypes, ref iCurrentIndex);
            }
            else
            {
                int iCurrentNo = -1;
                retType = _typeGeneratorHelper.CreateScalarType(new ScopedVariable(compiledArrayType.Base), htCreatedTypes, 0, ref iCurrentNo);
            }
            return retType;
        }

        /// <summary>
        /// bArrayDimChanged becomes true when an evaluated bound's text differs from the declared
        /// bound's text. For example, a declared upper bound MAX that evaluates to 10 compares "10"
        /// with "MAX". The assertion expects every bound to be written out already.
        /// </summary>
        private IArrayType CreateArrayTypeFromStructuredType(IStructuredType structuredType, Dictionary<string, ITypeBase> htCreatedTypes, ref int iCurrentIndex, out bool bArrayDimChanged)
        {
            IArrayType arrayType = null;
            bArrayDimChanged = false;

            string stArrayType = structuredType.TypeNameFromApp;
            Core.LanguageModel.IArrayType compiledArrayType = _typeGeneratorHelper.ParseType(stArrayType) as Core.LanguageModel.IArrayType;
            List<ArrayDimension> dimensions = new List<ArrayDimension>();

            LanguageModelUtilities.IArrayDimensionEvaluator dimEval = ArrayDimEvaluator(Guid.Empty);
            foreach (Core.LanguageModel.IArrayDimension iDim in compiledArrayType.Dimensions)
            {
                try
                {
                    int iStartIndex, iEndIndex;
                    dimEval.EvaluateArrayDimension(iDim, out iStartIndex, out iEndIndex);
                    dimensions.Add(new ArrayDimension(iStartIndex, iEndIndex));
                    if (!bArrayDimChanged && (iStartIndex.ToString() != iDim.LowerBorder.ToString()))
                    {
                        bArrayDimChanged = true;
                    }
                    if (!bArrayDimChanged && iEndIndex.ToString() != iDim.UpperBorder.ToString())
                    {
                        bArrayDimChanged = true;
                    }
                }
                catch (Exception)
                {
                    // As when the bounds are first resolved, a bound that cannot be evaluated
                    // becomes 0..0, so the array keeps all its dimensions.
                    dimensions.Add(new ArrayDimension(0, 0));
                }
            }

            System.Diagnostics.Debug.Assert(!bArrayDimChanged, "Unexpectedly unresolved array: + " + stArrayType);

            // If no base type could be created, the method returns null and no array description
            // is built.
            ITypeBase arrayBaseType = CreateArrayBaseType(compiledArrayType, htCreatedTypes, ref iCurrentIndex);
            if (arrayBaseType != null)
            {
                arrayType = new ArrayType(arrayBaseType, dimensions.ToArray(), new ScopedVariable(compiledArrayType.Base), null);
            }

            return arrayType;
        }
    }
}
