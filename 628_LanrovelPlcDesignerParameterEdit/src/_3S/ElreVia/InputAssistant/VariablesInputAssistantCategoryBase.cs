/*
 * Contracts shared by the input-assistant categories. IBuidInInputAssistantCategory exposes a
 * scope, and ISelector lets a category describe itself to the collector: its callbacks, project
 * and object, type exclusions, walker and flags.
 */
using _3S.ElreVia.Core.LanguageModel;
using System;

namespace _3S.ElreVia.InputAssistant
{
    public interface IBuidInInputAssistantCategory
    {
        /// <summary>
        /// Property to get and set the scope of the Signature- and Variable-Assistance.
        /// </summary>
        InputAssistantScope AssistantScope { get; set; }
    }

    public interface ISelector
    {
        Common.CollectSignaturesCallback signatureCallback { get; }
        Common.CollectVariablesCallback variableCallback { get; }
        Common.CollectSubSignaturesCallback subSignatureCallback { get; }
        int nProjectHandle { get; }
        Guid objectGuid { get; }
        System.Collections.Generic.List<Type> typesToExclude { get; }
        TypeClass[] typeClasses { get; }
        PreCompileContextWalker Walker { get; set; }
        IInputAssistantCategory2 Category { get; }
        void SetFlag(SelectorFlags sfFlags, bool bSetTrue);
        bool GetFlag(SelectorFlags sfFlags);
    }

    /// <summary>
    /// Each member is a distinct power of two, so values combine with OR and are tested by masking,
    /// as the selector GetFlag and SetFlag do.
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
        IgnoreCurrentSignature = 128
    }
}
