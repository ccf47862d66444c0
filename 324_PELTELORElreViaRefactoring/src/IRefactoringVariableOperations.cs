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
        Localized,
        // A global variable, as the auto-declare service (021) declares one for the IEC text editor (506).
        VAR_GLOBAL,
        // The scopes the auto-declare service (021) maps its own (VarDeclarationScope2) to; Global is the one
        // the IEC text editor (506) reads as VAR_GLOBAL.
        None,
        External,
        Temp,
        Access,
        Global = VAR_GLOBAL,
        // The names the refactoring (254) uses.
        VAR = Local,
        VAR_INPUT = Input,
        VAR_OUTPUT = Output
    }

    /// <summary>Where the auto-declare service (021) declares a variable: the VAR sections and the global lists.</summary>
    public enum VarDeclarationScope2
    {
        None,
        Local,
        Input,
        Output,
        InOut,
        External,
        Temp,
        Global,
        Access,
        Instance,
        GlobalConstants,
        GlobalPersistent,
        Library,
        INode,
        Struct_Member,
        Union_Member
    }

    /// <summary>The attributes of a declared variable (its VAR section's keywords).</summary>
    [System.Flags]
    public enum VarDeclarationFlags
    {
        None = 0,
        Constant = 1,
        Retain = 2,
        Persistent = 4,
        // The access of a declared instance path (the GVL editor's add-all-instance-paths commands, 238).
        WriteAccess = 8,
        ReadAccess = 16
    }

    public static class VarDeclarationScopeExtensions
    {
        /// <summary>True where the scope is one of the given ones.</summary>
        public static bool OneOf(this VarDeclarationScope scope, params VarDeclarationScope[] scopes)
        {
            return System.Array.IndexOf(scopes, scope) >= 0;
        }
    }

    /// <summary>The declaration of one variable, as a refactoring adds it (254 reads its name, address, comment and flags here).</summary>
    public interface IVarDeclaration
    {
        VarDeclarationScope Scope { get; }

        /// <summary>The declared type, as text (the NWL object, 595, gives it to the new box pin).</summary>
        string Type { get; }

        string Name { get; }

        string InitValue { get; }

        string Address { get; }

        string Comment { get; }

        VarDeclarationFlags Flags { get; }
    }

    /// <summary>A declaration with pragmas (254, 095, 587).</summary>
    public interface IVarDeclaration2 : IVarDeclaration
    {
        string[] Pragmas { get; }
    }

    /// <summary>A declaration that may be implicit or an instance path (the GVL editor's instance paths, 238; 254, 587).</summary>
    public interface IVarDeclaration3 : IVarDeclaration2
    {
        bool Implicit { get; }

        bool InstancePath { get; }
    }

    /// <summary>The whole declaration of one variable, as the auto-declare service (021) hands it to its object.</summary>
    public interface IVarDeclaration4 : IVarDeclaration3
    {
        VarDeclarationScope2 Scope2 { get; }
    }
}

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringRemoveVariableOperation : IRefactoringOperation
    {
        ISignature Signature { get; }

        IVariable Variable { get; }

        /// <summary>The name of the removed variable (the NWL object, 595, matches pins by it).</summary>
        string Name { get; }
    }

    [ReleasedInterface]
    public interface IRefactoringAddVariableOperation : IRefactoringOperation
    {
        /// <summary>The parameter assignment the operation inserts into the calls (254's helper).</summary>
        string ParameterAssignmentDeclaration { get; }

        ISignature Signature { get; }

        string Name { get; }

        IVarDeclaration VariableDeclaration { get; }

        /// <summary>What the calls of the signature pass for the new parameter (254's operations, the NWL object, 595).</summary>
        AddCallParameterMode CallParameterMode { get; }

        /// <summary>The value the calls pass for the new parameter where they pass a value.</summary>
        string DefaultParameterValue { get; }

        /// <summary>The 1-based place of the new variable among the signature's variables.</summary>
        int VariablePosition { get; }
    }

    /// <summary>How the calls of a signature get the parameter a refactoring adds.</summary>
    public enum AddCallParameterMode
    {
        Undefined,
        /// <summary>Every call passes the default value.</summary>
        Dense,
        /// <summary>Only calls that pass parameters by name get it.</summary>
        Sparse,
        /// <summary>The calls get a marker that the user replaces (NWL object, 595).</summary>
        UseStRefactor
    }

    [ReleasedInterface]
    public interface IRefactoringFactories3 : IRefactoringFactories
    {
        IRefactoringRemoveVariableOperation CreateRemoveVariableOperation(ISignature signature, IVariable variable, string stReason, bool bAcknowledged);

        IRefactoringAddVariableOperation CreateAddVariableOperation(ISignature signature, IVarDeclaration declaration, string stReason);
    }
}
