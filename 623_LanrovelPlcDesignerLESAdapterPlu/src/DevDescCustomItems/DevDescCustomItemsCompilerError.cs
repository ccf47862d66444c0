/*
 * Carries one boolean, fixed at construction and exposed read-only through
 * IDevDescCustomItemsCompilerError.
 */
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
  public class DevDescCustomItemsCompilerError : IDevDescCustomItemsCompilerError
  {
    public DevDescCustomItemsCompilerError(bool createFreeWheelingTaskError)
    {
      CreateFreeWheelingTaskError = createFreeWheelingTaskError;
    }
    /// <summary>
    /// Has no setter, so the constructor argument is its only value.
    /// </summary>
    public bool CreateFreeWheelingTaskError { get; }
  }
}
