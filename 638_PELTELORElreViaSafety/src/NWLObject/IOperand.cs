/*
 * Declares the read-only shape of an implicit variable: a position held as a long, a name, a type
 * and an array of attributes. Each attribute is a name and value pair of strings.
 */
namespace PELTELOR.ElreVia.Safety.NWLObject
{
  using System;
  using System.Diagnostics.CodeAnalysis;

  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Expressions;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Components;

  [ReleasedInterface]
  [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays", Justification = "Interface cannot be changed due to consistency with standard code base")]
  public interface IImplicitVariable
  {
    long Position { get; }
    string Name { get; }
    string Type { get; }
    IAttribute[] Attributes { get; }
  }

  [ReleasedInterface]
  public interface IAttribute
  {
    string Name { get; }
    string Value { get; }
  }
}
