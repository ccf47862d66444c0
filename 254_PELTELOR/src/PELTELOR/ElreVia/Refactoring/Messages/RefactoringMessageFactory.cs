/*
 * Reports name conflicts where a rename's new name is already declared in the scope of a reference
 * that cannot be resolved. Each unresolvable cross-reference whose name matches a rename's old
 * name gets an error. The rename's new name is then looked up in the precompile scope of that
 * reference's signature. Each declaration found gets an information message pointing at it.
 * GetScopeOf and GetConflictInformation feed the query pipeline in AddShadowingErrorMessages,
 * which writes to the shared message storage under the refactoring category.
 */
using System.Linq;
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring.Messages
{
    public static class RefactoringMessageFactory
    {
        /// <summary>
        /// Erstellt einen PrecompileScope in dem das übergebene Signature positioniert ist.
        /// </summary>
        private static IPrecompileScope GetScopeOf(ISignature sign)
        {
            // The scope is built from the signature's precompile set and its own object GUID, so
            // lookups see the names visible inside that signature.
            ILMPreCompileSet precompileSetOfSignature = APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(sign);
            return APEnvironment.LMServiceProvider.PreCompileService.CreatePrecompileScope(precompileSetOfSignature, sign.ObjectGuid);
        }

        private class ConflictInformation
        {
            public ISourcePosition Position { get; }
            public String FullName { get; }

            public ConflictInformation(ISourcePosition position, String fullName)
            {
                this.Position = position;
                this.FullName = fullName;
            }
        }

        private class UnresolvedInformation
        {
            public ICrossReferenceNode Unresolved { get; }
            public String NewName { get; }

            public UnresolvedInformation(ICrossReferenceNode unresolved, String newName)
            {
                this.Unresolved = unresolved;
                this.NewName = newName;
            }
        }

        /// <summary>
        /// Returns null when the name is not declared in the scope; the caller filters these out.
        /// </summary>
        private static ConflictInformation GetConflictInformation(IPrecompileScope scope, String name)
        {
            IVariable definiedVariable = null;
            ISignature definedSignature = null;
            IPrecompileScope definedScope = null;

            scope.FindDeclaration(name, out definiedVariable, out definedSignature, out definedScope);

            ILanguageModelBuilder12 builder = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateLanguageModelBuilder() as ILanguageModelBuilder12;
            // A variable hit takes precedence over a signature hit; its position is rebuilt inside
            // the owning signature's object and the name is qualified as Signature.Variable.
            if (definiedVariable != null)
            {
                ISourcePosition position = builder.CreateSourcePosition(-1, definedSignature.ObjectGuid, definiedVariable.SourcePosition.Position, definiedVariable.SourcePosition.PositionOffset, definiedVariable.SourcePosition.Length);
                return new ConflictInformation(position, definedSignature.OrgName + "." + definiedVariable.OrgName);
            }

            if (definedSignature != null)
            {
                // Positions of -1 with length 0 mark the signature as a whole rather than a
                // location in its text.
                ISourcePosition position = builder.CreateSourcePosition(-1, definedSignature.ObjectGuid, -1, -1, 0);
                return new ConflictInformation(position, definedSignature.OrgName);
            }

            return null;
        }

        public static void AddShadowingErrorMessages(IMultiRefactoringOperation operation, ICrossReferenceNode[] unresolvables)
        {
            var query = (from unresolved in unresolvables 
                         let scope = GetScopeOf(unresolved.Signature) 
                         select new { unresolved, scope });

            // The join pairs each reference with every rename whose old name equals its name;
            // references matching no rename drop out, and one matching two renames yields two
            // pairs.
            var query2 = (from a in query
                          join rename in operation.OfType<IRefactoringRenameOperation>() on a.unresolved.Name equals rename.OldName 
                          select new { a, rename });

            var query3 = (from a in query2
                          let unresolvedInfo = new UnresolvedInformation(a.a.unresolved, a.rename.NewName)
                          select new { a, unresolvedInfo, });

            var query4 = (from a in query3
                          let conflictInfo = GetConflictInformation(a.a.a.scope, a.a.rename.NewName)
                          select new { a, conflictInfo });

            // UnresolvedInformation does not override Equals, so grouping is by reference identity
            // and each reference/rename pair forms its own group with a single conflict entry.
            var query5 = from a in query4
                         group a.conflictInfo by a.a.unresolvedInfo;

            foreach (var elem in query5)
            {
                var unresolved = elem.Key.Unresolved;
                // The error text takes the reference's current name and the rename's new name as
                // its two format arguments.
                var message = String.Format(Strings.Error_NameConflict, unresolved.Name, elem.Key.NewName);

                APEnvironment.MessageStorage.AddMessage(RefactoringMessageCategory.Instance, new Message(unresolved, message, Severity.Error));

                // A null entry means the new name has no declaration in the scope, so the error is
                // posted without a pointer to another declaration.
                foreach (var conflict in elem.Where(c => c != null))
                {
                    APEnvironment.MessageStorage.AddMessage(RefactoringMessageCategory.Instance, new Message(conflict.Position, conflict.FullName, Severity.Information));
                }
            }
        }
    }
}
