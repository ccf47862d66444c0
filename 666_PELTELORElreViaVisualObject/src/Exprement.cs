/*
 * Read-only information on a variable tied to a visual element, except for the writable Factor.
 * IVisualVariableInfo2 adds two control-kind flags.
 */
namespace PELTELOR.ElreVia.VisualObject
{
  using PELTELOR.ElreVia.Core.LanguageModel;

  public interface IVisualVariableInfo
  {
    IExprement Exprement { get; }

    int VisualElementId { get; }

    int Factor { get; set; }

    bool IsHtml5Control { get; }
  }

  public interface IVisualVariableInfo2 : IVisualVariableInfo
  {
    bool IsNativeControl { get; }

    bool IsBrowserControl { get; }
  }
}
