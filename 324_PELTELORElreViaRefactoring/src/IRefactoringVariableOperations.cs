// The add- and remove-variable operations and their factory, declared by no part; written from their
// callers (part 377's derived-POU injector; 254's operation factories implement them). The variable
// declaration they carry belongs to 198's namespace, declared here as 198 is built above this part.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>Where a variable is declared.</summary>
    public enum VarDeclarationScope
    {
        Local,
        Input,
        Output,
        InOut,
        Instance,
        VarConfig,
        // The access scopes the method objects (584) pass on to related methods.
        Protected,
        Public,
        Localized
    }

    public static class VarDeclarationScopeExtensions
    {
        /// <summary>True where the scope is one of the given ones.</summary>
        public static bool OneOf(this VarDeclarationScope scope, params VarDeclarationScope[] scopes)
        {
            return System.Array.IndexOf(scopes, scope) >= 0;
        }
    }

    /// <summary>The declaration of one variable, as a refactoring adds it.</summary>
    public interface IVarDeclaration
    {
        VarDeclarationScope Scope { get; }
    }
}

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringRemoveVariableOperation : IRefactoringOperation
    {
        ISignature Signature { get; }

        IVariable Variable { get; }
    }

    [ReleasedInterface]
    public interface IRefactoringAddVariableOperation : IRefactoringOperation
    {
        ISignature Signature { get; }

        string Name { get; }

        IVarDeclaration VariableDeclaration { get; }
    }

    [ReleasedInterface]
    public interface IRefactoringFactories3 : IRefactoringFactories
    {
        IRefactoringRemoveVariableOperation CreateRemoveVariableOperation(ISignature signature, IVariable variable, string stReason, bool bAcknowledged);

        IRefactoringAddVariableOperation CreateAddVariableOperation(ISignature signature, IVarDeclaration declaration, string stReason);
    }
}
