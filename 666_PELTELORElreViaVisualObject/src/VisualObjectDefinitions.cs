/*
 * Shared definitions for visual objects. It holds bit-flag enums for conversions and visualization
 * signatures, plain enums for language model versions and task update outcomes, and integer
 * heuristics. It also declares small interfaces for language-model conversion, namespace prefix
 * lookup, library node search, type nodes and user-defined type context.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
  using PELTELOR.ElreVia.LibManObject;

  [Flags]
  internal enum Conversions : ulong
  {
    NoConversion = 0,
    AddSetVisuFlagsInternal = 1,
    AllConversions = ulong.MaxValue,
  }

  /// <summary>
  /// Public consts are copied into compiled callers, so changing one takes effect only after those
  /// callers are rebuilt.
  /// </summary>
  public static class Heuristics
  {
    public const int EachNthElementIsAFrame = 20;
    public const int AvgStatementLength = 200;
    public const int AvgVarDeclarationLength = 100;
    public const int AvgAttributeLength = 60;
    public const int AvgNamespacePartLength = 20;
    public const int AvgElementInfoCodePerElement = 500;
    public const int AvgRectangularElemenstPerHundred = 90;
    public const int EachNthElementIsAGroup = 20;
    public const int AvgCodeCharsPerHotkeyInput = 1000;
  }

  internal interface ILanguageModelConverter
  {
    bool HaveToConvert(int iLmmVersionLoaded);

    void ConvertLanguageModel(ConversionUtility ut);

    int VersionAfterConversion { get; }
  }

  public interface ILocalCodegenTypesMap
  {
    string GetNamespacePrefix(string stType);
  }

  internal interface ISearchLibManNode
  {
    long Id { get; }

    IEnumerable<ILibManNode> ChildNodes { get; }

    IManagedLibrary ManagedLibrary { get; }
  }

  public interface ITypeNodeVisu
  {
    string Class { get; set; }

    string Verbatim { get; set; }

    ITypeNodeVisu BaseType { get; set; }
  }

  internal interface IUserDefTypeContext
  {
    string VariableName { get; }
  }

  public enum MajorLanguageModelVersion
  {
    Version_0 = 0,
    Version_1 = 1,
  }

  /// <summary>
  /// Combinable flags: for example, Generated | SuperGlobal gives 5.
  /// </summary>
  [Flags]
  internal enum VisuSignatureFlag
  {
    None = 0,
    Generated = 1,
    LinkAlways = 2,
    SuperGlobal = 4,
    CheckEvenIfSuperGlobal = 8,
  }

  /// <summary>
  /// Not marked [Flags]: the values 0 to 5 are distinct outcomes. OR-ing them is ambiguous, since
  /// ExistedAlready | NewTaskAdded gives 3, which equals PouCallAdded.
  /// </summary>
  internal enum VisuTaskUpdateInformation
  {
    NothingDone = 0,
    ExistedAlready = 1,
    NewTaskAdded = 2,
    PouCallAdded = 3,
    TaskRemoved = 4,
    PouCallRemoved = 5,
  }
}
