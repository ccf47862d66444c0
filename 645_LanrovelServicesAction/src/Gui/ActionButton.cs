// Written for the build: the button of the device pages' operations (the 9400 and 8400 BaseLine logbook pages, 006 and
// 005), declared by no part. It is a plain button that carries the name of the action it stands for; the pages that
// use it handle its click themselves.
using System.Windows.Forms;

namespace Lanrovel.Gui.Action
{
    public class ActionButton : Button
    {
        /// <summary>The name of the action the button stands for; null where the page handles the click.</summary>
        public string ActionName { get; set; }
    }
}
