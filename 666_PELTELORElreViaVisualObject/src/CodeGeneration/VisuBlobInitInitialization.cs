/*
 * Collects one structure initialization per visual element and groups them by type id and
 * structure type. For each group it declares one retained array holding an entry for every
 * element. The caller sets CurrentElementNumber before each AddBlobInitForCurrentElement call.
 * Once all elements are added, GetVariableDeclaration pads each group up to the total element
 * count and yields its declarations. BlobInitArrays and GenerateAssignment walk the same sorted
 * groups and use the same array naming, so the array names and the generated per-element calls
 * match the declarations. A separate case-insensitive set records type names the caller wants to
 * skip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Class for visuelements initialisation with value relevant for blob engine. See also ElreViacmpProjMgr.cpp BuildClassInitTable
    /// </summary>
    internal class VisuBlobInitInitialization
    {
        #region BlobInitInfo Class

        /// <summary>
        /// Dictionary key for one group. Equals and GetHashCode both use the id and the type
        /// string, so builders with the same TypeId and StructureType append into one shared
        /// BlobCode.
        /// </summary>
        private class BlobInitInfo : IComparable<BlobInitInfo>
        {
            private int _typeid;
            private string _stType;

            public BlobInitInfo(int type, string stType)
            {
                _typeid = type;
                _stType = stType;
            }

            public int TypeId
            {
                get { return _typeid; }
            }

            public string Type
            {
                get { return _stType; }
            }

            public override int GetHashCode()
            {
                return _typeid ^ _stType.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (!(obj is BlobInitInfo))
                {
                    return false;
                }
                BlobInitInfo o = (BlobInitInfo)obj;
                return _typeid == o._typeid && _stType == o._stType;
            }

            public int CompareTo(BlobInitInfo other)
            {
                if (other == null)
                {
                    return 1;
                }

                // Orders by the type name followed by the decimal id as a single string. So "A"
                // with id 12 ("A12") sorts before "A" with id 3 ("A3"). A null other sorts before
                // this one.
                return this.CompareString.CompareTo(other.CompareString);
            }

            private string CompareString
            {
                get
                {
                    return this._stType + this._typeid.ToString();
                }
            }
        }

        #endregion

        #region BlobCode Class

        /// <summary>
        /// Builds the array initializer for one group. Element numbers must be appended in rising
        /// order, because gaps are filled relative to the last appended number.
        /// </summary>
        private class BlobCode
        {
            private IArrayInitialization _result;
            private LanguageModelHelper _lmHelp;
            /// <summary>
            /// Starts at -1 so that appending element 0 first adds no padding.
            /// </summary>
            private int _iCurElemNr = -1;
            private List<IExpression> _inits = new List<IExpression>();

            public BlobCode(LanguageModelHelper lmHelp)
            {
                System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");
                _lmHelp = lmHelp;
            }

            /// <summary>
            /// Append initiaialization expression for element number iElemNr
            /// </summary>
            /// <param name="initExpr"></param>
            /// <param name="iElemNr"></param>
            public void Append(IExpression initExpr, int iElemNr)
            {
                System.Diagnostics.Debug.Assert(initExpr != null, "initExpr != null");

                // Example: the last element was 2 and iElemNr is 5, so 2 padding slots (elements 3
                // and 4) are added as one entry. If iElemNr is not above the last one, nothing is
                // padded and the expression is still appended.
                int iEmptyInits = iElemNr - _iCurElemNr - 1;
                if (iEmptyInits > 0)
                {
                    AppendEmptyInitializations(iEmptyInits);
                }
                _inits.Add(initExpr);
                _iCurElemNr = iElemNr;
            }

            private void AppendEmptyInitializations(int iCount)
            {
                IExpression noInits = _lmHelp.Builder.CreateStructureInitialisation(null, new List<IAssignmentExpression>());
                // One repeated-index entry covers iCount array slots, each with an empty structure
                // initialization, rather than adding iCount separate entries.
                _inits.Add(_lmHelp.Builder.CreateMultipleIndexInitialisation(null, _lmHelp.Builder.CreateLiteralExpression(null, iCount), noInits));
            }

            public void Finish(int iElemCount)
            {
                // Pads the tail so the initializer reaches iElemCount entries. Example: iElemCount
                // 10 with last element 6 adds 3 slots for elements 7 to 9. InitializationValue
                // stays null until this runs.
                int iEmptyInits = iElemCount - _iCurElemNr - 1;
                if (iEmptyInits > 0)
                {
                    AppendEmptyInitializations(iEmptyInits);
                }
                _result = _lmHelp.Builder.CreateArrayInitialisation(null, _inits);
            }

            public IArrayInitialization InitializationValue
            {
                get
                {
                    return _result;
                }
            }
        }
        #endregion

        #region Fields

        private CodeGenContext _context; //Embedded context

        /// <summary>
        /// Dictionary containing mapping of type ID and type to initialization part
        /// </summary>
        private Dictionary<BlobInitInfo, BlobCode> _dictBlobInit2Code = new Dictionary<BlobInitInfo, BlobCode>();
        /// <summary>
        /// Set from outside before each AddBlobInitForCurrentElement call; used as the array index
        /// for that element's entry.
        /// </summary>
        private int _iCurElemNr; // Current max element number
        /// <summary>
        /// Used as a set: only the keys matter and values are always null. Name comparison ignores
        /// case.
        /// </summary>
        private Dictionary<string, Object> _dictTypesToIgnore = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase); // Map of types to ignore for initalization

        #endregion

        #region c'tor

        internal VisuBlobInitInitialization(CodeGenContext context)
        {
            System.Diagnostics.Debug.Assert(context != null, "context != null");
            _context = context;
        }
        #endregion

        #region public interface

        internal int CurrentElementNumber
        {
            get { return _iCurElemNr; }
            set { _iCurElemNr = value; }
        }

        /// <summary>
        /// True until the first builder has been added through AddBlobInitForCurrentElement.
        /// </summary>
        internal bool Empty
        {
            get
            {
                return _dictBlobInit2Code.Count == 0;   
            }
        }

        /// <summary>
        /// Add blobinit for every element. VisuBlobInit is expected to have at least a member m_StaticPosition
        /// and a function ElementInfo.
        /// </summary>
        /// <param name="builder">For Blobinit</param>
        internal void AddBlobInitForOverlay(VisuOverlayBlobInitCodeBuilder builder)
        {
            // When the builder has no struct open, the member name is not used. The struct becomes
            // the builder's root with no members, and closing it sets ElementInitResult.
            builder.OpenStruct("m_StaticPosition");
            //no members in m_StaticPosition
            builder.CloseStruct();

            AddBlobInitForCurrentElement(builder);
        }

        /// <summary>
        /// Adds initialization expression built in builder
        /// </summary>
        /// <param name="builder"></param>
        internal void AddBlobInitForCurrentElement(VisuBlobInitCodeBuilder builder)
        {
            System.Diagnostics.Debug.Assert(builder != null, "builder != null");

            // The group key comes from the builder, so every element whose builder reports the
            // same id and structure type lands in one array.
            BlobInitInfo info = new BlobInitInfo(builder.TypeId, builder.StructureType);

            BlobCode bc;
            if (!_dictBlobInit2Code.TryGetValue(info, out bc))
            {
                bc = new BlobCode(_context.LMHelp);
                _dictBlobInit2Code.Add(info, bc);
            }
            System.Diagnostics.Debug.Assert(bc != null, "bc != null");
            // Indexes the entry by _iCurElemNr, so adding twice without changing it appends two
            // expressions at one number and shifts every later slot.
            bc.Append(builder.ElementInitResult, _iCurElemNr);
        }



        /// <summary>
        /// Derives declarations from its current state
        /// </summary>
        internal IEnumerable<VarInfo> GetVariableDeclaration()
        {
            // The array bound follows the flat element list. For example, 10 elements give
            // ARRAY[0..9] and padding up to 10 entries.
            int elemCount = _context.AllElementsFlat.Count;
            foreach (KeyValuePair<BlobInitInfo, BlobCode> p in SortedBlobInit2Code)
            {
                BlobCode bc = p.Value;
                // Finish runs lazily as each group is enumerated, so a group's InitializationValue
                // is set only after this enumerator has reached it.
                bc.Finish(elemCount);

                VarInfo info = VarInfo.Create(DeriveArrayName(p.Key.TypeId, p.Key.Type), String.Format("ARRAY[0..{0}] OF {1}", (elemCount - 1), p.Key.Type));
                info.AddAttribute(CompileAttributes.ATTRIBUTE_BLOBINITCONST);
                if (CompilerVersions.GE_V35_3_40)
                {
                    info.AddAttribute(CompileAttributes.ATTRIBUTE_BLOBINITCONST_ONLINECHANGESUPPORT);
                }
                //Not possible, storageplace const can not be used for initialization. Saving initialization expression in code is fine though -> init_on_onlchange:
                info.AddAttribute(CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE);
                // Declared as Retain, with the finished array initializer as its initial value.
                info.vartype = Operator.Retain;
                info.InitValueExpr = bc.InitializationValue;
                yield return info;
            }
        }

        /// <summary>
        /// Returns Blpb initialization values sorted lexicographically like in C++ grouplist
        /// </summary>
        private IEnumerable<KeyValuePair<BlobInitInfo, BlobCode>> SortedBlobInit2Code
        {
            get
            {
                // Copies and sorts on every read, so declarations, BlobInitArrays and
                // GenerateAssignment all see the groups in the same order.
                List<KeyValuePair<BlobInitInfo, BlobCode>> lstCodes = new List<KeyValuePair<BlobInitInfo, BlobCode>>(_dictBlobInit2Code);
                lstCodes.Sort((left, right) => left.Key.CompareTo(right.Key));
                return lstCodes;
            }
        }
        #endregion

        #region LanguageModel helper

        private LanguageModelHelper LMHelp
        {
            get
            {
                return _context.LMHelp;
            }
        }

        private ILanguageModelBuilder3 LMBuilder
        {
            get
            {
                return this.LMHelp.Builder;
            }
        }
        #endregion

        internal IEnumerable<Tuple<int/*TypeId*/, string/*Identifier*/>> BlobInitArrays
        {
            get
            {
                foreach (KeyValuePair<BlobInitInfo, BlobCode> p in SortedBlobInit2Code)
                {
                    // Pairs each group's type id with the same array name that
                    // GetVariableDeclaration declares.
                    yield return new Tuple<int, string>(p.Key.TypeId, DeriveArrayName(p.Key.TypeId, p.Key.Type));
                }
            }
        }

        /// <summary>
        /// Builds one statement per group for the element at loopVar: it sets dwParam1 to the type
        /// id, sets dwParam2 to the address of that element's slot in the group's array, then calls
        /// ElementInfo with the address of elemInfoVar. The iRequestedInfo assignment does not
        /// depend on the group and is returned separately through invariantStmt, so the caller
        /// decides where to place it. Every use takes a fresh Duplicate of the passed expressions
        /// instead of reusing one node.
        /// </summary>
        internal IStatement GenerateAssignment(IExpression itfArray, IExpression loopVar, IExpression elemInfoVar, int iLoopOffset, out IStatement invariantStmt)
        {
            ISequenceStatement stmt = _context.LMHelp.CreateSequenceStatement();

            //pInfo->iRequestedInfo = AssignInitValues;
            IExpression expression = this.LMBuilder.CreateCompoAccessExpression(null, this.LMHelp.Duplicate(elemInfoVar), this.LMHelp.CreateVarExpr("iRequestedInfo"));
            invariantStmt = this.LMBuilder.CreateAssignmentStatement(null, expression, this.LMHelp.CreateObjectExpression(_context.Identifiers.ElementInfoIdentifiers.AssignInitValues));
            foreach (KeyValuePair<BlobInitInfo, BlobCode> p in SortedBlobInit2Code)
            {
                BlobInitInfo key = p.Key;
                // pInfo->dwParam1 = typeID;
                IExpression expr = this.LMBuilder.CreateCompoAccessExpression(null, this.LMHelp.Duplicate(elemInfoVar), this.LMHelp.CreateVarExpr("dwParam1"));
                IStatement addressAssignStmnt = this.LMBuilder.CreateAssignmentStatement(null, expr, this.LMBuilder.CreateLiteralExpression(null, key.TypeId));
                stmt.AddStatement(addressAssignStmnt);
                // pInfo->dwParam2 = &__blobinit_<TypeId>[__VisuElm_nElemCount];
                IExpression expr6 = this.LMBuilder.CreateCompoAccessExpression(null, this.LMHelp.Duplicate(elemInfoVar), this.LMHelp.CreateVarExpr("dwParam2"));
                IExpression source = this.LMBuilder.CreateIndexAccessExpression(null, this.LMHelp.CreateVarExpr(DeriveArrayName(key.TypeId, key.Type)), this.LMHelp.Duplicate(loopVar));
                var g = this.LMHelp.CreateAddressAssignStatment(expr6, source, false);
                stmt.AddStatement(g);
                // VisuElement::pVisuElements[__VisuElm_nElemCount + VisuElement::nRefOffset]->ElementInfo(pInfo);
                IExpression expression6;
                // The element interface index is loopVar plus iLoopOffset. For example, an offset
                // of 3 yields loopVar + 3, and an offset of 0 uses loopVar alone.
                if (iLoopOffset == 0)
                {
                    expression6 = this.LMHelp.Duplicate(loopVar);
                }
                else
                {
                    expression6 = this.LMBuilder.CreateOperatorExpression(null, PELTELOR.ElreVia.Core.LanguageModel.Operator.Plus, this.LMHelp.Duplicate(loopVar), this.LMBuilder.CreateLiteralExpression(null, iLoopOffset));
                }
                IExpression i = this.LMBuilder.CreateIndexAccessExpression(null, this.LMHelp.Duplicate(itfArray), expression6);
                IExpression expression9 = this.LMBuilder.CreateOperatorExpression(null, PELTELOR.ElreVia.Core.LanguageModel.Operator.AddressOf, this.LMHelp.Duplicate(elemInfoVar));
                stmt.AddStatement(this.LMHelp.CreateMethodCallStatement(i, "ElementInfo", expression9));
            }
            return stmt;
        }

        internal void AddIgnoreType(string stType)
        {
            if (stType == null)
            {
                throw new ArgumentNullException("stType");
            }

            // Indexer assignment, so adding a name twice does not throw.
            _dictTypesToIgnore[stType] = null;
        }

        internal bool IsToIgnore(string stType)
        {
            if (stType == null)
            {
                throw new ArgumentNullException("stType");
            }

            return _dictTypesToIgnore.ContainsKey(stType);
        }


        internal void RemoveIgnoreType(string stType)
        {
            if (stType == null)
            {
                throw new ArgumentNullException("stType");
            }

            // Removing a name that was never added does nothing.
            _dictTypesToIgnore.Remove(stType);
        }

        private string DeriveArrayName(int typeId, string stType)
        {
            // Dots become underscores. For example, id 7 with type "Lib.Rect" yields
            // "__blobinit_7_Lib_Rect".
            return String.Format("__blobinit_{0}_{1}", typeId, stType.Replace('.', '_'));
        }
    }
}
