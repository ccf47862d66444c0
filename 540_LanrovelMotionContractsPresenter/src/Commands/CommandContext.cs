// The context a presenter command runs in; no part declares it. The presenter (546) and view (548)
// implementations pass it to their command handlers; the members are the ones they use.
namespace Lanrovel.Motion.Contracts.Presenter.Commands
{
    public enum CommandContext
    {
        Main = 0,
        View = 1,
        UserInterface = 2,
        State = 3,
        Execute = 4,
        Do = 5,
        Undo = 6,
        Redo = 7,
        UndoCommand = 8,
    }
}
