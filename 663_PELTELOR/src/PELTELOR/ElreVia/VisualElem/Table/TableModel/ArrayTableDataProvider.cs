/*
 * Describes an array variable as a table. Rows run over the single dimension or the second of two,
 * columns over the first of two, and the element type decides how column names and types are
 * formed. Structured, pointer and nested array elements are handed to a provider from
 * TableDataProviderFactory for the same variable name, so queries recurse through the type. Bound
 * expressions are evaluated to integers by a constant evaluator in the context of the signature
 * that declares the variable, and each bound keeps both its text and its value. SetType,
 * SetVariableName and SetVisualizationContext must run before any query.
 */
using System;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem.Table.Exceptions;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem.Table.Obsolete;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    internal sealed class ArrayTableDataProvider : AbstractTableDataProvider
    {

    #region Member vars
        /// <summary>
        /// Set by SetType; every query reads its Dimensions and Base.
        /// </summary>
        private IArrayType _type;
    #endregion

    #region ITableModel members
        public override void SetType(IType type)
        {
            Debug.Assert(type is IArrayType, "No IArrayType passed");
            _type = type as IArrayType;
        }

        /// <summary>
        /// Builds the expression text for one column from the variable name, with INDEX standing
        /// for the row position. Example: for ARR : ARRAY[1..3,0..9] OF INT and iColumnIndex 2, the
        /// first dimension's lower bound is 1, so the result is ARR[3,INDEX]. A one-dimensional
        /// array of base type gives ARR[INDEX] for every column. Nested providers are asked with
        /// false.
        /// </summary>
        public override string GetColumnName(int iColumnIndex, bool bFullyQualified)
        {
            StringBuilder buf = new StringBuilder();
            buf.Append(GetVariableName());

            int iFirstArrayBound = 0;
            IArrayDimension[] dims = _type.Dimensions;
            IType baseType = _type.Base;

            // Scalar elements: only the first of two dimensions depends on the column index.
            if (IsBaseDataType(baseType.Class))
            {
                switch (dims.Length)
                {
                    case 1:
                        buf.Append("[INDEX]");
                        break;
                    case 2:
                        // Column 0 maps to the first dimension's lower bound, so bounds that do
                        // not start at zero still produce valid indices.
                        iFirstArrayBound = GetLowerBoundValue(dims[0]) + iColumnIndex;
                        buf.Append("[").Append(iFirstArrayBound).Append(",INDEX]");
                        break;
                    default:
                        // unsupported (user defined) data types
                        throw new InvalidArrayDimensionsException();
                }
            }
            else if (baseType is IUserdefType)
            {
                // Asks a provider for the element type under the same variable name; its column
                // name is appended after [INDEX].
                ITableDataProvider prov = TableDataProviderFactory.Instance.getTableDataProvider(baseType, VisualizationContext, GetVariableName());

                buf.Append("[INDEX]");
                String sPart = prov.GetColumnName(iColumnIndex, false);
                // A member part without a leading dot gets one, unless the element provider is a
                // UserDefTableDataProvider reporting an enum, in which case the part is appended
                // directly.
                if (!sPart.StartsWith("."))
                {
                    bool prefix = true;
                    // don't prefix enum values
                    UserDefTableDataProvider prov2 = prov as UserDefTableDataProvider;
                    if (prov2 != null)
                    {
                        prefix = !prov2.IsEnum();
                    }
                    if (prefix)
                    {
                        buf.Append(".");
                    }
                }
                buf.Append(sPart);
            }
            else if (baseType is IArrayType)
            {
                // Nested array: the column picks an index in the outer dimension and the inner
                // array supplies the rows, e.g. lower bound 0 and column 4 give ARR[4][INDEX].
                iFirstArrayBound = GetLowerBoundValue(dims[0]) + iColumnIndex;
                buf.Append("[").Append(iFirstArrayBound).Append("][INDEX]");
            }
            else if (baseType is IPointerType)
            {
                // Pointer elements: with one dimension the name comes from a provider for the
                // pointed-to type after [INDEX]^; with two dimensions the first index is fixed per
                // column, as for scalars.
                switch (dims.Length)
                {
                    case 1:
                        // The pointed-to type, not the pointer, is what the element provider
                        // describes.
                        baseType = (baseType as IPointerType).Base;
                        ITableDataProvider prov = TableDataProviderFactory.Instance.getTableDataProvider(baseType, VisualizationContext, GetVariableName());
                        buf.Append("[INDEX]^");
                        String sPart = prov.GetColumnName(iColumnIndex, false);
                        // A dot separates the dereferenced element from its member part; no enum
                        // exception is made here.
                        if (!sPart.StartsWith("."))
                        {
                            buf.Append(".");
                        }
                        buf.Append(sPart);
                        break;
                    case 2:
                        iFirstArrayBound = GetLowerBoundValue(dims[0]) + iColumnIndex;
                        buf.Append("[").Append(iFirstArrayBound).Append(",INDEX]^");
                        break;
                    default:
                        throw new InvalidArrayDimensionsException();
                }
            }
            else
            {
                // unsupported (user defined) data types
                throw new UnsupportedBaseTypeException(baseType.ToString());
            }

            return buf.ToString();
        }

        /// <summary>
        /// Follows the branches of GetColumnName. Scalar elements give their own class for every
        /// column, structured and pointer elements defer to the element provider for that column,
        /// and a nested array gives the class of its own element. Any other element type throws.
        /// </summary>
        public override TypeClass GetColumnType(int iColumnIndex)
        {
            TypeClass aType = TypeClass.UNKNOWN;
            IType baseType = _type.Base;

            if (IsBaseDataType(baseType.Class))
            {
                aType = baseType.Class;
            }
            else if (baseType is IUserdefType)
            {
                aType = TableDataProviderFactory.Instance.getTableDataProvider(baseType, VisualizationContext, GetVariableName()).GetColumnType(iColumnIndex);
            }
            else if (baseType is IArrayType)
            {
                aType = (baseType as IArrayType).Base.Class;
            }
            else if (baseType is IPointerType)
            {
                IPointerType pt = (IPointerType)baseType;
                aType = TableDataProviderFactory.Instance.getTableDataProvider(pt.Base, VisualizationContext, GetVariableName()).GetColumnType(iColumnIndex);
            }
            else
            {
                // unsupported (user defined) data types
                throw new UnsupportedBaseTypeException(baseType.ToString());
            }

            return aType;
        }
        /// <summary>
        /// True when cells end in a scalar: directly, through one nested array level or through one
        /// pointer. Structured elements and element types matching no branch give false.
        /// </summary>
        public override bool HasBaseType()
        {
            bool hasBaseType = false;
            IType baseType = _type.Base;

            if (IsBaseDataType(baseType.Class))
            {
                hasBaseType = true;
            }
            else if (baseType is IUserdefType)
            {
                hasBaseType = false;
            }
            else if (baseType is IArrayType)
            {
                baseType = (baseType as IArrayType).Base;
                hasBaseType = IsBaseDataType(baseType.Class);
            }
            else if (baseType is IPointerType)
            {
                hasBaseType = IsBaseDataType((baseType as IPointerType).Base.Class);
            }

            return hasBaseType;
        }

        /// <summary>
        /// Collects the bounds whose text differs from their value. Only the row dimension is
        /// flagged variable: the single dimension of a one-dimensional array or the second of a
        /// two-dimensional one. Returns null rather than an empty array when every bound is a
        /// literal.
        /// </summary>
        public override ArrayBound[] GetArrayBounds()
        {
            // for arrays (otherwise this is not called)
            IArrayDimension[] dims = _type.Dimensions;

            ArrayBound[] arrBounds = null;
            System.Collections.Generic.List<ArrayBound> lstBounds = new System.Collections.Generic.List<ArrayBound>();
            // With more than two dimensions no bound is flagged variable.
            for (int i = 0; i < dims.Length; i++)
            {
                // check only variable bounds on second dimension
                bool isVariableBound = false;
                if (dims.Length == 1)
                {
                    isVariableBound = (i == 0);
                }
                else if (dims.Length == 2)
                {
                    isVariableBound = (i == 1);
                }

                // Add array bound, if variable bound.
                // For constants the bounds are already inside the column names.
                AddArrayBoundIfNeeded(lstBounds, dims[i].LowerBorder, isVariableBound);
                AddArrayBoundIfNeeded(lstBounds, dims[i].UpperBorder, isVariableBound);
            }

            if (0 < lstBounds.Count)
            {
                arrBounds = lstBounds.ToArray();
            }

            return arrBounds;
        }
        /// <summary>
        /// Adds the levels of nested arrays to the count, e.g. ARRAY[1..2] OF ARRAY[0..3,0..3] OF
        /// INT gives 3 with base INT; the result is always true.
        /// </summary>
        public override bool IsArray(out int iCountDimensions, out IType baseType)
        {
            iCountDimensions = _type.Dimensions.Length;
            baseType = _type.Base;

            while (baseType is IArrayType)
            {
                iCountDimensions++;
                baseType = (baseType as IArrayType).Base;
            }

            return true;
        }

    #endregion

        #region private methods
        /// <summary>
        /// Keeps a bound only when its identifier differs from its value, e.g. a bound written as 5
        /// is dropped, while a constant MAX_ROWS with value 5 is kept.
        /// </summary>
        private void AddArrayBoundIfNeeded(System.Collections.Generic.List<ArrayBound> lstBounds, IExpression borderExpression, bool isVariableBound)
        {
            ArrayBound newArrayBound = GetQualifiedArrayBound(borderExpression, isVariableBound);
            if (false == newArrayBound.BoundIdentifier.Equals(newArrayBound.BoundValue.ToString()))
            {
                lstBounds.Add(newArrayBound);
            }
        }

        /// <summary>
        /// Returns a bound with its text, its evaluated value and the row flag. The evaluator also
        /// reports the signature that owns a named bound. An unqualified constant from a signature
        /// whose POUType is VAR_CONSTANT gets an owner prefix, and a variable owned by a struct or
        /// program is written as owner.name.
        /// </summary>
        private ArrayBound GetQualifiedArrayBound(IExpression borderExpression, bool isVariableBound)
        {
            ISignature owningSignature = null;
            ArrayBound newArrayBound = new ArrayBound();
            newArrayBound.IsVariableBound = isVariableBound;

            // Keeps the expression's text as written, before any qualification below.
            newArrayBound.BoundIdentifier = string.Format("{0}", borderExpression);
            // Evaluation errors surface from here as ArrayBoundsException.
            newArrayBound.BoundValue = EvaluateExpression( borderExpression, out owningSignature);

            bool isEnumOrConstant = false;
            if (null != owningSignature)
            {
                if (Operator.VAR_CONSTANT == owningSignature.POUType)
                {
                    isEnumOrConstant = true;
                }
            }

            if (isEnumOrConstant)
            {
                string strInExpression = newArrayBound.BoundIdentifier;
                // Only unqualified names get a prefix; text that already contains a dot is left as
                // it is.
                if (false == strInExpression.Contains("."))
                {
                    string name = GetVariableName();
                    IEvaluationContext context = DetermineLanguageModelContext();
                    // Finds the signature declaring the displayed variable, to tell a constant of
                    // that same POU apart from one declared elsewhere.
                    Guid declaringSignatureGuid = APEnvironment.LanguageModelUtilities.PreCompileUtils.GetDeclaringSignature(context, name);
                    string owningSignatureName = null;

                    // the declaring signature is here the pou
                    if (declaringSignatureGuid.Equals(owningSignature.ObjectGuid))
                    {
                        // The owner is the variable name up to its last dot, e.g. PRG.arr gives
                        // PRG.
                        int indexOfFirstPart = name.LastIndexOf(".");
                        owningSignatureName = name.Substring(0, indexOfFirstPart);
                    }
                    else // value is evaluated from GVL or struct
                    {
                        // The constant lives in another signature, such as a global list or
                        // struct, so that signature's original name becomes the prefix.
                        owningSignatureName = owningSignature.OrgName;
                    }
                    // Without an owner name the bare identifier is kept.
                    if (false == string.IsNullOrEmpty(owningSignatureName))
                    {
                        strInExpression = owningSignatureName + "." + strInExpression;
                    }
                    newArrayBound.BoundIdentifier = strInExpression;
                }
            }

            // override only if expression is different from value
            if ((false == newArrayBound.BoundIdentifier.Equals(newArrayBound.BoundValue.ToString())) && (null != owningSignature))
            {
                //dealing with an global variable, a program or a part of a struct
                if (owningSignature.POUType == Operator.BEG_STRUCT || Operator.PROG == owningSignature.POUType)
                {
                    // Reached when the text differs from the value and the owner is a struct or
                    // program. A plain variable reference is then rewritten from the original
                    // expression as owner.name, e.g. PLC_PRG.nRows; other expressions keep their
                    // text.
                    if (borderExpression is IVariableExpression)
                    {
                        newArrayBound.BoundIdentifier = string.Format("{0}.{1}", owningSignature.OrgName, borderExpression);
                    }
                }
            }

            return newArrayBound;
        }

        /// <summary>
        /// Element count of a dimension, e.g. 2..5 gives 4; reversed bounds throw
        /// ReverseArrayBoundsException.
        /// </summary>
        private int GetRange(IArrayDimension dimension)
        {
            IExpression lower = dimension.LowerBorder;
            IExpression upper = dimension.UpperBorder;
            ISignature owningSignature = null;
            int iLowerBorder = EvaluateExpression(lower, out owningSignature);
            int iUpperBorder = EvaluateExpression(upper, out owningSignature);
            if (iLowerBorder > iUpperBorder)
                throw new ReverseArrayBoundsException(iLowerBorder, iUpperBorder);
            return iUpperBorder - iLowerBorder + 1;
        }
        /// <summary>
        /// Evaluates a bound to an int in the variable's language-model context. owningSignature
        /// names the signature that declares a named bound and stays null with the older evaluator
        /// interface. ConstantEvaluatorException and LanguageModelUtilitiesException are rewrapped
        /// as ArrayBoundsException.
        /// </summary>
        private int EvaluateExpression(IExpression expr, out ISignature owningSignature)
        {
            try
            {
                owningSignature = null;
                // A missing border raises ArrayBoundsException at once.
                if (null == expr)
                {
                    throw new ArrayBoundsException(new Exception("Missing border expression"));
                }

                IEvaluationContext context = DetermineLanguageModelContext();
                Debug.Assert(null != context);

                IConstantEvaluator evaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(context);
                IConstantEvaluator2 evaluator2 = evaluator as IConstantEvaluator2;

                ILiteralValue value = null;
                if (null == evaluator2)
                {
                    // not supported in older environment versions, but should also not happen, because this environment version is not supported
#pragma warning disable 618
                    value = evaluator.Evaluate(expr);
#pragma warning restore 618
                }
                else
                {
                    value = evaluator2.Evaluate(expr, out owningSignature);
                }

                Debug.Assert(null != value);

                int iResult = 0;
                // error messages to define
                string key = null;
                // Only integer and real constants are accepted; any other literal kind is an
                // error.
                if (value.KindOf != KindOfLiteral.CONST_INTEGER && value.KindOf != KindOfLiteral.CONST_REAL)
                {
                    key = "NoIntegralConstantValue_Error";
                }
                else
                {
                    bool bOverflow;
                    iResult = value.GetInt(out bOverflow);
                    if (!bOverflow)
                    {
                        key = "ConstantValueOverflow_Error";
                    }
                }
                if (null != key)
                {
                    // error message is not localized at the moment
                    throw new ArrayBoundsException(new System.Exception(string.Format(key, expr.ToString())));
                }

                return iResult;
            }
            catch (ConstantEvaluatorException e)
            {
                throw new ArrayBoundsException(e);
            }
            catch (LanguageModelUtilitiesException e)
            {
                throw new ArrayBoundsException(e);
            }
        }

        /// <summary>
        /// Starts from the context given by the visualization. When the variable name resolves to a
        /// declaring signature, the context is rebuilt around that signature; an empty name or
        /// Guid.Empty keeps the first context.
        /// </summary>
        private IEvaluationContext DetermineLanguageModelContext()
        {
            IEvaluationContext context = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext
                (VisualizationContext.ApplicationGuid, VisualizationContext.LanguageModelContextGuid);

            // CurrentSignature is not save to resolve names starting with the second part of a global variable. For example, 
            // e. g. ArrayBound is StC._compiled.Visu.ivalForArrayBound and variable name is ArrayPouLo.ivalForArrayBound ---> ArrayBound is not resolved.
            // So the PouLo must be used as current context.
            string variableName = GetVariableName();

            if(false == string.IsNullOrEmpty(variableName))
            {
                Guid ownerGuid = APEnvironment.LanguageModelUtilities.PreCompileUtils.GetDeclaringSignature(context, variableName);
                if (ownerGuid != Guid.Empty)
                {
                    context = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(VisualizationContext.ApplicationGuid, ownerGuid);
                }
            }

            return context;
        }

        /// <summary>
        /// Used to turn a zero-based column index into an actual index of the first dimension.
        /// </summary>
        private int GetLowerBoundValue(IArrayDimension dimension)
        {
            ISignature owningSignature = null;
            return EvaluateExpression(dimension.LowerBorder, out owningSignature);
        }
        /// <summary>
        /// Text before the first dot of the variable name, e.g. PRG for PRG.arr, or the whole name
        /// when it has no dot.
        /// </summary>
        private string OwnerName
        {
            get
            {
                string ownerName = string.Empty;
                string[] varParts = GetVariableName().Split('.');
                if (null != varParts && 0 < varParts.Length)
                {
                    ownerName = varParts[0];
                }

                return ownerName;
            }
        }
        #endregion

        #region ITable members

        /// <summary>
        /// Index of first row (e. g. 'ARRAYVAR[ROW_INDEX,COLUMN_INDEX]' -> ROW_INDEX
        /// NULL if not applicable
        /// </summary>
        public override IIntegerExpression FirstRowIndex
        {
            // Scalar, structured and pointer elements start rows at the lower bound of the row
            // dimension, e.g. ARRAY[0..1,5..9] gives 5. A nested array takes the answer from a
            // provider for the inner array, and other element types give null.
            get
            {
                IArrayDimension[] dims = _type.Dimensions;
                IType baseType = _type.Base;
                // [] or [,]
                if (IsBaseDataType(baseType.Class) || baseType is IUserdefType || baseType is IPointerType)
                {
                    int iNumberOfDimensions = dims.Length;
                    switch (iNumberOfDimensions)
                    {
                        case 1:
                            {
                                ArrayBound bound = GetQualifiedArrayBound(dims[0].LowerBorder, true);
                                return new IntegerExpression(bound.BoundIdentifier, bound.BoundValue);
                            }
                        case 2:
                            {
                                ArrayBound bound = GetQualifiedArrayBound(dims[1].LowerBorder, true);
                                return new IntegerExpression(bound.BoundIdentifier, bound.BoundValue);
                            }
                        default:
                            throw new InvalidArrayDimensionsException();
                    }
                }
                else if (baseType is IArrayType)
                {
                    return TableDataProviderFactory.Instance.getTableDataProvider(baseType, VisualizationContext, GetVariableName()).FirstRowIndex;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Index of first column (e. g. 'ARRAYVAR[ROW_INDEX,COLUMN_INDEX]' -> COLUMN_INDEX
        /// NULL if not applicable
        /// </summary>
        public override IIntegerExpression FirstColumnIndex
        {
            // Columns start at 0 for a one-dimensional scalar array, otherwise at the first
            // dimension's lower bound, which is not flagged variable. Structured elements and
            // one-dimensional pointer arrays ask the provider for the element or pointed-to type,
            // and element types matching no branch give null.
            get
            {
                IArrayDimension[] dims = _type.Dimensions;
                IType baseType = _type.Base;
                int iNumberOfDimensions;
                if (IsBaseDataType(baseType.Class))
                {
                    iNumberOfDimensions = dims.Length;
                    switch (iNumberOfDimensions)
                    {
                        case 1:
                            {
                                return new IntegerExpression("0", 0);
                            }
                        case 2:
                            {
                                ArrayBound bound = GetQualifiedArrayBound(dims[0].LowerBorder, false);
                                return new IntegerExpression(bound.BoundIdentifier, bound.BoundValue);
                            }
                        default:
                            throw new InvalidArrayDimensionsException();
                    }
                }
                else if (baseType is IUserdefType)
                {
                    return TableDataProviderFactory.Instance.getTableDataProvider(baseType, VisualizationContext, GetVariableName()).FirstColumnIndex;
                }
                else if (baseType is IArrayType)
                {
                    ArrayBound bound = GetQualifiedArrayBound(dims[0].LowerBorder, false);
                    return new IntegerExpression(bound.BoundIdentifier, bound.BoundValue);
                }
                else if (baseType is IPointerType) // e.g. pArr^[0..1]
                {
                    iNumberOfDimensions = dims.Length;
                    switch (iNumberOfDimensions)
                    {
                        case 1:
                            {
                                baseType = (baseType as IPointerType).Base;
                                // ^[] or ^[,]
                                return TableDataProviderFactory.Instance.getTableDataProvider(baseType, VisualizationContext, GetVariableName()).FirstColumnIndex;
                            }
                        case 2:
                            {
                                // ^[,]
                                ArrayBound bound = GetQualifiedArrayBound(dims[0].LowerBorder, false);
                                return new IntegerExpression(bound.BoundIdentifier, bound.BoundValue);
                            }
                        default:
                            throw new InvalidArrayDimensionsException();
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Total number of columns (e. g. 'ARRAYVAR[1..ROW_COUNT,1..COLUMN_COUNT] -> COLUMN_COUNT
        /// </summary>
        public override IIntegerExpression ColumnCount
        {
            // A one-dimensional scalar array has one column; otherwise the count is the size of
            // the first dimension, or the element provider's count for structured elements and
            // one-dimensional pointer arrays. Unlike the index getters, unmatched element types
            // throw.
            get
            {
                IArrayDimension[] dims = _type.Dimensions;
                IType baseType = _type.Base;
                int iNumberOfDimensions;
                if (IsBaseDataType(baseType.Class))
                {
                    iNumberOfDimensions = dims.Length;
                    switch (iNumberOfDimensions)
                    {
                        case 1:
                            {
                                return new IntegerExpression("1", 1);
                            }
                        case 2:
                            {
                                return GenerateRangeExpression(dims[0], false);
                            }
                        default:
                            throw new InvalidArrayDimensionsException();
                    }
                }
                else if (baseType is IUserdefType)
                {
                    return TableDataProviderFactory.Instance.getTableDataProvider(baseType, VisualizationContext, GetVariableName()).ColumnCount;
                }
                else if (baseType is IArrayType)
                {
                    return GenerateRangeExpression(dims[0], false);
                }
                else if (baseType is IPointerType)
                {
                    iNumberOfDimensions = dims.Length;
                    switch (iNumberOfDimensions)
                    {
                        case 1:
                            {
                                return TableDataProviderFactory.Instance.getTableDataProvider((baseType as IPointerType).Base, VisualizationContext, GetVariableName()).ColumnCount;
                            }
                        case 2:
                            {
                                return GenerateRangeExpression(dims[0], false);
                            }
                        default:
                            throw new InvalidArrayDimensionsException();
                    }
                }

                throw new UnsupportedBaseTypeException(baseType.ToString());
            }
        }
        /// <summary>
        /// Builds the count both as text for later evaluation and as a value, e.g. bounds 0 and 9
        /// give "9 - 0 + INT#1" and 10. Reversed bounds throw ReverseArrayBoundsException before
        /// anything is built.
        /// </summary>
        private IIntegerExpression GenerateRangeExpression(IArrayDimension dimension, bool isVariableBound)
        {
            ArrayBound lowerBound = GetQualifiedArrayBound(dimension.LowerBorder, isVariableBound);
            ArrayBound upperBound = GetQualifiedArrayBound(dimension.UpperBorder, isVariableBound);

            if (lowerBound.BoundValue > upperBound.BoundValue)
            {
                throw new ReverseArrayBoundsException(lowerBound.BoundValue, upperBound.BoundValue);
            }

            string strExpression = string.Format("{0} - {1} + INT#1", upperBound.BoundIdentifier, lowerBound.BoundIdentifier);
            int iValue = (upperBound.BoundValue - lowerBound.BoundValue) + 1;
            return new IntegerExpression(strExpression, iValue);
        }

        /// <summary>
        /// Total number of rows (e. g. 'ARRAYVAR[1..ROW_COUNT,1..COLUMN_COUNT] -> ROW_COUNT
        /// </summary>
        public override IIntegerExpression RowCount
        {
            // Rows span the single dimension or the second of two, with bounds flagged variable.
            // For nested arrays the inner array's provider counts them, and other element types
            // throw.
            get
            {
                IArrayDimension[] dims = _type.Dimensions;
                IType baseType = _type.Base;
                if (IsBaseDataType(baseType.Class) || baseType is IUserdefType || baseType is IPointerType)
                {
                    int iNumberOfDimensions = dims.Length;
                    switch (iNumberOfDimensions)
                    {
                        case 1:
                            {
                                return GenerateRangeExpression(dims[0], true);
                            }
                        case 2:
                            {
                                return GenerateRangeExpression(dims[1], true);
                            }
                        default:
                            throw new InvalidArrayDimensionsException();
                    }
                }
                else if (baseType is IArrayType)
                {
                    return TableDataProviderFactory.Instance.getTableDataProvider(baseType, VisualizationContext, GetVariableName()).RowCount;
                }
                throw new UnsupportedBaseTypeException(baseType.ToString());
            }
        }
        #endregion
    }
}
