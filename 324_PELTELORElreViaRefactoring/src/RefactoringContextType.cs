using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Flags can be combined, so Signature | Variable gives 0x3.
    /// </summary>
    [Flags]
    public enum RefactoringContextType
    {
        /// <summary>
        /// None is zero, meaning no context flag is set.
        /// </summary>
        [ReleasedEnumMember] None = 0x0,
        [ReleasedEnumMember] Signature = 0x1,
        [ReleasedEnumMember] Variable = 0x2,
        [ReleasedEnumMember] Property = 0x4,
        [ReleasedEnumMember] ObjectProvidingLanguageModel = 0x8,
        [ReleasedEnumMember] DeclarationPart = 0x10,
        [ReleasedEnumMember] Transition = 0x20,
        // The names the unit conversion editor (658) gives None and Signature.
        Nothing = None,
        RenameSignature = Signature,
        // The names the property editor (437) gives None, Signature and Variable, and the plain text that is no name.
        Empty = None,
        PouName = Signature,
        VariableName = Variable,
        [ReleasedEnumMember] OrdinaryText = 0x40,
        // The names the refactoring plug-in (254) gives the contexts.
        UNDEF = None,
        SIGNATURE = Signature,
        VARIABLE = Variable,
        PROPERTY = Property,
        LANGUAGEMODELPROVIDINGOBJECT = ObjectProvidingLanguageModel,
        TRANSITION = Transition,
        // The names the refactoring (254) uses.
        Undefined = None,
        POU = Signature,
        Object = ObjectProvidingLanguageModel,
        LanguageModelObject = ObjectProvidingLanguageModel,
        LocalVariable = 0x80,
        TextualEditor = 0x100,
        EDIT = 0x200
    }
}
