// Written from its callers in this part: the motion GUI's contract, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The graph control as the tappet view uses it.
    /// </summary>
    public interface ITappetControl
    {
        event System.EventHandler ClientSizeChanged;

        event System.Windows.Forms.DragEventHandler DragEnter;

        event System.Windows.Forms.DragEventHandler DragDrop;

        event System.Windows.Forms.DragEventHandler DragOver;
    }
}
