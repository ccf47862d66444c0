/*
 * Builds a tree of PLC variables and their types from a flat list of browsed symbols whose names
 * are paths of component and index expressions. Build parses each symbol name, and
 * EvaluateExpression walks the expressions through TempTypeTable, which caches one type per path.
 * StructureTypeExprAdapter and ArrayTypeExprAdapter then add members, array dimensions and leaf
 * types to those cached types. The members of the struct cached under the implicit root path
 * become the top-level variables. TypesMerger then folds structs with equal layouts into one, and
 * an optional previous browse keeps generated type names stable and sets how they are ordered.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse;
using System.Diagnostics;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;
using IArrayType = PELTELOR.ElreVia.DataSourcesObject.Provider.IArrayType;
using IVariable = PELTELOR.ElreVia.DataSourcesObject.Provider.IVariable;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
    /// <summary>
    /// All work happens in the constructor; problems with names or evaluation are collected per
    /// symbol in Errors instead of stopping the build.
    /// </summary>
    public class PlcHandlerDataModelBuilder
    {
        /// <summary>
        /// Symbols whose own type is an array or pointer are skipped; array types arise only from
        /// index expressions in the names of other symbols.
        /// </summary>
        private const IecVarAccessTypeClassFlags IGNORED_TYPEFLAGS = IecVarAccessTypeClassFlags.Array | IecVarAccessTypeClassFlags.Pointer;
        /// <summary>
        /// Shared first element of every type path; the struct cached for it is the root whose
        /// members become top-level variables. TryResolveExistingType compares against this
        /// instance, so the same object must be used everywhere. It may use the const declared
        /// below because consts are inlined at compile time.
        /// </summary>
        private static readonly PlcHandlerHelpExpressionCompo IMPLCIT_TOPLEVEL_EXPR =
            new PlcHandlerHelpExpressionCompo(new PlcHandlerItemToken(IMPLICT_TOPLEVEL_TYPE, PlcHandlerItemTokenType.Identifier));
        private const string IMPLICT_TOPLEVEL_TYPE = "@@@IMPLICIT_TOPLEVEL@@@";

        /// <summary>
        /// Pattern for generated struct names; {0} is filled with a counter, e.g. GeneratedType_4.
        /// </summary>
        internal const string GENERATED_TYPEPATTERN = "GeneratedType_{0}";
        /// <summary>
        /// Same pattern with the number captured as group 1; it is not anchored, so it also matches
        /// names that merely contain GeneratedType_ followed by digits.
        /// </summary>
        internal static readonly Regex REGEX_GENERATED_TYPENAME =
            new Regex(GENERATED_TYPEPATTERN.Replace("{0}", @"(\d+)"));

        /// <summary>
        /// One entry per problem, tagged with the symbol it came from.
        /// </summary>
        private readonly List<PlcHandlerDataModelBuildError> _messages = new List<PlcHandlerDataModelBuildError>();
        private readonly List<PlcHandlerVariable> _toplevelVars = new List<PlcHandlerVariable>();
        /// <summary>
        /// Caches types per expression path for this build and hands out names for new structs.
        /// </summary>
        private readonly TempTypeTable _typeTable;
        /// <summary>
        /// Optional; null means there is no earlier browse to stay compatible with.
        /// </summary>
        private readonly LastBrowseInfo _optLastBrowseResult;


        /// <summary>
        /// Runs the whole build at once, so Errors and ToplevelVariables are final when the
        /// constructor returns. The type table receives the previous variables and types, if any,
        /// so it can reuse their generated names.
        /// </summary>
        public PlcHandlerDataModelBuilder(IecVarAccessBrowsingSymbolInfo[] symbols, LastBrowseInfo optLastBrowseResult)
        {
            _typeTable = new TempTypeTable(optLastBrowseResult?.VarsAndTypes);
            _optLastBrowseResult = optLastBrowseResult;
            Build(symbols);
        }

        /// <summary>
        /// Without a previous browse everything counts as supported; otherwise the previous
        /// result's info is passed through as it is and may be null.
        /// </summary>
        public CompatibilityBrowseInfo CompatibilityBrowseInfo
        {
            get
            {
                if (_optLastBrowseResult == null)
                {
                    return CompatibilityBrowseInfo.CreateForFullSupport();
                }
                else
                {
                    return _optLastBrowseResult.OptCompatibilityInfo;
                }
            } 
        }

        public IEnumerable<PlcHandlerVariable> ToplevelVariables
        {
            get { return _toplevelVars; }
        }

        public IEnumerable<PlcHandlerDataModelBuildError> Errors
        {
            get { return _messages; }
        }

        /// <summary>
        /// Symbol order matters: an explicit user-defined struct name only sticks if its symbol
        /// comes before any symbol whose path passes through it, and generated numbers are handed
        /// out in symbol order.
        /// </summary>
        private void Build(IecVarAccessBrowsingSymbolInfo[] symbols)
        {
            foreach (IecVarAccessBrowsingSymbolInfo symbol in symbols)
            {
                if ((symbol.TypeFlags & IGNORED_TYPEFLAGS) != 0)
                    continue;

                // User-defined symbols without a usable type name (empty or DATA) are dropped
                // entirely, not treated as plain structs.
                if (IsUserdefSymbol(symbol) && !IsAcceptedUserdefSymbol(symbol))
                    continue;

                if (symbol.Type == IecVarAccessBrowsingTypes.Void)
                    continue;

                // The name is scanned and parsed into a sequence of component and index
                // expressions.
                PlcHandlerExpressionParser parser = new PlcHandlerExpressionParser(new PlcHandlerItemScanner(symbol.Name));
                parser.Parse();
                // Evaluation only runs on a clean parse; errors from either stage are recorded
                // against the symbol and the loop goes on with the next one. Changes
                // EvaluateExpression made before it failed stay in the type table.
                if (parser.Messages.Count() == 0)
                {
                    List<string> errors = new List<string>();
                    EvaluateExpression(parser.Result, symbol, errors);
                    if (errors.Count > 0)
                    {
                        AddErrors(symbol, errors);
                    }
                }
                else
                {
                    AddErrors(symbol, parser.Messages);
                }
            }

            // Merging must follow DeriveToplevelVariables, because TypesMerger finds structs by
            // walking from the top-level variables.
            DeriveToplevelVariables();
            TypesMerger merger = new TypesMerger(this);
            merger.MergeTypes();
        }

        /// <summary>
        /// The root path gets a type as soon as any symbol's first expression has been looked up;
        /// otherwise the list stays empty. The type cached there is cast to a struct.
        /// </summary>
        private void DeriveToplevelVariables()
        {
            PlcHandlerType rootType;
            if (_typeTable.TryGetType(new[] { IMPLCIT_TOPLEVEL_EXPR }, out rootType))
            {
               PlcHandlerStructureType rootCompo = (PlcHandlerStructureType)rootType;
                foreach (PlcHandlerVariable variable in rootCompo.Components)
                {
                    _toplevelVars.Add(variable);
                }
            }
        }

        private void AddErrors(IecVarAccessBrowsingSymbolInfo symbol, IEnumerable<string> errors)
        {
            foreach (string error in errors)
            {
                _messages.Add(new PlcHandlerDataModelBuildError(symbol, error));
            }
        }

        private bool IsUserdefSymbol(IecVarAccessBrowsingSymbolInfo symbol)
        {
            return (symbol.TypeFlags & IecVarAccessTypeClassFlags.UserDef) == IecVarAccessTypeClassFlags.UserDef;
        }

        /// <summary>
        /// Requires the UserDef flag, a non-empty type name and a name other than DATA.
        /// </summary>
        private bool IsAcceptedUserdefSymbol(IecVarAccessBrowsingSymbolInfo symbol)
        {
            if (!IsUserdefSymbol(symbol))
                return false;
            return !String.IsNullOrEmpty(symbol.TypeName) && symbol.TypeName != "DATA";
        }

        /// <summary>
        /// Walks one symbol's expressions, with toplevelExpr holding the path that leads to the
        /// current one. Each step fetches or creates the type at that path, types the previous
        /// expression's member or element with it, and then registers the current expression in it.
        /// After the loop the last expression gets the symbol's scalar type. E.g. for a.b: the root
        /// struct gets member a, the struct at path a becomes a's type and gets member b, and b
        /// gets the scalar type.
        /// </summary>
        private void EvaluateExpression(IEnumerable<PlcHandlerHelpExpression> subExprs, IecVarAccessBrowsingSymbolInfo symbol, ICollection<string> errors)
        {
            // Every path starts at the implicit root; the list grows in place, which works because
            // ExpressionKey copies it.
            List<PlcHandlerHelpExpression> toplevelExpr = new List<PlcHandlerHelpExpression>() { IMPLCIT_TOPLEVEL_EXPR };
            // A user-defined symbol only names the struct at its full path and adds no member to
            // its parent; that member appears once another symbol's path runs through it.
            if (IsAcceptedUserdefSymbol(symbol))
            {
                _typeTable.AssureExplicitStructType(toplevelExpr.Concat(subExprs), symbol.TypeName);
                return;
            }

            ITypeExpressionAdapter adapter = null;
            PlcHandlerType parentType = null;
            PlcHandlerHelpExpression parentExpr = null;
            foreach (PlcHandlerHelpExpression currentExpr in subExprs)
            {
                // Type at the path before currentExpr: a struct if currentExpr is a component, an
                // array if it is an index. It is cached, so later symbols sharing the path reuse
                // it.
                parentType = _typeTable.GetType(toplevelExpr, currentExpr, errors);
                if (parentType == null)
                {
                    return;
                }

                // Skipped on the first step, because the root has no parent member to type. The
                // parent member gets ReadWrite, except when currentExpr is the final expression
                // and an index; then the member is the array holding the leaf and takes the
                // symbol's own access.
                if (adapter != null && parentType != null)
                {
                    if (!adapter.AdaptType(parentExpr, parentType, (IsLastArrayAccessExpr(currentExpr, subExprs) ? symbol.Access : IecVarAccessAccessType.ReadWrite), errors))
                    {
                        return;
                    }
                }

                // Only structs and arrays can take further expressions; any other type ends
                // evaluation with an error.
                adapter = GetTypeAdapter(parentType, errors);
                if (adapter == null)
                    return;
                if (!adapter.Adapt(currentExpr, errors))
                {
                    return;
                }

                toplevelExpr.Add(currentExpr);
                parentExpr = currentExpr;
            }

            // The leaf expression gets the scalar type built from the symbol's browse type and
            // size, together with the symbol's access.
            adapter.AdaptType(parentExpr, ScalarType(symbol.Type, symbol.Size, errors), symbol.Access, errors);
        }

        /// <summary>
        /// Reference comparison with the last element, so it holds only for the final expression
        /// itself.
        /// </summary>
        private bool IsLastArrayAccessExpr(PlcHandlerHelpExpression expr, IEnumerable<PlcHandlerHelpExpression> allExprs)
        {
            return (expr == allExprs.Last() && expr is PlcHandlerHelpExpressionIndex);
        }

        private ITypeExpressionAdapter GetTypeAdapter(PlcHandlerType type, ICollection<string> errors)
        {
            PlcHandlerStructureType structType = type as PlcHandlerStructureType;
            if (structType != null)
            {
                return new StructureTypeExprAdapter(structType);
            }

            PlcHandlerArrayType arrType = type as PlcHandlerArrayType;
            if (arrType != null)
            {
                return new ArrayTypeExprAdapter(arrType);
            }

            errors.Add(ErrorMessages.UnexpectedType + type.GetType().Name);
            return null;
        }

        /// <summary>
        /// Strings keep the byte size from the browse info, and other mapped classes become plain
        /// scalars. An unmapped browse type is recorded as an error but still yields an Unknown
        /// scalar, so the leaf gets a type.
        /// </summary>
        private static PlcHandlerType ScalarType(IecVarAccessBrowsingTypes type, uint typeSize, ICollection<string> errors)
        {
            TypeClass typeClass;
            if (PlcHandlerTypeMapping.TryGetValue(type, out typeClass))
            {
                if (typeClass == TypeClass.String)
                {
                    return new PlcHandlerFixedSizeStringType(false, typeSize);
                }
                else if (typeClass == TypeClass.WString)
                {
                    return new PlcHandlerFixedSizeStringType(true, typeSize);
                }
                else
                {
                    return new PlcHandlerScalarType(typeClass);
                }
            }

            errors.Add(ErrorMessages.UnexpectedType + type.ToString());
            return new PlcHandlerScalarType(TypeClass.Unknown);
        }

        /// <summary>
        /// Any value other than the four listed becomes Void.
        /// </summary>
        private static BrowseAccess MapAccessType(IecVarAccessAccessType accessType)
        {
            switch (accessType)
            {
                case IecVarAccessAccessType.None:
                    return BrowseAccess.None;
                case IecVarAccessAccessType.Read:
                    return BrowseAccess.Read;
                case IecVarAccessAccessType.Write:
                    return BrowseAccess.Write;
                case IecVarAccessAccessType.ReadWrite:
                    return BrowseAccess.ReadWrite;
                default:
                    return BrowseAccess.Void;
            }
        }

        /// <summary>
        /// Finds the struct types reachable from the top-level variables, maps each struct that is
        /// not explicitly named onto a struct of the same layout, and rewrites references. The
        /// constructor already collects the types, so it must run after the top-level variables are
        /// set.
        /// </summary>
        private class TypesMerger
        {
            private PlcHandlerDataModelBuilder _builder;
            /// <summary>
            /// Lookup of all reachable structs by name, ignoring case.
            /// </summary>
            private Dictionary<string, PlcHandlerStructureType> _name2StructType = new Dictionary<string, PlcHandlerStructureType>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Maps a merged-away struct name to the name of the struct that replaces it.
            /// </summary>
            private Dictionary<string, string> _dictReplacements = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            internal TypesMerger(PlcHandlerDataModelBuilder builder)
            {
                _builder = builder;
                DeriveAllStructuredTypes();
            }

            /// <summary>
            /// Sort order: more components first. Among equal counts, generated names come before
            /// others. Two generated names go by descending number when numeric sorting applies;
            /// everything else goes by descending name, ignoring case. E.g. GeneratedType_10 sorts
            /// before GeneratedType_2 numerically, while the name comparison would put
            /// GeneratedType_2 first.
            /// </summary>
            private List<PlcHandlerStructureType> GetWorkingList()
            {
                List<PlcHandlerStructureType> list = new List<PlcHandlerStructureType>(_name2StructType.Values);
                list.Sort((PlcHandlerStructureType left, PlcHandlerStructureType right) =>
                 {
                     if (left.ComponentCount != right.ComponentCount)
                     {
                         return right.ComponentCount - left.ComponentCount;
                     }
                     // mright holds the match for left and mleft the one for right; the returns
                     // below are written for that swap.
                     Match mright = REGEX_GENERATED_TYPENAME.Match(left.Name);
                     Match mleft = REGEX_GENERATED_TYPENAME.Match(right.Name);
                     if (mright.Success != mleft.Success)    // one should be compared first
                     {
                         if (mright.Success)
                             return -1;
                         return 1;
                     }
                     if (mright.Success)    // both are generated, compare by their number (incremented = younger)
                     {
                         // Numeric order applies when there is no previous browse, or when its
                         // compatibility info is present and allows it; otherwise the name
                         // comparison below decides.
                         if (_builder._optLastBrowseResult == null || (_builder._optLastBrowseResult.OptCompatibilityInfo != null && _builder._optLastBrowseResult.OptCompatibilityInfo.SupportsNumericallySortedGeneratedTypes))
                         {
                             int typenbright;
                             int typenbleft;
                             if (Int32.TryParse(mright.Groups[1].Value, out typenbright) &&
                                   Int32.TryParse(mleft.Groups[1].Value, out typenbleft))
                             {
                                 // This is right's number minus left's, so higher numbers sort
                                 // first.
                                 return typenbleft - typenbright;
                             }
                         }
                     }
                     return String.Compare(right.Name, left.Name, true);
                 });

                return list;
            }

            /// <summary>
            /// Walks the list from its end, so each group of equal component count is visited
            /// starting with the non-generated names and then the generated ones with the lowest
            /// numbers. Each current type absorbs similar, not explicitly created types that lie
            /// earlier in the list; those are mapped to it and removed.
            /// </summary>
            internal void MergeTypes()
            {
                List<PlcHandlerStructureType> list = GetWorkingList();
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    PlcHandlerStructureType curType = list[i];
                    for (int j = i - 1; j >= 0; j--)    // the similar list is usually small (with proposed sorting)
                    {
                        PlcHandlerStructureType otherType = list[j];
                        if (otherType.ComponentCount != curType.ComponentCount)    // we can break here because list is sorted by number of components
                            break;

                        // Explicitly named structs are never merged away, though they can absorb
                        // generated ones as curType. A removed type is never visited again, so
                        // replacements never form chains.
                        if (!_builder._typeTable.ExplictlyCreatedTypeNames.Contains(otherType.Name) && AreStructTypesSimilar(curType, otherType))
                        {
                            _dictReplacements.Add(otherType.Name, curType.Name);
                            list.RemoveAt(j);
                            // The removed entry lay before i, so curType shifts one slot down and
                            // i must follow. E.g. with i=5 and j=3 removed, curType sits at 4, and
                            // the outer decrement then moves on to the entry now at 3.
                            i--;
                        }
                    }
                }

                // The model is only rewritten when some merge happened.
                if (_dictReplacements.Count > 0)
                {
                    StructuredTypesReplacer replacer = new StructuredTypesReplacer(this);
                    replacer.Execute(_builder.ToplevelVariables);
                }
            }

            /// <summary>
            /// Visits every type reference under the top-level variables and points references to
            /// merged-away structs at their replacement.
            /// </summary>
            private class StructuredTypesReplacer : ITypeReferenceTraversalClient
            {
                private TypesMerger _parent;

                internal StructuredTypesReplacer(TypesMerger parent)
                {
                    _parent = parent;
                }

                internal void Execute(IEnumerable<PlcHandlerVariable> vars)
                {
                    TypeReferenceTraverser t = new TypeReferenceTraverser(this);
                    t.Traverse(vars);
                }

                void ITypeReferenceTraversalClient.TypeReferenceDiscovered(ITypeReference typeRef)
                {
                    PlcHandlerStructureType type = typeRef.ReferencedType as PlcHandlerStructureType;
                    if (type != null)
                    {
                        string replacement;
                        if (_parent._dictReplacements.TryGetValue(type.Name, out replacement))
                        {
                            PlcHandlerStructureType replaceType;
                            // The replacement name was taken from a struct in the same dictionary,
                            // so the lookup is expected to succeed.
                            System.Diagnostics.Trace.Assert(_parent._name2StructType.TryGetValue(replacement, out replaceType), "_parent._name2StructType.TryGetValue(replacement, out replaceType)");                            typeRef.ReplaceType(replaceType);
                        }
                    }
                }
            }

            /// <summary>
            /// Layouts match when the components agree position by position, in name (ignoring
            /// case) and in type. Order matters, so the same members in a different order do not
            /// match.
            /// </summary>
            private bool AreStructTypesSimilar(PlcHandlerStructureType cur, PlcHandlerStructureType other)
            {
                if (cur.ComponentCount != other.ComponentCount)
                    return false;

                for (int il = 0; il < cur.ComponentCount; il++)   // lists must have same length 
                {
                    PlcHandlerVariable leftComponent = cur.Components.ElementAt(il);
                    PlcHandlerVariable rightComponent = other.Components.ElementAt(il);
                    if (!leftComponent.Name.Equals(rightComponent.Name, StringComparison.OrdinalIgnoreCase))    // same name?
                        return false;

                    if (!AreTypesSimilar(leftComponent.Type, rightComponent.Type))          // same type?
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Compares type class first, then recurses for structs and arrays and checks byte size
            /// for strings; all other scalars of one class count as equal.
            /// </summary>
            private bool AreTypesSimilar(IDataType cur, IDataType other)
            {
                PlcHandlerType curType = cur as PlcHandlerType;
                PlcHandlerType otherType = other as PlcHandlerType;

                if (curType.Class != otherType.Class)
                    return false;

                if (curType.Class == TypeClass.Structured)
                    return AreStructTypesSimilar((PlcHandlerStructureType)cur, (PlcHandlerStructureType)other);
                if (curType.Class == TypeClass.Array)
                    return AreArrayTypesSimilar((PlcHandlerArrayType)cur, (PlcHandlerArrayType)other);
                if (IsString(curType.Class) && IsString(otherType.Class))
                    return AreStringTypesSimilar((PlcHandlerFixedSizeStringType)cur, (PlcHandlerFixedSizeStringType)other);

                return true;    // Types are equal since Type is scalar (typeclass equal) or unknown
            }

            private bool AreStringTypesSimilar(PlcHandlerFixedSizeStringType cur, PlcHandlerFixedSizeStringType other)
            {
                if (cur.Class != other.Class)
                    return false;

                if (cur.ByteSize != other.ByteSize)
                    return false;

                return true;
            }

            /// <summary>
            /// Requires the same rank, the same lower and upper bound in each dimension, and
            /// similar element types.
            /// </summary>
            private bool AreArrayTypesSimilar(PlcHandlerArrayType cur, PlcHandlerArrayType other)
            {
                if (cur.Dimensions.Count != other.Dimensions.Count)
                    return false;

                for (int iDim = 0; iDim < cur.Dimensions.Count; iDim++)
                {
                    PlcHandlerArrayDimension leftDim = cur.Dimensions.ElementAt(iDim);
                    PlcHandlerArrayDimension rightDim = other.Dimensions.ElementAt(iDim);
                    if (leftDim.LowerBound != rightDim.LowerBound)
                        return false;
                    if (leftDim.UpperBound != rightDim.UpperBound)
                        return false;
                }

                if (!AreTypesSimilar(cur.BaseType, other.BaseType))
                    return false;

                return true;
            }

            /// <summary>
            /// StructuredTypesFinder collects the struct types reachable from the top-level
            /// variables, and each is indexed by its name.
            /// </summary>
            private void DeriveAllStructuredTypes()
            {      
                StructuredTypesFinder finder = new StructuredTypesFinder();
                finder.Search(_builder.ToplevelVariables);
                foreach (PlcHandlerStructureType ty in finder.Types)
                {
                    _name2StructType.Add(ty.Name, ty);
                }
            }

            private bool IsString(TypeClass tc)
            {
                return tc == TypeClass.String || tc == TypeClass.WString;
            }
        }

        /// <summary>
        /// Maps each expression path to the struct or array found there and picks names for new
        /// structs. It reuses names from the previous browse where possible and otherwise generates
        /// numbers that avoid the previous browse's numbers.
        /// </summary>
        private class TempTypeTable
        {
            /// <summary>
            /// Last generated number; the first fresh name gets 1 or the next number above it that
            /// is not locked.
            /// </summary>
            private int _typeNameCounter = 0;
            private readonly Dictionary<ExpressionKey, PlcHandlerType> _types = new Dictionary<ExpressionKey, PlcHandlerType>();
            private readonly IVariablesAndDataTypes _optLastBrowseInfo;
            /// <summary>
            /// Numbers in the generated names of the previous browse's types; fresh names skip them
            /// so they cannot clash with reused old names.
            /// </summary>
            private readonly HashSet<int> _lockedTypeNumbers = new HashSet<int>();
            /// <summary>
            /// Numbers of generated names already assigned in this build, so an old generated name
            /// is reused for at most one path.
            /// </summary>
            private readonly HashSet<int> _alreadyUsedTypeNumbers = new HashSet<int>();
            /// <summary>
            /// Names taken from user-defined symbols; the merger never replaces these.
            /// </summary>
            private readonly HashSet<string> _explictlyCreatedStructs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            internal TempTypeTable(IVariablesAndDataTypes optLastBrowseInfo)
            {
                _optLastBrowseInfo = optLastBrowseInfo;
                if (_optLastBrowseInfo != null)
                    FillLockedTypeNumbers(_optLastBrowseInfo);
            }

            internal HashSet<string> ExplictlyCreatedTypeNames
            {
                get { return _explictlyCreatedStructs; }
            }

            private void FillLockedTypeNumbers(IVariablesAndDataTypes lastBrowseInfo)
            {
                foreach (IDataType type in lastBrowseInfo.DataTypes)
                {
                    int typeNb;
                    if (TryExtractTypeNumber(type.Name, out typeNb))
                    {
                        _lockedTypeNumbers.Add(typeNb);
                    }
                }
            }

            /// <summary>
            /// E.g. GeneratedType_12 gives 12; a name without the pattern, or with digits beyond
            /// the Int32 range, gives false and -1.
            /// </summary>
            private static bool TryExtractTypeNumber(string typeName, out int number)
            {
                Match m = REGEX_GENERATED_TYPENAME.Match(typeName);
                if (m.Success && m.Groups.Count >= 2 && Int32.TryParse(m.Groups[1].Value, out number))
                {
                    return true;
                }

                number = -1;
                return false;
            }

            /// <summary>
            /// Returns the cached type for the path preExprs, or creates one whose kind follows
            /// curExpr, because curExpr is what will be applied to it. Other expression kinds add
            /// an error and return null, and nothing is cached then.
            /// </summary>
            internal PlcHandlerType GetType(IEnumerable<PlcHandlerHelpExpression> preExprs, PlcHandlerHelpExpression curExpr, ICollection<string> errors)
            {
                PlcHandlerType result;
                if (!_types.TryGetValue(new ExpressionKey(preExprs), out result))
                {
                    if (curExpr is PlcHandlerHelpExpressionCompo)
                    {
                        // The name is chosen before the struct is built, and its number is marked
                        // as used right away.
                        string typeName = GetNextStructureTypeName(preExprs);
                        AddUsedTypeName(typeName);
                        result = new PlcHandlerStructureType(typeName);
                    }
                    else if (curExpr is PlcHandlerHelpExpressionIndex)
                    {
                        result = new PlcHandlerArrayType();
                    }
                    else
                    {
                        errors.Add(ErrorMessages.UnexpectedTokenType + curExpr.GetType().Name);
                        return null;
                    }

                    _types.Add(new ExpressionKey(preExprs), result);
                }

                return result;
            }

            /// <summary>
            /// Only the first claim on a path takes effect; if the path already holds a type,
            /// whether generated or named, nothing changes and the name is not recorded as
            /// explicit.
            /// </summary>
            internal void AssureExplicitStructType(IEnumerable<PlcHandlerHelpExpression> expr, string typeName)
            {
                PlcHandlerType result;
                if (!_types.TryGetValue(new ExpressionKey(expr), out result))
                {
                    _types.Add(new ExpressionKey(expr), new PlcHandlerStructureType(typeName));
                    _explictlyCreatedStructs.Add(typeName);
                    AddUsedTypeName(typeName);
                }
            }

            private void AddUsedTypeName(string typeName)
            {
                int typeNb;
                if (TryExtractTypeNumber(typeName, out typeNb))
                {
                    _alreadyUsedTypeNumbers.Add(typeNb);
                }
            }

            internal bool TryGetType(IEnumerable<PlcHandlerHelpExpression> preExprs, out PlcHandlerType type)
            {
                return _types.TryGetValue(new ExpressionKey(preExprs), out type);
            }

            /// <summary>
            /// Reuses the name of the type at the same path in the previous browse, unless it is a
            /// generated name whose number this build already gave out. E.g. if two paths both had
            /// GeneratedType_5 before, the first keeps it and the second gets a fresh number. Fresh
            /// numbers skip locked ones: with {1,3} locked, the first is GeneratedType_2 and the
            /// next GeneratedType_4.
            /// </summary>
            private string GetNextStructureTypeName(IEnumerable<PlcHandlerHelpExpression> preExprs)
            {
                IDataType resolvedType = TryResolveExistingType(preExprs);

                if (resolvedType != null)
                {
                    int typeNumber;
                    if (!TryExtractTypeNumber(resolvedType.Name, out typeNumber) || !_alreadyUsedTypeNumbers.Contains(typeNumber))
                        return resolvedType.Name;
                }

                do
                {
                    _typeNameCounter++;
                } while (_lockedTypeNumbers.Contains(_typeNameCounter));

                return String.Format(GENERATED_TYPEPATTERN, _typeNameCounter);
            }

            
            /// <summary>
            /// Follows the path through the previous browse's model: the first component picks a
            /// top-level variable, further components pick members, and indices step into the
            /// array's element type. Any step that does not fit gives null, and so does a path
            /// holding only the root.
            /// </summary>
            private IDataType TryResolveExistingType(IEnumerable<PlcHandlerHelpExpression> preExprs)
            {
                if (_optLastBrowseInfo == null)
                    return null;

                IDataType currType = null;
                bool first = true;
                foreach (PlcHandlerHelpExpression expr in preExprs)
                {
                    // The root marker has no counterpart in the old model.
                    if (expr == IMPLCIT_TOPLEVEL_EXPR)
                        continue;

                    if (first)
                    {
                        PlcHandlerHelpExpressionCompo compo = expr as PlcHandlerHelpExpressionCompo;
                        currType = FindToplevelType(compo);
                        first = false;
                        continue;
                    }

                    if (currType == null)
                        return null;

                    PlcHandlerHelpExpressionCompo compo2 = expr as PlcHandlerHelpExpressionCompo;
                    PlcHandlerHelpExpressionIndex index = expr as PlcHandlerHelpExpressionIndex;
                    if (compo2 != null)
                    {
                        IStructuredType structType = currType as IStructuredType;
                        if (structType == null)
                            return null;
                        currType = FindCompoType(compo2, structType);
                    }
                    else if (index != null)
                    {
                        IArrayType arrayType = currType as IArrayType;
                        if (arrayType == null)
                            return null;
                        currType = arrayType.Base;
                    }
                }
                return currType;
            }

            /// <summary>
            /// Matching ignores case, and the first match wins.
            /// </summary>
            private IDataType FindToplevelType(PlcHandlerHelpExpressionCompo compo)
            {
                foreach (IVariable var in _optLastBrowseInfo.ToplevelVariables)
                {
                    if (compo.Component.Equals(var.Name, StringComparison.OrdinalIgnoreCase))
                        return var.Type;
                }
                return null;
            }

            /// <summary>
            /// Matching ignores case, and the first match wins.
            /// </summary>
            private IDataType FindCompoType(PlcHandlerHelpExpressionCompo compo, IStructuredType structType)
            {
                foreach (IVariable var in structType.Members)
                {
                    if (var.Name.Equals(compo.Component, StringComparison.OrdinalIgnoreCase))
                        return var.Type;
                }

                return null;
            }

            /// <summary>
            /// Dictionary key for a path of expressions. Array index values are ignored, so a[1]
            /// and a[7] share one entry and therefore one element type.
            /// </summary>
            private class ExpressionKey
            {
                private readonly IEnumerable<PlcHandlerHelpExpression> _exprs;

                internal ExpressionKey(IEnumerable<PlcHandlerHelpExpression> expressions)
                {
                    // Copies the sequence, so later additions to the caller's path list do not
                    // change a stored key.
                    _exprs = new List<PlcHandlerHelpExpression>(expressions);
                }

                /// <summary>
                /// XOR of each expression's kind and, for components, its lower-case name. XOR
                /// ignores order, so a.b and b.a hash alike and Equals tells them apart.
                /// </summary>
                public override int GetHashCode()
                {
                    int nResult = 17;
                    foreach (PlcHandlerHelpExpression expr in _exprs)
                    {
                        nResult = nResult ^ expr.GetType().GetHashCode();
                        PlcHandlerHelpExpressionCompo compo = expr as PlcHandlerHelpExpressionCompo;
                        if (compo != null)
                        {
                            nResult = nResult ^ compo.Component.ToLowerInvariant().GetHashCode();
                        }
                    }
                    return nResult;
                }

                /// <summary>
                /// Equal when both paths have the same length, the same expression kind at each
                /// position, and component names that are equal ignoring case.
                /// </summary>
                public override bool Equals(object obj)
                {
                    ExpressionKey otherExprKey = obj as ExpressionKey;
                    if (otherExprKey == null)
                        return false;

                    if (otherExprKey._exprs.Count() != _exprs.Count())
                        return false;

                    int pos = 0;
                    foreach (PlcHandlerHelpExpression otherExpr in otherExprKey._exprs)
                    {
                        PlcHandlerHelpExpression curExpr = _exprs.ElementAt(pos);
                        if (otherExpr.GetType() != curExpr.GetType())
                        {
                            return false;
                        }

                        PlcHandlerHelpExpressionCompo curCompo = curExpr as PlcHandlerHelpExpressionCompo;
                        PlcHandlerHelpExpressionCompo otherCompo = otherExpr as PlcHandlerHelpExpressionCompo;
                        if (curCompo != null)
                        {
                            if (!(curCompo.Component.Equals(otherCompo.Component, StringComparison.OrdinalIgnoreCase)))
                                return false;
                        }

                        pos++;
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// Fills a struct type: Adapt adds a member for a component expression, and AdaptType sets
        /// or checks that member's type and access.
        /// </summary>
        private class StructureTypeExprAdapter : ITypeExpressionAdapter
        {
            private readonly PlcHandlerStructureType _type;

            internal StructureTypeExprAdapter(PlcHandlerStructureType type)
            {
                _type = type;
            }

            public bool Adapt(PlcHandlerHelpExpression expr, ICollection<string> errors)
            {
                PlcHandlerHelpExpressionCompo compo = expr as PlcHandlerHelpExpressionCompo;
                if (compo != null)
                {
                    if (!_type.Contains(compo.Component))
                    {
                        // Members are created untyped; AdaptType gives them a type in the next
                        // step or after the loop.
                        _type.Add(new PlcHandlerVariable(compo.Component));
                    }
                    return true;
                }
                errors.Add(ErrorMessages.UnexpectedAccessOnStructuredType);
                return false;
            }

            public bool AdaptType(PlcHandlerHelpExpression expr, PlcHandlerType type, IecVarAccessAccessType accessType, ICollection<string> errors)
            {
                PlcHandlerHelpExpressionCompo compo = expr as PlcHandlerHelpExpressionCompo;
                if (compo != null)
                {
                    PlcHandlerVariable var;
                    // The member is expected to exist because Adapt added it for the same
                    // expression earlier.
                    System.Diagnostics.Trace.Assert(_type.TryGetComponent(compo.Component, out var), "_type.TryGetComponent(compo.Component, out var)");
                    {
                        // The first sighting sets type and maximal access; later symbols through
                        // the same member must match its type class and access exactly. Only the
                        // class is compared, so the type already set stays in place.
                        if (var.Type == null)
                        {
                            var.Type = type;
                            var.MaximalAccess = MapAccessType(accessType);
                            return true;
                        }
                        else
                        {
                            if (((PlcHandlerType)var.Type).Class == type.Class)
                            {
                                if (var.MaximalAccess == MapAccessType(accessType))
                                {
                                    return true;
                                }
                                else
                                {
                                    errors.Add(ErrorMessages.InconsistentAccessType);
                                    return false;
                                }
                            }
                            else
                            {
                                errors.Add(ErrorMessages.InconsistentComponentType);
                                return false;
                            }
                        }
                    }
                }
                errors.Add(ErrorMessages.UnexpectedAccessOnStructuredType);
                return false;
            }
        }

        /// <summary>
        /// Fills an array type: Adapt records index bounds, and AdaptType sets or checks the
        /// element type.
        /// </summary>
        private class ArrayTypeExprAdapter : ITypeExpressionAdapter
        {
            private readonly PlcHandlerArrayType _type;

            internal ArrayTypeExprAdapter(PlcHandlerArrayType type)
            {
                _type = type;
            }

            public bool Adapt(PlcHandlerHelpExpression expr, ICollection<string> errors)
            {
                PlcHandlerHelpExpressionIndex index = expr as PlcHandlerHelpExpressionIndex;
                if (index != null)
                {
                    // The first index fixes the rank and starts each dimension at exactly its
                    // index, e.g. [3,5] gives 3..3 and 5..5; later indices of the same rank go to
                    // MergeDimensions.
                    if (_type.Dimensions.Count == 0)
                    {
                        foreach (int val in index.Dimensions)
                        {
                            _type.Dimensions.Add(new PlcHandlerArrayDimension(val, val));
                        }
                        return true;
                    }
                    else
                    {
                        if (_type.Dimensions.Count == index.Dimensions.Count)
                        {
                            _type.MergeDimensions(index.Dimensions);
                            return true;
                        }
                        else
                        {
                            errors.Add(ErrorMessages.InconsistentArrayAccessRanks);
                            return false;
                        }
                    }
                }
                errors.Add(ErrorMessages.UnexpectedAccessOnArrayType);
                return false;
            }

            public bool AdaptType(PlcHandlerHelpExpression expr, PlcHandlerType type, IecVarAccessAccessType accessType, ICollection<string> errors)
            {
                if (expr is PlcHandlerHelpExpressionIndex)
                {
                    // All indices share one element type. Only the class is compared, so string
                    // elements seen with different sizes keep the first one's size.
                    if (_type.BaseType == null)
                    {
                        _type.BaseType = type;
                        return true;
                    }
                    else
                    {
                        if (type.Class == ((PlcHandlerType)_type.BaseType).Class)
                        {
                            return true;
                        }
                        else
                        {
                            errors.Add(ErrorMessages.InconsistentArrayBaseTypes);
                            return false;
                        }
                    }
                }

                errors.Add(ErrorMessages.UnexpectedAccessOnArrayType);
                return false;
            }
        }

        /// <summary>
        /// Adapt records an expression (member or index) in the type; AdaptType then gives the
        /// member or element reached by that expression its type. Both add an error and return
        /// false when the expression kind does not fit the type.
        /// </summary>
        private interface ITypeExpressionAdapter
        {
            bool Adapt(PlcHandlerHelpExpression expr, ICollection<string> errors);
            bool AdaptType(PlcHandlerHelpExpression expr, PlcHandlerType type, IecVarAccessAccessType accessType, ICollection<string> errors);
        }
    }
}
