/*
 * Computes the constant byte offset and size of a direct-addressed variable occurrence by walking
 * one statement with a StdTraverser that calls back into the visit overrides. CalculateOffset
 * resets the per-call state and starts the walk. visit(IIndexAccessExpression) adds the offset of
 * constant array indices, then visits the indexed variable itself, so offsets build up from the
 * outer access inward. visit(IVariableExpression) adds relative data-location offsets; when it
 * reaches the occurrence at the requested editor position with a size already known, it stores
 * Offset and Size and aborts the walk.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    internal class AddressCrossRefCalculator : StdVisitor
    {
        /// <summary>
        /// One shared instance; CalculateOffset overwrites all walk state on each call.
        /// </summary>
        private static readonly AddressCrossRefCalculator s_singleton = new AddressCrossRefCalculator();

        internal static AddressCrossRefCalculator Singleton
        {
            get { return s_singleton; }
        }

        private StdTraverser _stdTraverser = new StdTraverser();
        /// <summary>
        /// Running offset and size along the current access path, where -1 means nothing has been
        /// gathered yet; the match in visit(IVariableExpression) needs a size of at least 0.
        /// </summary>
        private int _nCurrentOffset = -1;
        private int _nCurrentSize = -1;

        #region Published Methodes

        /// <summary>
        /// Results of the last CalculateOffset call; both stay -1 when no match was found.
        /// </summary>
        public int Offset
        {
            get;
            private set;
        } = -1;

        public int Size
        {
            get;
            private set;
        } = -1;

        IScope _scope;
        long _lPosition;
        long _sPositionOffset;
        bool _bFound;

        public bool CalculateOffset(IStatement stmt, IScope scope, long lPosition, short sPositionOffset)
        {
            _stdTraverser.Reset(this);
            _scope = scope;
            _lPosition = lPosition;
            _sPositionOffset = sPositionOffset;
            _bFound = false;
            _nCurrentOffset = -1;
            _nCurrentSize = -1;
            Offset = -1;
            Size = -1;
            stmt.AcceptVisitor(_stdTraverser);
            return _bFound;
        }

        public override void visit(IVariableExpression variableExpr)
        {
            ISignature signature = _scope[variableExpr.SignatureId];
            if (signature == null) return;
            PELTELOR.ElreVia.Core.LanguageModel.IVariable variable = signature[variableExpr.VariableId];
            if (variable == null) return;
            // An addressed variable only matches once an enclosing access has set a size, so a
            // bare variable leaves the size at -1 and is not reported.
            if (variable.Address != null && _nCurrentSize >= 0)
            {
                if (variableExpr.Position.Position == _lPosition && variableExpr.Position.PositionOffset == _sPositionOffset)
                {
                    Offset = _nCurrentOffset;
                    Size = _nCurrentSize;
                    _bFound = true;
                    _stdTraverser.Abort = true;
                }
            }
            // Runs after the match check, so a matched variable's own relative offset is not added
            // to the reported offset.
            if (variable.DataLocation != null && variable.DataLocation.IsRelativ)
            {
                if (_nCurrentOffset < 0)
                {
                    _nCurrentOffset = 0;
                }
                _nCurrentOffset += variable.DataLocation.Offset;
                if (_nCurrentSize < 0)
                {
                    _nCurrentSize = variable.CompiledType.Size(_scope);
                }
            }
        }

        public override bool visit(IIndexAccessExpression indexaccess)
        {
            IExpression[] accesses = indexaccess.Accesses;
            int offset = 0;
            int size = 0;
            bool bOK = true;
            bool bSuccess;
            ICompiledType crt = indexaccess.Var.Type.DeRefType;
            if (crt.Class == TypeClass.ARRAY)
            {
                IArrayType art = crt as IArrayType;
                if (art != null)
                {
                    IArrayDimension[] dims = art.Dimensions;
                    ICompiledType bt = art.Base as ICompiledType;
                    if (bt == null)
                    {
                        return true;
                    }
                    int nBaseSize = bt.Size(_scope);
                    size = nBaseSize;
                    // Walks the dimensions from last to first, weighting each index by the size of
                    // everything below it. Example: element size 2, access [2, 3], last dimension
                    // lower bound 0 and Range 5, first dimension lower bound 1: i = 1 adds (3 - 0)
                    // * 2 = 6 and the stride becomes 10; i = 0 adds (2 - 1) * 10 = 10, giving
                    // offset 16 and size 2.
                    for (int i = dims.Length - 1; i >= 0; i--)
                    {
                        IExpression4 accs = accesses[i] as IExpression4;
                        if (accs == null)
                        {
                            return true;
                        }
                        // Cleared before each check and set again only after the dimension is
                        // fully computed, so any non-constant or unresolved index leaves bOK false
                        // and nothing is added.
                        bOK = false;
                        if (!accs.IsConstant(_scope, false))
                        {
                            break;
                        }
                        ILiteralValue lv = accs.Literal(_scope);
                        if (lv == null)
                        {
                            break;
                        }
                        int accessIndex = lv.GetInt(out bSuccess);
                        if (!bSuccess)
                        {
                            break;
                        }
                        int arrayLowerBorder = dims[i].LowerBorderInt(out bSuccess, _scope);
                        if (!bSuccess)
                        {
                            break;
                        }
                        int arrayRange = dims[i].Range(out bSuccess, _scope);
                        if (!bSuccess)
                        {
                            break;
                        }
                        offset += (accessIndex - arrayLowerBorder) * nBaseSize;
                        nBaseSize *= arrayRange;
                        bOK = true;
                    }
                }
            }
            // Also reached with offset and size 0 when the dereferenced type is not an array, so
            // the path then counts as known with size 0.
            if (bOK)
            {
                if (_nCurrentOffset < 0)
                {
                    _nCurrentOffset = 0;
                }
                _nCurrentOffset += offset;
                if (_nCurrentSize < 0)
                {
                    _nCurrentSize = size;
                }
            }
            // Visited here, after the offset has been added, so the indexed variable sees the
            // accumulated path.
            indexaccess.Var.AcceptVisitor(_stdTraverser);
            return true;
        }

        public override bool visitLValue(IExpression exprLValue)
        {
            // Discards the path gathered so far, so a later match starts again from unset values.
            _nCurrentOffset = -1;
            _nCurrentSize = -1;
            return false;
        }

        #endregion Published Methodes
    }
}
