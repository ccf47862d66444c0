/*
 * Event handler signature carrying execution completion arguments.
 */
namespace Lanrovel.Motion.Contracts.Presenter
{
    public delegate void ExecutionCompletionEventHandler(object sender, ExecutionCompletionEventArgs e);
}
