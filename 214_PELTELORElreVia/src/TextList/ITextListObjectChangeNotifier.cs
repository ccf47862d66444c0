using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Handlers get the sender together with the project handle and object guid of the edited list.
    /// </summary>
    [ReleasedDelegate]
    public delegate void TextListRowEventHandler(object sender, TextListRowChangedEventArgs e);

    //This interface allows the editor to be notified when a row is changed
    [ReleasedInterface]
    public interface ITextListObjectChangeNotifier
    {
        event TextListRowEventHandler TextListRowChanged; //the event

        /// <summary>
        /// Public so that editors can raise the event themselves after changing a cell.
        /// </summary>
        void RaiseTextListRowChanged(object sender, TextListRowChangedEventArgs e); //the method to fire the event
    }
}
