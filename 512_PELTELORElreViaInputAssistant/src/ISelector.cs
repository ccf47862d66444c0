using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Values are powers of two, so they combine with bitwise OR; a new flag needs the next free
    /// bit.
    /// </summary>
    [Flags]
    public enum SelectorFlags
    {
        None = 0,
        StructuredView = 1,
        TopLevelSignaturesOnly = 2, 
        TestIfEmpty = 4,
        UseStructuringNames = 8,
        InstanceCalls = 16,
        SubSignaturesOnly = 32,
        SignaturesSelectable = 64,
       
        /// <summary>
        /// ignore current signature when collecting signatures or subsignatures
        /// </summary>
        IgnoreCurrentSignature = 128
    }

    public interface ISelector
    {
        /// <summary>
        /// used for signatures and subsignatures
        /// </summary>
        Common.CollectSignaturesCallback signatureCallback { get; }

        /// <summary>
        /// used for variables
        /// </summary>
        Common.CollectVariablesCallback variableCallback { get; }

        /// <summary>
        /// used for collecting sub signatures (e.g. in RuleMethod)
        /// </summary>
        Common.CollectSubSignaturesCallback subSignatureCallback { get; }

        /// <summary>
        /// handle of project that has been compiled (used in RuleMethod)
        /// </summary>
        int nProjectHandle { get;}

        /// <summary>
        /// guid of object that has been compiled (used in RuleMethod)
        /// </summary>
        System.Guid objectGuid { get; }

        /// <summary>
        /// types that has to be excluded when collecting signatures, subsignaturen or variables
        /// </summary>
        List<Type> typesToExclude { get; }

        /// <summary>
        /// classes of type that are allowed when collecting signatures, subsignatures or variables
        /// </summary>
        TypeClass[] typeClasses { get; }

        /// <summary>
        /// Sets or clears the given bits, leaving the other flags as they are.
        /// </summary>
        void SetFlag(SelectorFlags sfFlags, bool bSetTrue);
        bool GetFlag(SelectorFlags sfFlags);
        
        PreCompileContextWalker Walker { get; set; }

        IInputAssistantCategory2 Category { get; }
    }
}
