/*
 * Holds a single internal ordinal constant, visible only inside this assembly.
 */
namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  public static class BaseConstants
  {
    internal const int OrdinalBorderDifference = 20000;
  }
}
