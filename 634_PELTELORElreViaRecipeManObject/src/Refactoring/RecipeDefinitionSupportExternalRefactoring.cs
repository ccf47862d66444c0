/*
 * Lets the refactoring framework rename and remove variables referenced inside recipe definitions,
 * and reports the variable references those definitions contain. Supports accepts only rename or
 * remove-variable operations on a recipe definition with no embedded objects; Perform then groups
 * the collected cross references by position and lets RefactoringVisitor rewrite the definition.
 * ProvideAdditionalCrossReferences walks every recipe definition in the primary project, parses
 * each variable name, lower bound and upper bound as an expression, resolves the variables in the
 * application's precompile context and turns each hit into a cross-reference node at its exact
 * position. ProvideDependentRefactorings adds a signature rename for every renamed recipe
 * definition whose signature is not already being renamed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RecipeManObject.Refactoring
{
    [TypeGuid("{39C9EBA7-637A-40BB-AB75-95D4F67463F7}")]
    public class RecipeDefinitionSupportExternalRefactoring : ISupportExternalRefactoring, ISimpleFilteredAdditionalCrossReferenceProvider, IProvideDependentRefactorings
    {
        #region Implements IPerformSupportExternalRefactoring

        /// <summary>
        /// The object type must be exactly RecipeDefinitionObject, not a subclass. Example: a
        /// rename operation with embeddedObjectTypes set to an empty array returns true, while the
        /// same operation with one embedded type returns false.
        /// </summary>
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            if (objectType == typeof(RecipeDefinitionObject))
            {
                // There can not be values with subvalues.
                if (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0)
                {
                    if (typeof(IRefactoringRenameOperation).IsAssignableFrom(operation))
                    {
                        return true;
                    }
                    if (typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Cross references are grouped by position id before the visitor sees them. If mo.Object
        /// is not an IRecipeDefinitionObject, parsingTarget is null and Visit throws
        /// ArgumentNullException. The return value is the visitor's Modified flag, so false means
        /// nothing in the definition changed.
        /// </summary>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            // We are answering differently, since RenameOperations could include a reference on path level, that initially could
            // not be omitted by a XRefSession. Instead, we are checking use of the signature and intercepting.
            var splittedByPosition = crossReferences.SplitByPositionId();

            var parsingTarget = mo.Object as IRecipeDefinitionObject;

            var visitor = new RefactoringVisitor(splittedByPosition, parsingTarget);
            visitor.Visit(parsingTarget);
            return visitor.Modified;
        }

        /// <summary>
        /// Builds a scanner with all four option flags false, wraps it in a parser and parses the
        /// text as one expression; Lookup uses this to analyze recipe variable names and bounds.
        /// </summary>
        private static PELTELOR.ElreVia.Core.LanguageModel.IExpression ParseExpression(string stExp)
        {
            var scanner = ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stExp, false, false, false, false);
            return (((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanner) as PELTELOR.ElreVia.Core.LanguageModel.IParser2).ParseExpression();
        }

        #endregion //Implements IPerformSupportExternalRefactoring
        #region ISupportExternalXRefProvider

        /// <summary>
        /// Checks three texts per recipe variable (name, lower bound, upper bound); each is used
        /// only if non-empty and accepted by prefiltering. SourcePositionTool gives the base
        /// position of that field, so nodes point into the right text. Results are collected
        /// eagerly into a list.
        /// </summary>
        private static IEnumerable<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> GetAdditionalXRefsForRecipeDefinition(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, Predicate<string> prefiltering)
        {
            // The application guid selects the precompile context used to resolve variables; the
            // assert only fires in debug builds.
            Guid gdApp = Common.GetApplicationGuid(mos.ProjectHandle, mos.ObjectGuid);
            System.Diagnostics.Debug.Assert(gdApp != Guid.Empty, "gdApp != Guid.Empty");

            var moRecipeDef = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);

            IRecipeVariableList lstRecipeVars = ((IRecipeDefinitionObject)moRecipeDef.Object).Variables;
            var lstDhrefs = new List<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode>();
            foreach (IRecipeVariable var in lstRecipeVars)
            {
                if (!string.IsNullOrEmpty(var.VariableName) && prefiltering(var.VariableName))
                {
                    SourcePositionTool sph = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.VariableName);
                    foreach (var cr in CreateXRefNodes(mos, gdApp, var.VariableName, sph))
                        lstDhrefs.Add(cr);
                }
                // A variable without Boundaries contributes only its name; both bound checks are
                // skipped.
                if (var.Boundaries != null)
                {
                    if (!string.IsNullOrEmpty(var.Boundaries.LowerBound) && prefiltering(var.Boundaries.LowerBound))
                    {
                        SourcePositionTool sph = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.MinValue);
                        foreach (var cr in CreateXRefNodes(mos, gdApp, var.Boundaries.LowerBound, sph))
                            lstDhrefs.Add(cr);
                    }
                    if (!string.IsNullOrEmpty(var.Boundaries.UpperBound) && prefiltering(var.Boundaries.UpperBound))
                    {
                        SourcePositionTool sph = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.MaxValue);

                        foreach (var cr in CreateXRefNodes(mos, gdApp, var.Boundaries.UpperBound, sph))
                            lstDhrefs.Add(cr);
                    }
                }
            }

            return lstDhrefs;
        }

        /// <summary>
        /// Iterator that yields nothing for a whitespace-only expression. For each variable
        /// reference found, its offset inside the expression is combined with the field's base
        /// position, and the length is taken from the reference's text. References without a
        /// signature are dropped.
        /// </summary>
        private static IEnumerable<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> CreateXRefNodes(
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mosRecipeDefinition,
            Guid gdApp, string stExp, SourcePositionTool sph)
        {
            if (string.IsNullOrEmpty(stExp.Trim())) yield break;

            foreach (var vrInfo in Lookup(gdApp, Guid.Empty, stExp))
            {
                var pos = vrInfo.variable.Position.PositionOffset;
                string stName = vrInfo.variable.ToString();
                short nLength = (short)stName.Length;
                var nTotalPos = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(sph.Position, pos);
                var varExp = (PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression2)vrInfo.variable;
                var variable = varExp.GetVariable(vrInfo.scope);
                var signature = varExp.GetSignature(vrInfo.scope);
                if (signature != null)
                {
                    // A reference with a signature but no resolved variable is searched as a POU;
                    // otherwise it is searched as a variable.
                    var searchType = (variable != null) ? CrossRefSearchType.Variable : CrossRefSearchType.POU;
                    yield return CreateXRefNode(mosRecipeDefinition, stName, variable, signature,
                        CreateSourcePos(mosRecipeDefinition, nTotalPos, nLength), searchType, CrossReferenceMatchType.PositionMatch, vrInfo.access);
                }
            }
        }

        /// <summary>
        /// Wraps an absolute position and length into a source position inside the given object,
        /// passing null for the fourth argument.
        /// </summary>
        private static PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition CreateSourcePos(Core.Objects.IMetaObjectStub mosTrace, long nPos, short nLength)
        {
            var gm = APEnvironment.CrossReferenceService;
            PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition pos = gm.CreateSourcePosition(mosTrace.ProjectHandle, mosTrace.ObjectGuid, nPos, null, nLength);
            return pos;
        }

        /// <summary>
        /// Unlike ParseExpression, this throws InvalidOperationException when the parser does not
        /// implement IParser2.
        /// </summary>
        private static PELTELOR.ElreVia.Core.LanguageModel.IExprement ParseExprement(string stExpr)
        {
            System.Diagnostics.Debug.Assert(stExpr != null, "stExpr != null");

            var gmScanner = ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stExpr, false, false, false, false);
            PELTELOR.ElreVia.Core.LanguageModel.IParser2 parser =
                ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(gmScanner) as PELTELOR.ElreVia.Core.LanguageModel.IParser2;
            if (parser == null) throw new InvalidOperationException("IParser2 necessary");

            return parser.ParseExpression();
        }

        /// <summary>
        /// Builds the access info from the position, access kind, parent guid and object guid. If
        /// the cross-reference service implements ICrossReferenceService5, the name is parsed again
        /// and the parsed expression is passed along; otherwise the older CreateNode overload is
        /// used. Occurrence is Exact in both branches.
        /// </summary>
        private static PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode CreateXRefNode(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos,
            string stName, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature,
            PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition pos, PELTELOR.ElreVia.Core.LanguageModel.CrossRefSearchType searchType, PELTELOR.ElreVia.Core.LanguageModel.CrossReferenceMatchType matchType,
            PELTELOR.ElreVia.Core.LanguageModel.AccessFlag access)
        {
            var aiAccess = APEnvironment.CrossReferenceService.CreateAccessInfo(pos, access, mos.ParentObjectGuid, mos.ObjectGuid);

            if (APEnvironment.CrossReferenceService is ICrossReferenceService5 crsExtended)
            {
                var parsedExpr = ParseExprement(stName);
                return crsExtended.CreateNode(stName, aiAccess, variable, signature, parsedExpr, searchType, CrossRefOccurence.Exact, matchType);
            }
            else
            {
                return APEnvironment.CrossReferenceService.CreateNode(stName, aiAccess, variable, signature, searchType, CrossRefOccurence.Exact, matchType);
            }
        }

        /// <summary>
        /// One variable occurrence found in an expression, with its access kind and the scope
        /// needed later to resolve its variable and signature.
        /// </summary>
        private struct VarRefInfo
        {
            public PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression variable;
            public PELTELOR.ElreVia.Core.LanguageModel.AccessFlag access;
            public PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope5 scope;

            public VarRefInfo(PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression variable_,
                PELTELOR.ElreVia.Core.LanguageModel.AccessFlag access_,
                PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope5 scope_)
            {
                this.variable = variable_;
                this.access = access_;
                this.scope = scope_;
            }
        }

        /// <summary>
        /// Collects every visited occurrence in visiting order; Refs exposes the list itself.
        /// </summary>
        private class VarVisitor : PELTELOR.ElreVia.LanguageModelUtilities.IVariableVisitor
        {
            private List<VarRefInfo> m_refs;
            public VarVisitor()
            {
                this.m_refs = new List<VarRefInfo>();
            }

            #region IVariableVisitor Member

            public void visit(PELTELOR.ElreVia.Core.LanguageModel.IVariableExpression variable, PELTELOR.ElreVia.Core.LanguageModel.AccessFlag access, PELTELOR.ElreVia.Core.LanguageModel.IPrecompileScope5 scope)
            {
                this.m_refs.Add(new VarRefInfo(variable, access, scope));
            }
            #endregion

            public IEnumerable<VarRefInfo> Refs
            {
                get { return this.m_refs; }
            }
        }

        /// <summary>
        /// Returns an empty array when there is no suitable precompile context, no
        /// IPreCompileUtilities6, no parsed expression, or when any exception occurs; otherwise it
        /// returns every variable reference the utilities visit in the expression.
        /// </summary>
        private static IEnumerable<VarRefInfo> Lookup(Guid gdApp, Guid gdSig, string stExp)
        {
            var ctx = ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetPrecompileContext(gdApp) as PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext9;
            if (ctx == null) return new VarRefInfo[0];


            var gmLangUtils = PreCompUtils;
            if (gmLangUtils == null) return new VarRefInfo[0];
            try
            {
                var expr = ParseExpression(stExp);
                if (expr == null) return new VarRefInfo[0];

                var sigLookup = ((PELTELOR.ElreVia.Core.LanguageModel.ICompileContextCommon)ctx).GetSignature(gdSig) as PELTELOR.ElreVia.Core.LanguageModel.ISignature4;

                var visitor = new VarVisitor();
                gmLangUtils.VisitAllVariables(visitor, sigLookup, ctx, expr);

                return visitor.Refs;
            }
            catch (Exception)
            {
                // An expression that cannot be analyzed yields no references instead of aborting
                // the whole enumeration.
                return new VarRefInfo[0];
            }
        }

        /// <summary>
        /// Null when the environment's precompile utilities do not implement IPreCompileUtilities6,
        /// which makes Lookup return nothing.
        /// </summary>
        private static IPreCompileUtilities6 PreCompUtils
        {
            get { return APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6; }
        }

        #endregion // ISupportExternalXRefProvider

        #region ISimpleFilteredAdditionalCrossReferenceProvider Member

        /// <summary>
        /// Because this is an iterator, the ArgumentNullException is raised only when enumeration
        /// starts, not at the call. With no primary project nothing is yielded. Only objects whose
        /// type equals RecipeDefinitionObject exactly are inspected.
        /// </summary>
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences(Predicate<string> prefiltering)
        {
            if (prefiltering == null)
                throw new ArgumentNullException("prefiltering");

            var proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null) yield break;
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(proj.Handle))
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, gd);

                if (typeof(RecipeDefinitionObject) == mos.ObjectType)
                {
                    foreach (var dependingRefactoring in GetAdditionalXRefsForRecipeDefinition(mos, prefiltering))
                        yield return dependingRefactoring;
                }
            }
        }

        /// <summary>
        /// Uses a predicate that accepts every text, so no reference is filtered out.
        /// </summary>
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences()
        {
            return ProvideAdditionalCrossReferences(s => true);
        }

        #endregion

        #region IProvideDependentRefactorings
        /// <summary>
        /// Example: renaming a recipe definition with no signature rename in the batch adds a
        /// signature rename to its new name plus Common.RECIPEDEF_FB_EXTENSION; if the batch
        /// already renames that object's signature, nothing is added.
        /// </summary>
        public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            // Collect renamed signature guids
            var setRenamedSignatures = new HashSet<Guid>();

            foreach (var renameOperation in ((RefactoringCancelEventArgs)args).Operation.OfType<IRefactoringRenameSignatureOperation>())
            {
                setRenamedSignatures.Add(((IRefactoringRenameOperation)renameOperation).Signature.ObjectGuid);
            }

            // Collect dependent operations (all but the ones already renamed in primary operations)
            // before adding new ones, since the operation list is modified when adding.
            var list = new LList<IRefactoringRenameLanguageModelProvidingObjectOperation>();
            foreach (var operation in ((RefactoringCancelEventArgs)args).Operation.OfType<IRefactoringRenameLanguageModelProvidingObjectOperation>())
            {
                // Skipping guids already in the set avoids a second signature rename for the same
                // object; the exact type check keeps other object kinds out.
                if (!setRenamedSignatures.Contains(operation.MetaObjectStub.ObjectGuid) && operation.MetaObjectStub.ObjectType.Equals(typeof(RecipeDefinitionObject)))
                {
                    list.Add(operation);
                }
            }

            foreach (var operation in list)
            {
                IRefactoringRenameSignatureOperation sign = APEnvironment.RefactoringService.Factories.CreateRenameSignatureOperation(operation.MetaObjectStub.ObjectGuid, Strings.RefactoringGeneratedSignature,
                    ((IRefactoringRenameOperation)operation).NewName + Common.RECIPEDEF_FB_EXTENSION);

                args.AddOperation(sign);
            }
        }
        #endregion //IProvideDependentRefactorings
    }
}
