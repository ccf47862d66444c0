/*
 * Pipeline phases; Undefined aliases None, so both equal zero.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs
{
    public enum OperationMode
    {
        None = 0,
        Prepare = 1,
        Execute = 2,
        Undefined = None,
    }
}
