/*
 * Install mode gates the safety plugin copy in FinalExecution.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs
{
    public enum ExecutionMode
    {
        Undefined = 0,
        Install = 1,
        Uninstall = 2,
        Repair = 3,
    }
}
