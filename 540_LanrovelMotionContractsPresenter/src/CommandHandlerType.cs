/*
 * Names four handler kinds: execute, re-execute, revert, and validate.
 */
namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum CommandHandlerType
    {
        ExecuteHandler = 0,
        ReexecutionHandler = 1,
        RevertExecuteHandler = 2,
        ValidationHandler = 3,
    }
}
