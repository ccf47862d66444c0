/*
 * Describes what an input assistant selector supplies: callbacks that collect signatures,
 * variables and sub-signatures, the project handle and object GUID it works on, the types to
 * exclude, the type classes it accepts, its precompile context walker and its category. Behaviour
 * options are read and switched through GetFlag and SetFlag.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  public interface ISelector
  {
    Common.CollectSignaturesCallback signatureCallback { get; }

    Common.CollectVariablesCallback variableCallback { get; }

    Common.CollectSubSignaturesCallback subSignatureCallback { get; }

    int nProjectHandle { get; }

    Guid objectGuid { get; }

    List<Type> typesToExclude { get; }

    TypeClass[] typeClasses { get; }

    PreCompileContextWalker Walker { get; set; }

    IInputAssistantCategory2 Category { get; }

    void SetFlag(SelectorFlags sfFlags, bool bSetTrue);

    bool GetFlag(SelectorFlags sfFlags);
  }

  /// <summary>
  /// Each member is a distinct power of two, so options combine in one value: StructuredView |
  /// TestIfEmpty gives 5.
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
    IgnoreCurrentSignature = 128,
  };
}
